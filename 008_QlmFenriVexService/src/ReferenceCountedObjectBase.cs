using System;

/// <summary>
/// Base of the COM classes that the server hands out: each live object holds the server through
/// ObjectReferenceCount until it is collected.
/// </summary>
public class ReferenceCountedObjectBase
{
    public ReferenceCountedObjectBase()
    {
        ObjectReferenceCount.Lock();
    }

    ~ReferenceCountedObjectBase()
    {
        ObjectReferenceCount.Unlock();
        ObjectReferenceCount.CheckZombie();
    }
}
