namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// The error of an information reply, valued as InformationErrorStruct.InformationErrorResponseEnum.
    /// </summary>
    public enum InformationError
    {
        NoDatabase = 0,
        InvalidUri = 1,
        InvalidBoardType = 2,
        InvalidBoardAddress = 3,
        InvalidPointAddress = 4,
        BadChangeInfo = 5,
    }
}
