namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// The result of a command (ClientComms maps the wire's CommandResponseStruct.ResponseTypeEnum
    /// onto it).
    /// </summary>
    public enum CommandResponse
    {
        NoError = 0,
        Success = NoError,
        Failed = 1,
    }
}
