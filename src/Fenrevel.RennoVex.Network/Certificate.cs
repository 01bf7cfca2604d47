/*
 * Supplies the X.509 certificate used for TLS from a PFX file, and makes a new self-signed one
 * when the file cannot be read or its certificate has expired. The public LoadCertificate holds a
 * static lock and tries the private overload, which imports the file with the null Password
 * constant. On any failure or expiry it calls CreateSelfSignCertificatePfx, overwrites the file
 * with the PKCS#12 bytes it returns, and imports the file again. Certificate creation goes through
 * Win32 CryptoAPI calls in NativeMethods. Each of those calls is checked by Check, which turns a
 * false result into an exception built from the last Win32 error.
 */
using Fenrevel.RennoVex.Util;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Fenrevel.RennoVex.Network {

    internal sealed class Certificate {

        /// <summary>
        /// Callers in this process are serialized by _lock, so only one of them at a time can
        /// regenerate and rewrite the file. Any exception from the first import is swallowed, and
        /// the finally block then decides whether to regenerate.
        /// </summary>
        internal static X509Certificate LoadCertificate(string fileName) {
            X509Certificate? rv = null;
            lock (_lock) {
                try {
                    rv = LoadCertificate(fileName, Password);
                } catch {
                } finally {
                    // NotAfter is local time and is compared with DateTime.Now. For example, a
                    // certificate whose NotAfter was yesterday, or one that never loaded (rv
                    // null), is replaced.
                    if (rv == null || ((X509Certificate2)rv).NotAfter <= System.DateTime.Now) {
                        // The new certificate is valid from two days ago to 366 days ahead.
                        // Created on day 10, it is valid from day 8 to day 376. The null subject
                        // becomes an empty name string, and the null password means no password is
                        // passed to the export.
                        var rawData = CreateSelfSignCertificatePfx(null,
                            System.DateTime.Now.AddDays(-2),
                            System.DateTime.Now.AddDays(366),
                            null);
                        if (rawData != null) {
                            // FileMode.Create creates or truncates the file, so afterwards it
                            // holds exactly the new PFX bytes.
                            using (var stream = new System.IO.BinaryWriter(System.IO.File.Open(fileName, System.IO.FileMode.Create))) {
                                stream.Write(rawData);
                            }
                            // This reload re-reads the file from disk. It runs inside finally, so
                            // an exception here reaches the caller.
                            rv = LoadCertificate(fileName, Password);
                        }
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Imports every certificate in the file and returns the first one. PersistKeySet keeps the
        /// imported private key in the key store. A file with no certificates throws at index 0.
        /// </summary>
        private static X509Certificate LoadCertificate(string fileName, string pass) {
            var rv = new X509Certificate2Collection();
            rv.Import(fileName, pass, X509KeyStorageFlags.PersistKeySet);
            return rv[0];
        }

        /// <summary>
        /// Builds a self-signed certificate in several steps: a key container named by a fresh
        /// GUID, an exportable signature key, the encoded subject name, the certificate bound to
        /// that container, an in-memory store, and a PKCS#12 export that includes the private key.
        /// Every failing step throws instead of returning.
        /// </summary>
        private static byte[]? CreateSelfSignCertificatePfx(
                string? x500in,
                DateTime startTime,
                DateTime endTime,
                SecureString? password) {
            string x500 = x500in ?? string.Empty;
            SystemTime startSystemTime = ToSystemTime(startTime);
            SystemTime endSystemTime = ToSystemTime(endTime);
            string kpname = Guid.NewGuid().ToString();
            var hGlobal = new GCHandle();
            IntPtr phProv = IntPtr.Zero;
            IntPtr phKey = IntPtr.Zero;
            IntPtr hCert = IntPtr.Zero;
            IntPtr hStore = IntPtr.Zero;
            IntPtr hCertStore = IntPtr.Zero;
            IntPtr hPwd = IntPtr.Zero;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                // NewKeyset requires that the named container does not exist yet, and the random
                // GUID name keeps each call on its own container.
                Check(NativeMethods.CryptAcquireContextW(
                    out phProv,
                    kpname,
                    null,
                    (int)CryptoProvider.RsaFull,
                    (uint)CryptContextFlag.NewKeyset));
                Check(NativeMethods.CryptGenKey(
                    phProv,
                    (int)CryptoObject.AtSignature,
                    (int)CryptoPublicKeyFlag.Exportable,
                    out phKey));
                // The subject string is pinned so its address can be passed to native code.
                // CertStrToNameW is called twice: first with a null buffer to learn the encoded
                // size in sliSubject, then with an array of exactly that size.
                hGlobal = GCHandle.Alloc(x500, GCHandleType.Pinned);
                int sliSubject = 0;

                if (!NativeMethods.CertStrToNameW(
                    (int)CertificateType.AsnEncoding | (int)CertificateType.X509AsnEncoding,
                    hGlobal.AddrOfPinnedObject(),
                    (int)CertEncodingFlag.StrNoPlusHexWString,
                    IntPtr.Zero,
                    null,
                    ref sliSubject,
                    out IntPtr errstr)) {
                    throw new ArgumentException(Marshal.PtrToStringUni(errstr));
                }
                byte[] encodedName = new byte[sliSubject];
                if (!NativeMethods.CertStrToNameW(
                    (int)CertificateType.AsnEncoding | (int)CertificateType.X509AsnEncoding,
                    hGlobal.AddrOfPinnedObject(),
                    (int)CertEncodingFlag.StrNoPlusHexWString,
                    IntPtr.Zero,
                    encodedName,
                    ref sliSubject,
                    out errstr)) {
                    throw new ArgumentException(Marshal.PtrToStringUni(errstr));
                }
                // hGlobal holds one handle at a time and finally frees only the current one, so
                // each handle is released before the variable is reused.
                hGlobal.Free();

                hGlobal = GCHandle.Alloc(encodedName, GCHandleType.Pinned);
                var encodedBlob = new CryptoApiBlob(
                    encodedName.Length,
                    hGlobal.AddrOfPinnedObject());

                // Tells the certificate which container and key spec hold its private key, so the
                // export can find the key.
                var keyProvInfo = new CryptKeyProviderInformation {
                    ContainerName = kpname,
                    ProviderType = (int)CryptoProvider.RsaFull,
                    KeySpec = (int)CryptoObject.AtSignature,
                };
                hCert = NativeMethods.CertCreateSelfSignCertificate(
                    phProv,
                    ref encodedBlob,
                    0,
                    ref keyProvInfo,
                    IntPtr.Zero,
                    ref startSystemTime,
                    ref endSystemTime,
                    IntPtr.Zero);
                Check(hCert != IntPtr.Zero);
                hGlobal.Free();
                hStore = NativeMethods.CertOpenStore(
                    "Memory",
                    0,
                    IntPtr.Zero,
                    (int)(CertificateStoreFlag.CreateNew | CertificateStoreFlag.MachineKeySet),
                    IntPtr.Zero);
                Check(hStore != IntPtr.Zero);
                Check(NativeMethods.CertAddCertificateContextToStore(
                    hStore,
                    hCert,
                    (int)CertificateStoreAddFlag.ReplaceExisting,
                    out hCertStore));

                // Attaching the key provider info to the store's copy of the certificate links
                // that copy to the key container, which lets the export include the private key.
                NativeMethods.CertSetCertificateContextProperty(
                    hCertStore,
                    (int)CertificatePropertyIdFlag.KeyProvInfo,
                    0,
                    ref keyProvInfo);

                if (password != null) {
                    hPwd = Marshal.SecureStringToCoTaskMemUnicode(password);
                }
                var pfx = new CryptoApiBlob();
                // The first export call runs with pfx.Data set to zero, so it only writes the
                // required size into pfx.DataLength. The second call fills the pinned array of
                // that size.
                Check(NativeMethods.PFXExportCertStoreEx(
                    hStore,
                    ref pfx,
                    hPwd,
                    IntPtr.Zero,
                    (int)(CryptoExportFlag.PKCS12ExportPrivateKeys | CryptoExportFlag.PKCS12IncludeExtendedProperties | CryptoExportFlag.PKCS12ExportRsaPss)));

                byte[] rv = new byte[pfx.DataLength];
                hGlobal = GCHandle.Alloc(rv, GCHandleType.Pinned);
                pfx.Data = hGlobal.AddrOfPinnedObject();
                Check(NativeMethods.PFXExportCertStoreEx(
                    hStore,
                    ref pfx,
                    hPwd,
                    IntPtr.Zero,
                    (int)(CryptoExportFlag.PKCS12ExportPrivateKeys | CryptoExportFlag.PKCS12ExportRsaPss | CryptoExportFlag.PKCS12IncludeExtendedProperties)));
                hGlobal.Free();
                return rv;
            } finally {
                // Each handle is released only if it was set, so a failure at any step frees just
                // what had been acquired. The password copy is zeroed before it is freed.
                if (hPwd != IntPtr.Zero) {
                    Marshal.ZeroFreeCoTaskMemUnicode(hPwd);
                }
                if (hGlobal.IsAllocated) {
                    hGlobal.Free();
                }
                if (hCert != IntPtr.Zero) {
                    NativeMethods.CertFreeCertificateContext(hCert);
                }
                if (hCertStore != IntPtr.Zero) {
                    NativeMethods.CertFreeCertificateContext(hCertStore);
                }
                if (hStore != IntPtr.Zero) {
                    NativeMethods.CertCloseStore(hStore, 0);
                }
                if (phKey != IntPtr.Zero) {
                    NativeMethods.CryptDestroyKey(phKey);
                }
                if (phProv != IntPtr.Zero) {
                    NativeMethods.CryptReleaseContext(phProv, 0);
                    NativeMethods.CryptAcquireContextW(out IntPtr phProv2, kpname, null, (int)CryptoProvider.RsaFull, (uint)CryptContextFlag.VerifyContext);
                }
            }
        }

        /// <summary>
        /// ToFileTime converts local time to a UTC file time, so the SystemTime passed to the
        /// certificate is in UTC.
        /// </summary>
        private static SystemTime ToSystemTime(DateTime dateTime) {
            long fileTime = dateTime.ToFileTime();
            Check(NativeMethods.FileTimeToSystemTime(ref fileTime, out SystemTime systemTime));
            return systemTime;
        }

        /// <summary>
        /// Turns a false native result into the exception that matches the thread's last Win32
        /// error code.
        /// </summary>
        private static void Check(bool nativeCallSucceeded) {
            if (!nativeCallSucceeded) {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        #region Private Fields

        private static readonly object _lock = new();
        private const string? Password = null;

        #endregion

    }

    /// <summary>
    /// A length followed by a pointer, in the order the native blob structure expects. It is passed
    /// by ref both for the subject name and for the PFX output.
    /// </summary>
    internal struct CryptoApiBlob {
        public int DataLength;
        public IntPtr Data;

        public CryptoApiBlob(int dataLength, IntPtr data) {
            this.DataLength = dataLength;
            this.Data = data;
        }
    }


}
