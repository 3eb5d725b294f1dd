using System;

namespace QlmAlternateStreams;

/// <summary>
/// File stream types.
/// </summary>
public enum FileStreamType
{
    /// <summary>
    /// Values 1 to 10 follow the Win32 BACKUP_* stream identifiers, so keep them unchanged when
    /// casting from those.
    /// </summary>
    Unknown = 0,
    Data = 1, // Standard data. If corrupt, use BackupRead to repair.
    ExtendedAttributes = 2, // OS/2 Extended Attributes. Obsolete; not supported by BackupWrite.
    SecurityData = 3, // Access control list (ACL) data.
    AlternateDataStream = 4, // Alternative Data Streams
    Link = 5, // Hard link information.
    PropertyData = 6, // Property data.
    ObjectId = 7, // Objects identifiers.
    ReparseData = 8, // Reparse points.
    SparseBlock = 9, // Sparse file.
    TransactionData = 10, // Transactional NTFS (TxF).
};

/// <summary>
/// File stream attributes flags.
/// </summary>
[Flags]
public enum FileStreamAttributes
{
    /// <summary>
    /// These bits follow the Win32 STREAM_* attribute flags and can be combined, as in Sparse |
    /// ModifiedWhenRead giving 9.
    /// </summary>
    None = 0x00000000,
    ModifiedWhenRead = 0x00000001,
    ContainsSecurity = 0x00000002,
    ContainsProperties = 0x00000004,
    Sparse = 0x00000008,
};
