namespace Fenrevel.Networking.Tftp;

using System;
using System.IO;
using System.Net;

/// <summary>
/// A write request; the handler sets Result and a writable, seekable Content stream to receive it.
/// </summary>
public class TftpServerSessionPutRequestEventArgs : EventArgs
{
    public TftpServerSessionPutRequestEventArgs(IPEndPoint endPoint, string fileName, string mode)
    {
        IPEndPoint = endPoint;
        FileName = fileName;
        Mode = mode;
    }

    public IPEndPoint IPEndPoint { get; }

    public string FileName { get; }

    public string Mode { get; }

    public bool Result { get; set; }

    public Stream Content { get; set; }

    public string ErrorMessage { get; set; }
}
