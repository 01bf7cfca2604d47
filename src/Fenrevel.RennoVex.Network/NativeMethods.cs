using System.Runtime.InteropServices;

namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// The Windows crypto API calls that Certificate makes to create its self-signed PFX.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("crypt32.dll", SetLastError = true)]
        internal static extern IntPtr CertCreateSelfSignCertificate(IntPtr hProv, ref CryptoApiBlob pSubjectIssuerBlob, int dwFlags,
            ref CryptKeyProviderInformation pKeyProvInfo, IntPtr pSignatureAlgorithm, ref SystemTime pStartTime, ref SystemTime pEndTime,
            IntPtr pExtensions);

        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CertStrToNameW(int dwCertEncodingType, IntPtr pszX500, int dwStrType, IntPtr pvReserved,
            [In, Out] byte[]? pbEncoded, ref int pcbEncoded, out IntPtr ppszError);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptAcquireContextW(out IntPtr phProv, string pszContainer, string? pszProvider, int dwProvType, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptGenKey(IntPtr hProv, int algid, int dwFlags, out IntPtr phKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptDestroyKey(IntPtr hKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CryptReleaseContext(IntPtr hProv, int dwFlags);

        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr CertOpenStore([MarshalAs(UnmanagedType.LPStr)] string lpszStoreProvider, int dwMsgAndCertEncodingType,
            IntPtr hCryptProv, int dwFlags, IntPtr pvPara);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CertAddCertificateContextToStore(IntPtr hCertStore, IntPtr pCertContext, int dwAddDisposition,
            out IntPtr ppStoreContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CertSetCertificateContextProperty(IntPtr pCertContext, int dwPropId, int dwFlags,
            ref CryptKeyProviderInformation pvData);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PFXExportCertStoreEx(IntPtr hStore, ref CryptoApiBlob pPFX, IntPtr szPassword, IntPtr pvPara, int dwFlags);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CertCloseStore(IntPtr hCertStore, int dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool FileTimeToSystemTime(ref long lpFileTime, out SystemTime lpSystemTime);
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SystemTime
    {
        public short Year;
        public short Month;
        public short DayOfWeek;
        public short Day;
        public short Hour;
        public short Minute;
        public short Second;
        public short Milliseconds;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CryptKeyProviderInformation
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string ContainerName;
        [MarshalAs(UnmanagedType.LPWStr)] public string ProviderName;
        public int ProviderType;
        public int Flags;
        public int ProviderParameterCount;
        public IntPtr ProviderParameters;
        public int KeySpec;
    }

    internal enum CryptoProvider { RsaFull = 1 }

    [Flags]
    internal enum CryptContextFlag : uint { NewKeyset = 0x8, DeleteKeyset = 0x10, VerifyContext = 0xF0000000 }

    internal enum CryptoObject { AtKeyExchange = 1, AtSignature = 2 }

    [Flags]
    internal enum CryptoPublicKeyFlag { Exportable = 0x1 }

    [Flags]
    internal enum CertificateType { X509AsnEncoding = 0x1, AsnEncoding = 0x10000 }

    [Flags]
    internal enum CertEncodingFlag { StrNoPlusHexWString = 0x3 | 0x20000000 }

    [Flags]
    internal enum CertificateStoreFlag { MachineKeySet = 0x20, CreateNew = 0x2000 }

    internal enum CertificateStoreAddFlag { ReplaceExisting = 3 }

    internal enum CertificatePropertyIdFlag { KeyProvInfo = 2 }

    [Flags]
    internal enum CryptoExportFlag { PKCS12ExportPrivateKeys = 0x4, PKCS12IncludeExtendedProperties = 0x10, PKCS12ExportRsaPss = 0x0 }
}
