namespace Fenrevel.Networking.Tftp;

using System;
using System.IO;
using System.Net;

/// <summary>
/// A finished write; Content is rewound and is disposed once the handler returns.
/// </summary>
public class TftpServerSessionPutCompleteEventArgs : EventArgs
{
    public TftpServerSessionPutCompleteEventArgs(IPEndPoint endPoint, string fileName, Stream content)
    {
        IPEndPoint = endPoint;
        FileName = fileName;
        Content = content;
    }

    public IPEndPoint IPEndPoint { get; }

    public string FileName { get; }

    public Stream Content { get; }
}
