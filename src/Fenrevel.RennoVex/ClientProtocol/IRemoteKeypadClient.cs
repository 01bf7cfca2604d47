using Fenrevel.RennoVex.Network.Client;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// Client options for remote keypads
    /// </summary>
    public interface IRemoteKeypadClient
    {
        /// <summary>
        /// Fire when remote keypad data is received at the client as a result of subscribing
        /// </summary>
        event EventHandler<RemoteLcdData> KeypadDataReceived;

        /// <summary>
        /// Enable a keypad for remote monitoring
        /// </summary>
        Task<Response<CommandResponse>> EnableKeypadAsync(ObjectUri uri, bool allowControl);

        /// <summary>
        /// Disable a keypad for remote monitoring
        /// </summary>
        Task<Response<CommandResponse>> DisableKeypad(ObjectUri uri);

        /// <summary>
        /// Send a keypad button press
        /// </summary>
        Task<Response<CommandResponse>> KeypadButtonPress(ObjectUri uri, KeypadKey key);
    }
}
