namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A ProtocolBuffer is a collection of BufferedData instances.
    /// There is a notion of a maximum size and parts of the protocol relies on the
    /// buffer containing a complete message.
    /// </summary>
    public class ProtocolBuffer : IEnumerable<BufferedData>
    {
        /// <summary>
        /// _readBufferIndex selects the chunk for both reading and the WritePosition getter.
        /// </summary>
        private int _readBufferIndex = 0;
        private int _markedBufferIndex = 0;
        /// <summary>
        /// This holds the read offset inside the marked chunk, and Release restores it.
        /// </summary>
        private int _markedBufferOffset = 0;
        
        private List<BufferedData> Buffers { get; } = new List<BufferedData>();

        /// <summary>
        /// Creates a new ProtocolBuffer with max size 0. This means no
        /// limitation on the size.
        /// </summary>
        public ProtocolBuffer()
            : this(0)
        {
        }

        /// <summary>
        /// Creates a new ProtocolBuffer with a specific maximum.
        /// </summary>
        /// <param name="max">The maximum size.</param>
        public ProtocolBuffer(int max)
        {
            Max = max;
        }

        /// <summary>
        /// Creates a new ProtocolBuffer as a copy of another.
        /// </summary>
        /// <param name="other">The other instance</param>
        public ProtocolBuffer(ProtocolBuffer other)
        {
            // The cursors are copied, but Max is not, so the copy has no size limit.
            _readBufferIndex = other._readBufferIndex;
            _markedBufferIndex = other._markedBufferIndex;
            _markedBufferOffset = other._markedBufferOffset;

            foreach (BufferedData bd in other.Buffers)
            {
                // Each chunk is deep-copied so that the copy and the source never share byte
                // arrays.
                Buffers.Add(new BufferedData(bd));
            }
        }

        /// <summary>
        /// Get/set the read position of the buffer.
        /// The value is between? 0 and Lenth.
        /// </summary>
        public int ReadPosition
        {
            get
            {
                if (Buffers.Count == 0)
                {
                    return 0;
                }

                // The logical position is chunk index * 252 plus the offset in that chunk, for
                // example chunk 1 offset 10 gives 262.
                return _readBufferIndex * BufferedData.Max + Buffers[_readBufferIndex].ReadPosition;
            }

            set
            {
                // Values past Length are silently ignored, and so is any value when there are no
                // chunks.
                if (Buffers.Count != 0 && Length >= value)
                {
                    _readBufferIndex = System.Math.Min(value / BufferedData.Max, Buffers.Count - 1);
                    // With value == Length at an exact multiple of 252, the position is kept at the
                    // end of the last chunk.
                    Buffers[_readBufferIndex].ReadPosition = value - (_readBufferIndex * BufferedData.Max);
                    for (int i = _readBufferIndex + 1; i < Buffers.Count; i++)
                    {
                        // Later chunks are reset so that sequential reads start them at their
                        // beginning.
                        Buffers[i].ReadPosition = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Get/set the write position of the buffer.
        /// The value is between? 0 and Lenth.
        /// </summary>
        public int WritePosition
        {
            get
            {
                if (Buffers.Count == 0)
                {
                    return 0;
                }

                // This uses the read chunk index, so it is only the true write end when reading
                // sits in the last chunk.
                return _readBufferIndex * BufferedData.Max + Buffers[_readBufferIndex].WritePosition;
            }

            set
            {
                if (Buffers.Count != 0 && Length >= value)
                {
                    // This moves the read chunk index as well, which Trunc relies on to find the
                    // chunks to drop.
                    _readBufferIndex = value / BufferedData.Max;
                    Buffers[_readBufferIndex].WritePosition = value % BufferedData.Max;
                }
            }
        }

        /// <summary>
        /// Gets/sets the information offset.
        /// </summary>
        public int RoutingInfoOffset
        {
            get
            {
                // The value lives in the routing header word at byte 8 of the first chunk. This
                // throws when no chunk exists.
                return (int)First().ReadUnsigned(RoutableBuffer.RoutingInfoOffset);
            }

            set
            {
                First().WriteUnsigned((uint)value, RoutableBuffer.RoutingInfoOffset);
            }
        }

        /// <summary>
        /// Gets maximum size of the buffer.
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// Gets length of data in this instance.
        /// </summary>
        public int Length
        {
            get
            {
                if (Buffers.Count > 1)
                {
                    // All chunks except the last are assumed full at 252 bytes, for example 3
                    // chunks with 10 bytes in the last give 514.
                    return ((Buffers.Count - 1) * BufferedData.Max) + Current.Length;
                }

                if (Current != null)
                {
                    return Current.Length;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the remaining space in the buffer.
        /// </summary>
        public int Remaining
        {
            get
            {
                // A Max of 0 means unlimited, but Remaining then reports 0, not a large value.
                if (Max == 0)
                {
                    return 0;
                }

                return Max - Length;
            }
        }

        // ------- Writing

        private BufferedData Current
        {
            get
            {
                if (Buffers.Count == 0)
                {
                    return null;
                }

                // Writing always appends to the last chunk.
                return Buffers.Last();
            }
        }

        /// <summary>
        /// Writes a block of data.
        /// </summary>
        /// <param name="data">The data to write.</param>
        /// <param name="offset">The offset into the data to start writing.</param>
        /// <param name="length">The amount of data to write.</param>
        /// <returns>True on success.</returns>
        public bool Put(byte[] data, ref int offset, ref int length)
        {
            if (Current == null)
            {
                Alloc();
            }

            // The loop keeps allocating while under Max and the current chunk overflows. Once Max
            // is reached, the leftover remains in length.
            while ((Max == 0 || this.Length < Max) && !Current.Put(data, ref offset, ref length))
            {
                Alloc();
            }

            // The return is false when Max stopped the write before every byte was stored.
            return length == 0;
        }

        /// <summary>
        /// Writes a block of data.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <returns>True on success.</returns>
        public bool Put(byte[] data)
        {
            int offset = 0;
            int length = data.Length;
            return this.Put(data, ref offset, ref length);
        }

        /// <summary>
        /// Put a data byte and update the position.
        /// </summary>
        /// <param name="data">The data to be written.</param>
        /// <returns>True on success.</returns>
        public bool Put(int data)
        {
            // The size limit is checked before writing a single byte, whereas block Put can go
            // past Max within a chunk.
            if (Max != 0 && Length >= Max)
            {
                return false;
            }

            if (Current == null)
            {
                Alloc();
            }

            if (!Current.Put((byte)data))
            {
                // A full chunk causes one new chunk to be allocated, after which the put is
                // retried once.
                Alloc();
                return Current.Put((byte)data);
            }

            return true;
        }

        // ------- Reading

        /// <summary>
        /// Reads a block of data.
        /// </summary>
        /// <param name="data">The data to read.</param>
        /// <param name="offset">The offset into the data to start reading.</param>
        /// <param name="length">The amount of data to read.</param>
        /// <returns>True on success.</returns>
        public bool Get(byte[] data, ref int offset, ref int length)
        {
            while (length != 0)
            {
                // A partial read means the current chunk is drained, so reading moves to the next
                // one. At the last chunk the loop stops with bytes still missing.
                if (!Buffers[_readBufferIndex].Get(ref data, ref offset, ref length))
                {
                    if (_readBufferIndex == Buffers.Count - 1)
                    {
                        break;
                    }

                    // The next chunk is read from its start, whatever cursor it had before.
                    Buffers[++_readBufferIndex].ReadPosition = 0;
                }
            }

            return length == 0;
        }

        /// <summary>
        /// Gets a message buffer.
        /// </summary>
        /// <param name="data">The data to read.</param>
        /// <returns>True on success.</returns>
        public bool Get(out byte[] data)
        {
            int offset = 0;
            // The whole logical content is read from position 0, header included.
            int length = Length;
            data = new byte[length];

            // Rewind restores the marked chunk, not necessarily chunk 0, so the mark must sit at
            // the start.
            this.Rewind();

            return this.Get(data, ref offset, ref length);
        }

        /// <summary>
        /// Gets the specified amount of data and point to  the next byte
        /// </summary>
        /// <returns>The data read.</returns>
        public int Get()
        {
            // The first clause is always true for a valid index, so the Current test after it has
            // no effect.
            if (Buffers.Count != 0 && (_readBufferIndex < Buffers.Count || Current.ReadPosition < Current.Length))
            {
                int dummy = Buffers[_readBufferIndex].Get();
                // One -1 from a drained chunk moves reading to the next chunk. An empty next chunk
                // still yields -1.
                if (dummy == BufferedData.EndOfStream && _readBufferIndex != Buffers.Count - 1)
                {
                    Buffers[++_readBufferIndex].ReadPosition = 0;
                    dummy = Buffers[_readBufferIndex].Get();
                }

                return dummy;
            }

            return BufferedData.EndOfStream;
        }

        // ------- Misc

        /// <summary>
        /// Makes a mark for use with release.
        /// </summary>
        public void Mark()
        {
            // The mark records a chunk and an offset, so Release can undo a lookahead across chunk
            // boundaries.
            _markedBufferIndex = _readBufferIndex;
            _markedBufferOffset = Buffers[_readBufferIndex].ReadPosition;
        }

        /// <summary>
        /// Sets the read index to the mark.
        /// </summary>
        public void Release()
        {
            _readBufferIndex = _markedBufferIndex;
            Buffers[_readBufferIndex].ReadPosition = _markedBufferOffset;
        }

        /// <summary>
        /// Sets the read index to the mark, and cancels the offset.
        /// </summary>
        public void Rewind()
        {
            // This resets the marked offset to the start of the marked chunk.
            _markedBufferOffset = 0;
            Release();
        }

        /// <summary>
        /// Gets the first BufferedData.
        /// </summary>
        /// <returns>The first instance.</returns>
        public BufferedData First()
        {
            // This throws InvalidOperationException when no chunk exists.
            return Buffers.First();
        }

        /// <summary>
        /// Sets the maximum size of this buffer to the current length.
        /// </summary>
        public void SetMax()
        {
            Max = Length;
        }

        /// <summary>
        /// Truncates this buffer at the given point.
        /// </summary>
        /// <param name="pos">The position to truncate.</param>
        public void Trunc(int pos)
        {
            if (pos < this.Length)
            {
                this.WritePosition = pos;
                // The count of trailing chunks comes from _readBufferIndex, which the
                // WritePosition setter just moved to the chunk holding pos.
                for (int i = Buffers.Count - _readBufferIndex - 1, j = 0; j < i; j++)
                {
                    Buffers.RemoveAt(Buffers.Count - 1);
                }

                // The write end is set again, because the chunk at pos is now the last one.
                this.Current.WritePosition = pos % BufferedData.Max;
            }
        }

        /// <summary>
        /// Adds a new buffer to this instance.
        /// </summary>
        /// <param name="data">The instance to be added.</param>
        public void Add(BufferedData data)
        {
            Buffers.Add(data);
        }

        /// <summary>
        /// Gets the enumerator for this buffer.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<BufferedData> GetEnumerator()
        {
            return Buffers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the number of BufferData instances in the buffer.
        /// </summary>
        /// <returns>List size.</returns>
        public int BufferCount()
        {
            return Buffers.Count;
        }

        /// <summary>
        /// Gets the buffer at the given position.
        /// </summary>
        /// <param name="i">The index.</param>
        /// <returns>The ByteBuffer instance.</returns>
        public BufferedData Get(int i)
        {
            return Buffers[i];
        }

        /// <summary>
        /// Adds a new BufferedData instance to the buffer.
        /// </summary>
        /// <returns>True on success.</returns>
        protected bool Alloc()
        {
            // Chunk indices are 1-based, for example the third chunk gets index 3.
            BufferedData data = new BufferedData((uint)(Buffers.Count + 1));
            // new never yields null, so this check always passes.
            if (data != null)
            {
                Buffers.Add(data);
            }

            return data != null;
        }
    }
}
