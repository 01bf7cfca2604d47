namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// A remote panel indicator, valued as AsyncRemoteDataStruct.LedStateEnum.
    /// </summary>
    public enum RemoteLedState
    {
        Off = 0,
        On = 1,
        Flash = 2,
        Chirp = 3,
    }
}
