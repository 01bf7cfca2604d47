namespace Fenrevel.RennoVex.Protocols.Runtime
{
    /// <summary>
    /// The RoutableBuffer class takes a buffer containing a serialized message and adds the
    /// routable header.
    /// The class knows how the header is constructed, The implementation is platform
    /// independent so one side can send it to another.
    /// Writing the Routable Header.
    /// This class needs a reference to the actual message being transmitted.
    /// Here is the header format:
    /// MessageLength               4 Bytes containing the length of the message with routable header
    /// ProtocolVersion             4 bytes containing the ProtocolVersion from the message
    /// RoutingInfoOffset           4 Bytes location in the message of the RoutingInfo.
    /// Flags                       4 bytes containing flags.
    /// Message.                    Message.
    /// RoutingInfo                 RoutingInfo.
    /// </summary>
    public sealed class RoutableBuffer
    {
        /// <summary>
        /// Header words are 4-byte big-endian values at payload offsets 0, 4, 8 and 12, which gives
        /// a 16-byte header.
        /// </summary>
        public static readonly int MessageLengthOffset = 0;
        public static readonly int ProtocolVersionOfset = 4;
        public static readonly int RoutingInfoOffset = 8;
        public static readonly int FlagsOffset = 12;
        public static readonly int RoutableHeaderSize = 16;

        /// <summary>
        /// Flag to be used when a message has priority.
        /// </summary>
        public static readonly uint FlagHighPrio = 0x1;

        /// <summary>
        /// Bit mask to be used on the flags to get the priority value set.
        /// Currently only bit 0,1 is used. 2 lowest priority.
        /// </summary>
        public static readonly uint FlagsPriorityMask = 0x3;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutableBuffer"/> class.
        /// </summary>
        /// <param name="b">The protocol buffer.</param>
        /// <param name="protocolVersion">The protocol version.</param>
        public RoutableBuffer(ProtocolBuffer b, uint protocolVersion)
        {
            Buffer = b;
            // A header is written only into an empty buffer. Existing buffers are parsed as they
            // stand.
            if (b.Length == 0)
            {
                for (int i = 0; i < RoutableHeaderSize; i++)
                {
                    // These bytes go in one at a time so that a first chunk exists before
                    // WriteUnsigned patches it.
                    b.Put(0);
                }

                b.First().WriteUnsigned(protocolVersion, ProtocolVersionOfset);
                b.First().WriteUnsigned(0, FlagsOffset);
            }
        }

        /// <summary>
        /// Gets the buffer to which this header refers.
        /// </summary>
        private ProtocolBuffer Buffer { get; }

        /// <summary>
        /// Marks this message as hi priority. This information is stored in the routable buffer header.
        /// </summary>
        public void HighPriority()
        {
            // This overwrites the whole flags word, so any other flag bits are cleared.
            Buffer.First().WriteUnsigned(FlagHighPrio, FlagsOffset);
        }

        /// <summary>
        /// Sets the specified priority on this message. This information is stored in the routable buffer header.
        /// This can be used instead of the boolean HighPriority method.
        /// Currently only bit 0,1 mask is used. 2 lowest priority.
        /// </summary>
        public void SetPriority(uint prio)
        {
            // Bits above the mask are dropped, for example a prio of 6 is stored as 2.
            Buffer.First().WriteUnsigned(prio & FlagsPriorityMask, FlagsOffset);
        }

        /// <summary>
        /// Gets the routing info protocol buffer.
        /// RoutingInfo is applicable in transit, and should never need to be seen by peers
        /// outside of the communications layer.
        /// </summary>
        public ProtocolBuffer RoutingInfo
        {
            get
            {
                ProtocolBuffer b = null;
                if (Buffer.Length != 0)
                {
                    // Get len, routingInfo and length. Read the routing.
                    uint mLen = Buffer.First().ReadUnsigned(RoutableBuffer.MessageLengthOffset);
                    // This is an offset within the payload, measured from the start of the header.
                    uint routingOffset = Buffer.First().ReadUnsigned(RoutingInfoOffset);

                    // The routing data must lie after its offset and within the buffer, otherwise
                    // null is returned.
                    if (mLen > routingOffset && mLen <= (uint)Buffer.Length)
                    {
                        byte[] data = new byte[mLen - routingOffset];
                        int readState = Buffer.ReadPosition;
                        // The cursor is saved and restored so that reading the routing info does
                        // not disturb the caller's read position.
                        Buffer.ReadPosition = (int)routingOffset;
                        int length = (int)(mLen - routingOffset);
                        int offset = 0;

                        Buffer.Get(data, ref offset, ref length);
                        Buffer.ReadPosition = readState;
                        length = (int)(mLen - routingOffset);
                        offset = 0;
                        // A new unlimited buffer holds only the routing bytes, so its offset 0 is
                        // the routing data.
                        b = new ProtocolBuffer();
                        b.Put(data, ref offset, ref length);
                    }
                }

                return b;
            }

            set
            {
                // Without a complete header the assignment is silently ignored.
                if (Buffer.Length >= RoutableHeaderSize)
                {
                    int routingOffset = (int)Buffer.First().ReadUnsigned(RoutingInfoOffset);
                    // Offset 0 means no routing info yet, so it is appended at the current end.
                    if (routingOffset == 0)
                    {
                        routingOffset = Buffer.Length;
                        Buffer.First().WriteUnsigned((uint)routingOffset, RoutingInfoOffset);
                    }
                    else
                    {
                        // Earlier routing info is dropped so that this assignment replaces it
                        // instead of adding to it.
                        Buffer.Trunc(routingOffset);
                    }

                    // The total length is computed before the copy, for example 40 + 20 = 60.
                    Buffer.First().WriteUnsigned(
                        (uint)routingOffset + (uint)value.Length,
                        MessageLengthOffset);
                    byte[] data = new byte[value.Length];
                    // Rewind makes the copy start at the beginning of value, whatever was read
                    // from it before.
                    value.Rewind();
                    int length = value.Length;
                    int offset = 0;
                    value.Get(data, ref offset, ref length);

                    length = value.Length;
                    offset = 0;
                    Buffer.Put(data, ref offset, ref length);
                }
            }
        }

        /// <summary>
        /// Gets the length of the message part of the buffer. This value is not checked when reading.
        /// (ReceiveBuffer checks that the full message is contained with verification of this offset.)
        /// </summary>
        /// <returns>The value.</returns>
        public uint MessageLength()
        {
            return Buffer.First().ReadUnsigned(RoutableBuffer.MessageLengthOffset);
        }

        /// <summary>
        /// Gets the message version of this buffer.
        /// </summary>
        /// <returns>The value.</returns>
        public uint MessageProtocolVersion()
        {
            return Buffer.First().ReadUnsigned(RoutableBuffer.ProtocolVersionOfset);
        }

        /// <summary>
        /// Gets the byte offset within this buffer of the routing info part. If this offset is
        /// 0 there is no routing information in this buffer.
        /// </summary>
        /// <returns>The value.</returns>
        public uint MessageRoutingInfoOffset()
        {
            return Buffer.First().ReadUnsigned(RoutingInfoOffset);
        }

        /// <summary>
        /// Gets the flags of this buffer.
        /// </summary>
        /// <returns>The value.</returns>
        public uint Flags()
        {
            return Buffer.First().ReadUnsigned(FlagsOffset);
        }
    }
}
