namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System;

    /// <summary>
    /// A BufferedData contains a collection of bytes that can be written to or read from.
    /// The format is defined and the number and order of the read or writes *must* match.
    /// It is used as the target storage of a ProtocolBuffer.
    /// </summary>
    public sealed class BufferedData
    {
        /// <summary>
        /// Each chunk is 256 bytes. The first IndexSize bytes hold the chunk index, so 252 bytes
        /// carry payload.
        /// </summary>
        public static readonly int PacketSize = 256;
        public static readonly int IndexSize = 4; // Index 32 bit unsigned.
        /// <summary>
        /// Max is the payload capacity of one chunk, 256 - 4 = 252. ProtocolBuffer maps logical
        /// positions with it, so chunk k starts at logical offset k * 252.
        /// </summary>
        public static readonly int Max = PacketSize - IndexSize;
        public static readonly int EndOfStream = -1;

        /// <summary>
        /// Raw cursors start at 4, just past the index bytes. The public positions subtract this so
        /// that payload offset 0 maps to raw offset 4.
        /// </summary>
        private int _length = PacketSize - Max;
        private int _retrievalIndex = PacketSize - Max;

        /// <summary>
        /// Creates a BufferedData
        /// </summary>
        public BufferedData()
            : this(1)
        {
        }

        /// <summary>
        /// Gets the allocated bytes.
        /// </summary>
        public byte[] Data { get; } = new byte[PacketSize];

        /// <summary>
        /// Creates a BufferedData with the given index.
        /// </summary>
        public BufferedData(uint index)
        {
            // This writes the index into the first four bytes of Data. Data is already allocated
            // by its initializer, so the write is in bounds.
            Index = index;
        }

        /// <summary>
        /// Copy constructor. Needed when buffer cloning takes place.
        /// </summary>
        /// <param name="other">The object to be copied.</param>
        public BufferedData(BufferedData other)
        {
            // All 256 bytes are copied, the index prefix included, so the copy keeps the same
            // Index.
            Buffer.BlockCopy(other.Data, 0, Data, 0, PacketSize);
            _length = other._length;
            _retrievalIndex = other._retrievalIndex;
        }

        /// <summary>
        /// Gets/sets the index value.
        /// </summary>
        public uint Index
        {
            get
            {
                // An offset of -IndexSize cancels the +IndexSize inside ReadUnsigned, which reads
                // raw bytes 0..3.
                return ReadUnsigned(-IndexSize);
            }

            set
            {
                WriteUnsigned(value, -IndexSize);
            }
        }

        // ------- Bookkeeping

        /// <summary>
        /// Gets/sets the read position.
        /// </summary>
        public int ReadPosition
        {
            get
            {
                // Raw cursors are converted to payload-relative positions, for example raw 10
                // becomes 10 - 4 = 6.
                return _retrievalIndex - (PacketSize - Max);
            }

            set
            {
                // The value is not range checked. A negative or oversized value makes later Get
                // calls index outside Data.
                _retrievalIndex = value + (PacketSize - Max);
            }
        }

        /// <summary>
        /// Gets/sets the write position.
        /// </summary>
        public int WritePosition
        {
            get
            {
                return _length - (PacketSize - Max);
            }

            set
            {
                // This is not range checked either. A value above 252 makes Remaining negative.
                _length = value + (PacketSize - Max);
            }
        }

        /// <summary>
        /// Gets length of data it holds.
        /// </summary>
        public int Length
        {
            get
            {
                // Length equals WritePosition, because both derive from _length.
                return _length - (PacketSize - Max);
            }
        }

        // ------- Writing

        /// <summary>
        /// Puts a block of data into this BufferedData
        /// </summary>
        /// <param name="data">The data block.</param>
        /// <param name="offset">The offset in the data block.</param>
        /// <param name="length">The length of data to put.</param>
        /// <returns>True if data fully written; otherwise false.</returns>
        public bool Put(byte[] data, ref int offset, ref int length)
        {
            // Remaining counts from the raw write cursor to 256, so it already excludes the index
            // bytes.
            int remaining = Remaining();
            // Only as much as fits is copied. The ref offset and length are advanced so that the
            // caller can continue in a new chunk.
            int todo = remaining > length ? length : remaining;
            Buffer.BlockCopy(data, offset, Data, _length, todo);
            _length += todo;
            offset += todo;
            length -= todo;
            // The return is false when the chunk filled up before all bytes fit, and the caller
            // must then allocate another chunk.
            return length == 0;
        }

        /// <summary>
        /// Puts a byte into the buffer at the current write position.
        /// </summary>
        /// <param name="data">The data to put.</param>
        /// <returns>True if successfully written.</returns>
        public bool Put(byte data)
        {
            // A full chunk rejects the byte without changing state, so the caller can retry in a
            // new chunk.
            if (Remaining() == 0)
            {
                return false;
            }

            Data[_length++] = data;
            return true;
        }

        // ------- Reading

        /// <summary>
        /// Gets a block of data from the BufferedData
        /// </summary>
        /// <param name="data">The data block.</param>
        /// <param name="offset">The offset in the data block.</param>
        /// <param name="length">The length of data to get.</param>
        /// <returns>True if the buffer is fully consumed; otherwise false.</returns>
        public bool Get(ref byte[] data, ref int offset, ref int length)
        {
            // Only bytes already written can be read. The read cursor never passes _length here.
            int available = _length - _retrievalIndex;
            int todo = available > length ? length : available;
            // A partial copy happens when the chunk runs out. The return then reports false and
            // the caller moves on to the next chunk.
            Buffer.BlockCopy(Data, _retrievalIndex, data, offset, todo);
            _retrievalIndex += todo;
            offset += todo;
            length -= todo;
            return length == 0;
        }

        /// <summary>
        /// Gets a byte from the buffer at the current read position.
        /// </summary>
        /// <returns>The data got. -1 signals not available.</returns>
        public int Get()
        {
            // -1 is returned instead of throwing when the chunk is exhausted. It cannot clash with
            // a real byte, because bytes are 0..255.
            return _retrievalIndex < _length ? Data[_retrievalIndex++] : EndOfStream;
        }

        // ------- Misc

        /// <summary>
        /// Gets the amount of space remaining.
        /// </summary>
        /// <returns>Amount remaining.</returns>
        public int Remaining()
        {
            // This measures raw space to the end of the chunk, for example 256 - 10 = 246.
            return PacketSize - _length;
        }

        /// <summary>
        /// Returns true if the BufferData is empty.
        /// </summary>
        /// <returns>True if empty.</returns>
        public bool IsEmpty()
        {
            // A chunk is empty when nothing has been written past the index prefix.
            return _length == PacketSize - Max;
        }

        /// <summary>
        /// Returns true if the BufferedData is full.
        /// </summary>
        /// <returns>True when full.</returns>
        public bool IsFull()
        {
            return Remaining() == 0;
        }

        /// <summary>
        /// Write a 32 bit unsigned value at an absolute offset within the buffer.
        /// </summary>
        /// <param name="val">The value to write.</param>
        /// <param name="offset">Positive value gives absolute offset within the buffer. Negative
        /// value gives offset from the beginning of the data (the length bits).</param>
        public void WriteUnsigned(uint val, int offset)
        {
            // The value is stored big-endian. A positive offset is shifted by IndexSize, so offset
            // 0 addresses payload byte 0, which is raw byte 4.
            Data[offset + IndexSize] = (byte)((val >> 24) & 0xff);
            Data[offset + IndexSize + 1] = (byte)((val >> 16) & 0xff);
            Data[offset + IndexSize + 2] = (byte)((val >> 8) & 0xff);
            Data[offset + IndexSize + 3] = (byte)((val >> 0) & 0xff);
        }

        /// <summary>
        /// Read a 32 bit unsigned value at an absolute offset within the buffer. The index to the
        /// buffer itself is adjusted to be past the data.
        /// </summary>
        /// <param name="offset">Positive value gives absolute offset within the buffer. Negative
        /// value gives offset from the beginning of the data (the length bits).</param>
        /// <returns>The value read from buffer.</returns>
        public uint ReadUnsigned(int offset)
        {
            // This is the big-endian counterpart of WriteUnsigned with the same IndexSize shift.
            // The read cursor is not moved.
            return ((uint)Data[offset + IndexSize] << 24)
                    + ((uint)Data[offset + IndexSize + 1] << 16)
                    + ((uint)Data[offset + IndexSize + 2] << 8)
                    + (uint)Data[offset + IndexSize + 3];
        }
    }
}
