/*
 * Registers this object with ole32 as the class factory for ClassId, so COM can call
 * CreateInstance and LockServer on it. Set ClassId, ClassContext and RegistrationFlags before
 * RegisterClass. UnregisterClass later revokes the registration using the cookie stored by
 * RegisterClass.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;



using ZenvoTor;

  // Class  had to go into Unnamed Namespace as 
  // COM exported all C# classes as well as our intended class.
  // The .NET classes would have ClassId GUID of 00000000-0000-0000-0000-000000000000,
  // which would fail when exporting .NET Component to COM.
  internal class ClassObjectRegistrar : ZenvoTor.IClassFactory
  {   

    protected uint connectionCount;
    /// <summary>
    /// Context passed to CoRegisterClassObject; it stays 4 unless ClassContext is set before
    /// RegisterClass.
    /// </summary>
    protected uint classContext = 4;
    protected Guid classId;
    protected uint registrationFlags;
    /// <summary>
    /// Written by RegisterClass and read by UnregisterClass, so revoking only makes sense after a
    /// successful registration; until then it holds 0.
    /// </summary>
    protected uint registrationCookie;
    
    [DllImport("ole32.dll")]
    extern static int CoRegisterClassObject([In]ref Guid ClassId, [MarshalAs(UnmanagedType.IUnknown)]object ClassObject,uint context, uint flags, out uint cookie);

    [DllImport("ole32.dll")]
    extern static int CoResumeClassObjects();

    [DllImport("ole32.dll")]
    extern static int CoRevokeClassObject(uint cookie);
    
    
    public ClassObjectRegistrar(){}

    /// <summary>
    /// The base version returns a null pointer. CreateInstance always delegates here, so a derived
    /// registrar overrides this to produce real instances.
    /// </summary>
    public virtual void CreateInstanceCore(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
    { 
      IntPtr ptr = new IntPtr(0);
        ppvObject = ptr;
    }

    public System.UInt32 ClassContext
    {
        get { return classContext; }
        set { classContext = value; }
    }

    public System.Guid ClassId
    {
        get { return classId; }
        set { classId = value; }
    }

    public System.UInt32 RegistrationFlags
    {
        get { return registrationFlags; }
        set { registrationFlags = value; }
    }

    public  Boolean RegisterClass()
    {
        // Success means an HRESULT of exactly 0; any other code, including other non-failure
        // codes, gives false. The two wrappers below follow the same rule.
        if (CoRegisterClassObject(ref classId, this, ClassContext, RegistrationFlags, out registrationCookie) == 0)
            return true;
        else
            return false;
    }
    
        public Boolean UnregisterClass()
    {
        if (CoRevokeClassObject(registrationCookie) == 0)
            return true;
        else
            return false;
    }

    public  static Boolean ResumeServer()
    {
        if (CoResumeClassObjects() == 0)
            return true;
        else
            return false;
    }


    public void CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
    {
	    CreateInstanceCore(pUnkOuter,ref riid,out ppvObject);
    }


    public void LockServer(bool fLock)
    {
	    if (fLock)
		    ObjectReferenceCount.Lock();
	    else
		    ObjectReferenceCount.Unlock();

	    // CheckZombie runs after both locking and unlocking.
	    ObjectReferenceCount.CheckZombie();
    }


  }
