/*
 * Builds, sends and checks the "Initial" handshake message on routes. Send fills it with the
 * router's URI, the local route type, the router name, the shared password bytes and a
 * client-to-client flag. Receive reads a transport's first frame and keeps it only if it is an
 * Initial message. ValidatePassword compares a received password with the shared one in constant
 * time. Send and ValidatePassword read the static Password, so an instance must have been
 * constructed before either is called.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network
{
    public sealed class InitialMessage : IDisposable
    {
        #region Definitions

        /// <summary>
        /// Bit in InitialMessage.Flags that is set when the sending Ethernet route is
        /// client-to-client.
        /// </summary>
        public const int FClientToClient = 0x01;

        #endregion Definitions

        #region Password

        /// <summary>
        /// Static and replaced by every new instance; disposing an instance disposes only the
        /// password that instance created.
        /// </summary>
        public static PasswordWrapper Password { get; private set; }

        private readonly PasswordWrapper _password;

        #endregion Password

        public InitialMessage()
        {
            _password = new PasswordWrapper();
            Password = _password;
        }

        #region IDisposable

        public void Dispose()
        {
            _password?.Dispose();
        }

        #endregion IDisposable

        public static async Task<ProtocolMessage> Receive(FenrevelTransport transport, CancellationToken token)
        {
            var buffer = await transport.ReadInitial(token);

            // Stays null when the transport returns no buffer or the message is of another type.
            ProtocolMessage message = null;
            if (buffer != null)
            {
                message = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(buffer).Message;
                if (message.MessageType != MessageTypes.Initial)
                {
                    message = null;
                }
            }
            return message;
        }

        public static void Send(Route source, Router router)
        {
            var buffer = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.Initial, 0);
            var message = buffer.Message;
            message.InitialMessage.UriPrefix = router.Uri;
            message.InitialMessage.Type = (uint)router.LocalRoute.Type;
            message.InitialMessage.Name = router.Name;
            var password = Password.Get;
            for (var i = 0; i < password.Length; ++i)
            {
                message.InitialMessage.Password(i, password[i]);
            }
            if (source is EthernetRoute route)
            {
                message.InitialMessage.Flags |= (byte)(route.IsClientToClient ? FClientToClient : 0);
            }
            buffer.Source = router.Uri;
            if (source == router.LocalRoute)
            {
                buffer.Dest = "/*";
            }
            else
            {
                buffer.Dest = source.Uri;
            }
            buffer.Close();
            _ = source.RouteTo(buffer.Buffer, Router.EventPriority);
        }

        public static bool ValidatePassword(InitialStruct msg)
        {
            var password = Password.Get;
            // Reads as many bytes from the message as the local password holds, then compares them
            // with FixedTimeEquals, whose running time does not depend on where the bytes first
            // differ.
            var testPassord = new byte[password.Length];
            for (var i = 0; i < password.Length; ++i)
            {
                testPassord[i] = msg.Password(i);
            }
            return CryptographicOperations.FixedTimeEquals(password, testPassord);
        }
    }
}
