namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// The steps of one signal request, in the order SignalRequestState walks them.
    /// </summary>
    internal enum SignalRequestStateEnum
    {
        Initial,
        Started,
        Internal,
        Local,
        External,
        Done,
    }
}
