namespace Fenrevel.Networking.Tftp;

/// <summary>
/// Complete and Error are both terminal; Initial also follows a finished transfer.
/// </summary>
internal enum TftpServerSessionState
{
    Initial,
    Sending,
    Receiving,
    Complete,
    Error,
}
