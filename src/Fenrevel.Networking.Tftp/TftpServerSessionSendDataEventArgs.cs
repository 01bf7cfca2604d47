namespace Fenrevel.Networking.Tftp;

using System;
using System.Net;

/// <summary>
/// A packet the session wants sent to its endpoint; the handler sets SendResult below zero when the
/// send failed.
/// </summary>
public class TftpServerSessionSendDataEventArgs : EventArgs
{
    public TftpServerSessionSendDataEventArgs(IPEndPoint endPoint, byte[] data)
    {
        IPEndPoint = endPoint;
        Data = data;
    }

    public IPEndPoint IPEndPoint { get; }

    public byte[] Data { get; }

    public int SendResult { get; set; }
}
