// Stand-in for the Windows crypto API calls of Fenrevel.RennoVex.Network Certificate.cs (CryptAcquireContext,
// CertCreateSelfSignCertificate, PFXExportCertStoreEx), which exist only on Windows: makes the
// router's settings.pfx beforehand with .NET's own certificate API. Like Certificate.cs it writes a
// self-signed RSA certificate with an empty subject, valid from two days ago for 366 days, exported
// with its private key and no password.
// Usage: dotnet run --file stubs/make-settings-pfx.cs -- <DataPath>/settings.pfx
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

foreach (var path in args)
{
    using var key = RSA.Create(2048);
    var request = new CertificateRequest(new X500DistinguishedName(string.Empty), key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-2), DateTimeOffset.Now.AddDays(366));
    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
    File.WriteAllBytes(path, certificate.Export(X509ContentType.Pfx));
}
