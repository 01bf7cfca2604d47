using System.Net;
using System.Net.Http.Json;
using Fenrevel.Licensing.Dto;

namespace Fenrevel.Licensing
{
    /// <summary>
    /// Talks to the license and update server: JSON over HTTP to the address of the setting
    /// <c>FenrevelLicensingHost</c> (for example <c>http://127.0.0.1:5071/</c>). Without that setting no server can be reached.
    /// A reply the server refuses is <see cref="CommunicationResult.Failure"/>; no reply is <see cref="CommunicationResult.Uninitialized"/>.
    /// </summary>
    public sealed class Client : IDisposable
    {
        public const string HostSetting = "FenrevelLicensingHost";

        private readonly LicensedProducts? _product;
        private readonly HttpClient _http;

        public Client() : this(null) { }

        public Client(LicensedProducts product) : this((LicensedProducts?)product) { }

        private Client(LicensedProducts? product)
        {
            _product = product;
            _http = new HttpClient(new HttpClientHandler { UseCookies = true, CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromSeconds(30) };
        }

        /// <summary>
        /// Gets or sets the server that all licensing and update calls of the application go to.
        /// </summary>
        public static Hosts Host { get; set; } = Hosts.Production;

        private static Uri? BaseAddress =>
            Uri.TryCreate(Environment.GetEnvironmentVariable(HostSetting), UriKind.Absolute, out var uri) ? uri : null;

        public static string HostName => BaseAddress?.Authority ?? string.Empty;

        public static string HostDescription => $"{Host} ({HostName})";

        public CommunicationResult Validate() => Send(HttpMethod.Post, "license/validate", new { Product = _product?.ToString(), SoftwareLicense.AssetId }).Result;

        public CommunicationResult Login(string userName, string password) => Send(HttpMethod.Post, "account/login", new { UserName = userName, Password = password }).Result;

        /// <summary>
        /// Gets the licenses of the signed-in account, or none when the server could not be reached or refused.
        /// </summary>
        public IReadOnlyCollection<AssetLicense>? QueryAvailable()
        {
            var (result, response) = Send(HttpMethod.Post, "license/available", new { Product = _product?.ToString(), SoftwareLicense.AssetId });
            using (response)
            {
                return result == CommunicationResult.Success ? response.Content.ReadFromJsonAsync<List<AssetLicense>>().GetAwaiter().GetResult() : [];
            }
        }

        public CommunicationResult Bind(string assetName, string licenseId, string? customerName, string version) =>
            Send(HttpMethod.Post, "license/bind", new { Product = _product?.ToString(), SoftwareLicense.AssetId, AssetName = assetName, LicenseId = licenseId, CustomerName = customerName, Version = version }).Result;

        public async Task<AutoUpdateMetadataResult> AutoUpdateGetMetadataAsync(string packageName)
        {
            var (result, response) = await SendAsync(HttpMethod.Get, "autoupdate/metadata?package=" + Uri.EscapeDataString(packageName), null, CancellationToken.None).ConfigureAwait(false);
            using (response)
            {
                var metadata = result == CommunicationResult.Success ? await response.Content.ReadFromJsonAsync<AutoUpdateMetadataResult>().ConfigureAwait(false) : null;
                metadata ??= new AutoUpdateMetadataResult();
                metadata.Result = result;
                return metadata;
            }
        }

        /// <summary>
        /// Downloads an update package, reporting (length, bytes done); the length is <see cref="long.MaxValue"/> when the server does not say.
        /// </summary>
        public async Task<AutoUpdateDataResult> AutoUpdateGetDataAsync(string packageName, CancellationToken cancellationToken, HttpContentExtensions.ProgressChangedDelegate? progressChanged)
        {
            var (result, response) = await SendAsync(HttpMethod.Get, "autoupdate/data?package=" + Uri.EscapeDataString(packageName), null, cancellationToken).ConfigureAwait(false);
            using (response)
            {
                if (result != CommunicationResult.Success)
                    return new AutoUpdateDataResult { Result = result };

                var length = response.Content.Headers.ContentLength ?? long.MaxValue;
                using var source = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
                using var data = new MemoryStream();
                var buffer = new byte[81920];
                int read;
                while ((read = await source.ReadAsync(buffer, cancellationToken).ConfigureAwait(false)) > 0)
                {
                    data.Write(buffer, 0, read);
                    progressChanged?.Invoke(length, data.Length);
                }

                return new AutoUpdateDataResult { Result = result, PackageData = data.ToArray() };
            }
        }

        public async Task<AutoUpdateCanUpdateResult> AutoUpdateCanUpdateAsync(SoftwareLicense license, string userName, string password)
        {
            var (result, response) = await SendAsync(HttpMethod.Post, "autoupdate/canupdate",
                new { Product = license.Product.ToString(), license.LicenseId, SoftwareLicense.AssetId, UserName = userName, Password = password }, CancellationToken.None).ConfigureAwait(false);
            using (response)
            {
                var error = result == CommunicationResult.Uninitialized ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return new AutoUpdateCanUpdateResult { Result = result, Error = result == CommunicationResult.Success ? null : error };
            }
        }

        public void Dispose() => _http.Dispose();

        private (CommunicationResult Result, HttpResponseMessage? Response) Send(HttpMethod method, string path, object? body) =>
            SendAsync(method, path, body, CancellationToken.None).GetAwaiter().GetResult();

        private async Task<(CommunicationResult Result, HttpResponseMessage? Response)> SendAsync(HttpMethod method, string path, object? body, CancellationToken cancellationToken)
        {
            var baseAddress = BaseAddress;
            if (baseAddress == null)
                return (CommunicationResult.Uninitialized, null);

            using var request = new HttpRequestMessage(method, new Uri(baseAddress, path)) { Content = body == null ? null : JsonContent.Create(body) };
            try
            {
                var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                return (response.IsSuccessStatusCode ? CommunicationResult.Success : CommunicationResult.Failure, response);
            }
            catch (HttpRequestException)
            {
                return (CommunicationResult.Uninitialized, null);
            }
            catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                return (CommunicationResult.Uninitialized, null); // timed out
            }
        }
    }

    /// <summary>
    /// The newest update package the server offers; no <see cref="Version"/> means there is no update.
    /// </summary>
    public sealed class AutoUpdateMetadataResult
    {
        public CommunicationResult Result { get; set; }
        public Version? Version { get; set; }
        public string? PackageName { get; set; }
        public long PackageLength { get; set; }
        public string? InstallFile { get; set; }
        public string? InstallArgs { get; set; }
        public byte[]? ReleaseNotesRtf { get; set; }
    }

    public sealed class AutoUpdateDataResult
    {
        public CommunicationResult Result { get; set; }
        public byte[]? PackageData { get; set; }
    }

    public sealed class AutoUpdateCanUpdateResult
    {
        public CommunicationResult Result { get; set; }
        public string? Error { get; set; }
    }

    public static class HttpContentExtensions
    {
        public delegate void ProgressChangedDelegate(long contentLength, long bytesDownloaded);
    }
}
