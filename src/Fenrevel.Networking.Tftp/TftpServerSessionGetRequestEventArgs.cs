namespace Fenrevel.Networking.Tftp;

using System;
using System.Net;

/// <summary>
/// A read request; the handler sets Result and, when true, the Content to send.
/// </summary>
public class TftpServerSessionGetRequestEventArgs : EventArgs
{
    public TftpServerSessionGetRequestEventArgs(IPEndPoint endPoint, string fileName, string mode)
    {
        IPEndPoint = endPoint;
        FileName = fileName;
        Mode = mode;
    }

    public IPEndPoint IPEndPoint { get; }

    public string FileName { get; }

    public string Mode { get; }

    public bool Result { get; set; }

    public byte[] Content { get; set; }

    public string ErrorMessage { get; set; }
}
