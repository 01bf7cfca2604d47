namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Coordinates a message with its routable header.
    /// The TRouter that comes from the message contains a RoutingInfo instance.
    /// </summary>
    /// <typeparam name="TMessage">The message type.</typeparam>
    /// <typeparam name="TRouter">The router interface.</typeparam>
    public sealed class ReceiveBuffer<TMessage, TRouter>
    {
        private readonly bool _success;
        private readonly TRouter _routingInfo;
        private readonly ProtocolBuffer _msg;
        private bool _gotRoutingInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiveBuffer{TMessage, TRouter}"/> class.
        /// </summary>
        /// <param name="message">The buffer.</param>
        public ReceiveBuffer(ProtocolBuffer message)
        {
            // TMessage must have a public constructor that takes a ProtocolBuffer.
            Message = (TMessage)Activator.CreateInstance(typeof(TMessage), message);
            // A snapshot is taken before reading so that the routing info can be parsed later,
            // unaffected by this read.
            _msg = new ProtocolBuffer(message);
            _routingInfo = (TRouter)Activator.CreateInstance(typeof(TRouter), message);
            // The body starts after the 16-byte routable header.
            message.ReadPosition = RoutableBuffer.RoutableHeaderSize;

            _success = true;
            // From is found by name, and the bool is passed boxed in an array so that the ref
            // result can be read back.
            MethodInfo readMethod = Message.GetType().GetMethod("From");
            object[] arguments = new object[] { _success };
            readMethod.Invoke(Message, arguments);
            // The value written by From to the ref argument is copied back from the argument
            // array.
            _success = (bool)arguments[0];
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public TMessage Message { get; }

        /// <summary>
        /// Gets the message protocol version.
        /// </summary>
        public uint MessageVersion
        {
            get
            {
                if (_msg.BufferCount() == 0)
                {
                    return 0;
                }

                // This reads header byte 4 of the snapshot, not the version stored in the message
                // type.
                return _msg.First().ReadUnsigned(RoutableBuffer.ProtocolVersionOfset);
            }
        }

        /// <summary>
        /// Gets the routing information.
        /// </summary>
        /// <returns>The object.</returns>
        public TRouter RoutingInfo()
        {
            if (!_gotRoutingInfo)
            {
                // TMessage must expose a public field named ProtocolVersion. GetField finds only
                // fields, not properties.
                uint protocolVersion = ReflectField<uint, TMessage>.Get(Message, "ProtocolVersion");
                // The snapshot is not empty, so RoutableBuffer leaves its header unchanged.
                RoutableBuffer routableBuffer = new RoutableBuffer(_msg, protocolVersion);

                // This is null when the header offsets are inconsistent, and creating TRouter from
                // it then relies on its handling of null.
                ProtocolBuffer b = routableBuffer.RoutingInfo;
                TRouter internal3 = (TRouter)Activator.CreateInstance(typeof(TRouter), b);
                bool s3 = true;
                // The s3 result is not checked. The fields are copied even after a failed parse.
                ToFrom.From(internal3, ref s3);

                string source = ReflectProperty<string, TRouter>.Get(internal3, "Source");
                ReflectProperty<string, TRouter>.Set(_routingInfo, "Source", source);

                string dest = ReflectProperty<string, TRouter>.Get(internal3, "Dest");
                ReflectProperty<string, TRouter>.Set(_routingInfo, "Dest", dest);

                // The result is cached, and later calls return the same filled TRouter.
                _gotRoutingInfo = true;
            }

            return _routingInfo;
        }

        /// <summary>
        /// Gets the source of this instance.
        /// </summary>
        /// <returns>The source string.</returns>
        public string Source()
        {
            return ReflectProperty<string, TRouter>.Get(RoutingInfo(), "Source");
        }

        /// <summary>
        /// Gets the destination of this instance.
        /// </summary>
        /// <returns>The destination string.</returns>
        public string Dest()
        {
            return ReflectProperty<string, TRouter>.Get(RoutingInfo(), "Dest");
        }

        /// <summary>
        /// Returns true if successful.
        /// </summary>
        /// <returns>True when successful.</returns>
        public bool Success()
        {
            return _success;
        }
    }
}
