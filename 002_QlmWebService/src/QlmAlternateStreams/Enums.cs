/*
 * Stream kinds plus attribute flags. The flags are powers of two, so they combine bitwise:
 * Sparse|ContainsSecurity is 10.
 */
using System;

namespace QlmAlternateStreams;

public enum FileStreamType
{
    Unknown,
    Data,
    ExtendedAttributes,
    SecurityData,
    AlternateDataStream,
    Link,
    PropertyData,
    ObjectId,
    ReparseData,
    SparseBlock,
    TransactionData,
}

[Flags]
public enum FileStreamAttributes
{
    None = 0,
    ModifiedWhenRead = 1,
    ContainsSecurity = 2,
    ContainsProperties = 4,
    Sparse = 8,
};
