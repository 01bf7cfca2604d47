namespace Fenrevel.Panels.Common.Net
{
    /// <summary>
    /// ClientConnection imports this class statically but uses none of its members.
    /// </summary>
    public static class UdpConnectionManager
    {
    }
}
