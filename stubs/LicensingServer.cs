// Stands in for the license and update server behind Fenrevel.Licensing.Client (a host that can't be had here).
// It refuses every license and account request, grants no update permission, and answers that there is no update.
// Start it on 127.0.0.1 and point the setting FenrevelLicensingHost at it (http://127.0.0.1:<port>/).
using System.Net;
using System.Text;

namespace Fenrevel.Stubs
{
    public sealed class LicensingServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public LicensingServer(int port)
        {
            Address = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Address);
            _listener.Start();
            _ = Task.Run(ServeAsync);
        }

        public string Address { get; }

        public void Dispose() => _listener.Close();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpListenerException or ObjectDisposedException)
                {
                    return;
                }

                var (status, text) = context.Request.Url!.AbsolutePath switch
                {
                    "/autoupdate/metadata" => (HttpStatusCode.OK, "{}"),
                    "/autoupdate/data" => (HttpStatusCode.NotFound, "No update package."),
                    "/autoupdate/canupdate" => (HttpStatusCode.Forbidden, "This license may not be updated."),
                    _ => (HttpStatusCode.Forbidden, "Refused."),
                };
                var body = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = text.StartsWith('{') ? "application/json" : "text/plain";
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        }
    }
}
