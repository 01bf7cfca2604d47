namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System.Linq;

    /// <summary>
    /// The message that is used to transport packets.
    /// Note that this class is generic in type and is treated as
    /// generic by the Fenrevel API.
    /// </summary>
    public abstract class Message
    {
        /// <summary>
        /// This size is the same as RoutableBuffer.FlagsOffset, which leaves the fourth header word
        /// unreserved here.
        /// </summary>
        private const int MessageHeaderSize = 12;

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="buffer">The buffer to write into.</param>
        protected Message(ProtocolBuffer buffer)
        {
            // Reader and Writer share one ProtocolBuffer, so reading and writing move over the
            // same chunks.
            Reader = new ValueReader(buffer);
            Writer = new ValueWriter(buffer);
        }

        /// <summary>
        /// Gets the underling ProtocolBuffer.
        /// </summary>
        public ProtocolBuffer Buffer => Writer.Buffer;

        /// <summary>
        /// Gets The object that reads data from the buffer.
        /// </summary>
        public ValueReader Reader { get; }

        /// <summary>
        /// Gets the object that writes data to the buffer.
        /// </summary>
        public ValueWriter Writer { get; }

        /// <summary>
        /// Initializes this instance for writing by putting a zeroed message header
        /// into the buffer.
        /// </summary>
        public void InitWrite()
        {
            // The header is reserved as zeros so that header fields can be patched in place after
            // the body is written.
            byte[] zero = Enumerable.Repeat<byte>(0, MessageHeaderSize).ToArray<byte>();
            int offset = 0;
            int length = MessageHeaderSize;
            // The Put result is ignored. With a nonzero Max smaller than 12, the header is only
            // partly written.
            Buffer.Put(zero, ref offset, ref length);
        }

        /// <summary>
        /// Writes the packet arguments into the buffer.
        /// </summary>
        /// <param name="success">True on success.</param>
        public virtual void To(ref bool success)
        {
        }

        /// <summary>
        /// Reads the packet arguments from the buffer.
        /// </summary>
        /// <param name="success">True on success.</param>
        public virtual void From(ref bool success)
        {
        }

        /// <summary>
        /// When a new message sent by this instance is needed this method is invoked.
        /// </summary>
        /// <param name="success">True is successful.</param>
        /// <returns>A new instance, null for failure.</returns>
        public virtual Message CreateData(ref bool success)
        {
            // This base version always fails. Message types that create replies override it.
            Message message = null;
            success = false;
            return message;
        }
    }
}
