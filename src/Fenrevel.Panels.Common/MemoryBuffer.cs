/*
 * Growable byte buffer that keeps Length valid bytes at the front of Data, sized in whole
 * 8192-byte blocks. Add appends data or only advances Length, and Remove drops bytes from the
 * front and shifts the rest down; Add and Remove both take _lock.
 */
using System;

namespace Fenrevel.Panels.Common
{
    public sealed class MemoryBuffer
    {
        private readonly object _lock = new object();
        public byte[] Data { get; private set; } = new byte[BlockSize];
        public static readonly int BlockSize = 8192;
        public int Capacity => Data.Length;
        public int Available => Capacity - Length;
        public int Length { get; private set; }

        /// <summary>
        /// Add from array
        /// </summary>
        /// <param name="buffer">Data to add</param>
        /// <param name="length">Length of data to add</param>
        public void Add(byte[] buffer, int length)
        {
            lock (_lock)
            {
                // Grows by whole blocks until the added data fits.
                if (Length + length >= Capacity)
                {
                    // Growth also happens when the data would exactly fill the buffer. Example:
                    // Length 8000 plus 500 gives 8500, and 8500/8192*8192 + 8192 = 16384.
                    var newBuff = new byte[(Length + length) / BlockSize * BlockSize + BlockSize];
                    Array.Copy(Data, newBuff, Length);
                    Data = newBuff;
                }

                Array.Copy(buffer, 0, Data, Length, length);
                Length += length;
            }
        }

        /// <summary>
        /// Position marker moved forward by length without setting buffer data.
        /// </summary>
        /// <param name="length">Length of manually set data</param>
        public void Add(int length)
        {
            lock (_lock)
            {
                // Length only advances when the new Length stays below Capacity; otherwise the
                // call does nothing.
                if (Length + length < Capacity)
                {
                    Length += length;
                }
            }
        }

        public void Clear()
        {
            // Example: with Length 10, Remove(9) leaves 1 byte, and Remove(1) then takes the else
            // branch and sets Length to 0.
            if (Length > 1)
            {
                Remove(Length - 1);
                Remove(1);
            }
            else
            {
                Remove(Length);
            }
        }

        public void Remove(int length)
        {
            lock (_lock)
            {
                if (length < Length)
                {
                    Array.Copy(Data, length, Data, 0, Length - length);
                    Length -= length;
                    // Shrinks by one block per call once more than two blocks are spare. Example:
                    // Capacity 32768 and Length 5000 leave 27768 spare, so Capacity becomes 24576.
                    if (Capacity - Length > 2 * BlockSize)
                    {
                        var newBuff = new byte[Capacity - BlockSize];
                        Array.Copy(Data, newBuff, Length);
                        Data = newBuff;
                    }
                }
                else
                {
                    // Removing Length or more bytes empties the buffer without moving or shrinking
                    // Data.
                    Length = 0;
                }
            }
        }
    }
}
