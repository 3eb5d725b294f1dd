/*
 * Declares unsigned 32-bit enums whose member names carry no meaning of their own, so only the
 * numeric values count when they are passed on or compared.
 */
namespace Security.WinTrust
{
    using System;

    internal enum WinTrustAction : uint
    {
        Stage1 = 1u,
        Stage2 = 2u,
        Stage3 = 3u,
        Stage4 = 4u,
    }

    internal enum WinTrustUiChoice : uint
    {
        None = 0u,
        Enabled = 1u,
    }

    internal enum WinTrustStateAction : uint
    {
        Step1 = 1u,
        Step2 = 2u,
        Step3 = 3u,
        Step4 = 4u,
        Step5 = 5u,
    }

    internal enum WinTrustRevocationCheck : uint
    {
        Level0 = 0u,
        Level1 = 1u,
        Level2 = 2u,
        Level3 = 3u,
        Level4 = 4u,
    }

    /// <summary>
    /// Members are distinct single bits, 8 is skipped, and they combine with bitwise OR; for
    /// example Option1 | Option4 gives 17.
    /// </summary>
    [Flags]
    internal enum WinTrustFlags : uint
    {
        Option1 = 1u,
        Option2 = 2u,
        Option3 = 4u,
        Option4 = 16u,
        Option5 = 32u,
        Option6 = 64u,
        Option7 = 128u,
        Option8 = 256u,
        Option9 = 512u,
        Option10 = 1024u,
        Option11 = 2048u,
        Option12 = 4096u,
    }

    internal enum WinTrustChoice : uint
    {
        Off = 0u,
        On = 1u,
    }

    /// <summary>
    /// Zero marks success; any other value is an error code.
    /// </summary>
    internal enum WinTrustErrorCode : uint
    {
        ResultOk = 0u,
        ResultError1 = 0x800B0001u,
        ResultError2 = 0x800B0002u,
        ResultError3 = 0x800B0003u,
        ResultError4 = 0x800B0004u,
    }
}
