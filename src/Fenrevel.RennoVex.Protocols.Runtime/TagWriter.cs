namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System;

    /// <summary>
    /// Tagged message writer class.
    /// </summary>
    public class TagWriter
    {
        private readonly ProtocolBuffer _buffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagWriter"/> class.
        /// </summary>
        /// <param name="buffer">The buffer to write to.</param>
        public TagWriter(ProtocolBuffer buffer)
        {
            _buffer = buffer;
        }

        /// <summary>
        /// Gets the protocol buffer being written to.
        /// </summary>
        public ProtocolBuffer Buffer
        {
            get
            {
                return _buffer;
            }
        }
        
        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, byte val, int arrayLength = -1)
        {
            // Only the tag is written here, and the caller serializes val afterwards.
            return this.PutRootTag(ref success, id, CGTag.Byte, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, ushort val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Enum, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, int val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Int, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, uint val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Unsigned, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, long val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Llong, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, ulong val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Ullong, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, float val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Float, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, double val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Double, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, string val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Uri, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="val">The value to write.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, DateTime val, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Time, arrayLength);
        }

        /// <summary>
        /// Puts a tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="id">The tag of the field.</param>
        /// <param name="dummy">A value required by the type system. ignored.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutTag(ref bool success, int id, bool dummy, int arrayLength = -1)
        {
            return this.PutRootTag(ref success, id, CGTag.Struct, arrayLength);
        }

        /// <summary>
        /// Puts a root tagged field.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <param name="index">The tag of the field.</param>
        /// <param name="type">The type of the field.</param>
        /// <param name="arrayLength">The number of elements in the array.</param>
        /// <returns>True on success.</returns>
        public bool PutRootTag(ref bool success, int index, CGTag type, int arrayLength = -1)
        {
            // Ids must fit in 15 bits, and -1 means scalar. A failed earlier step makes every
            // later call fail.
            if (success && arrayLength >= -1 && index < (1 << 15))
            {
                bool t = true;
                var realType = type;
                if (arrayLength >= 0)
                {
                    // Any nonnegative length turns the field into an array entry. The real element
                    // type follows separately.
                    realType = CGTag.Array;
                }

                // Ids 0..14 fit in the high nibble. Higher ids use 0xf plus one or two bytes.
                if (index > 14)
                {
                    t &= _buffer.Put(0xf0 | (((int)realType) & 0xf));
                    // Ids above 127 use two bytes with the top bit set, for example 300 gives 0x81
                    // 0x2C.
                    if (index > 127)
                    {
                        t &= _buffer.Put((index >> 8) | 0x80);
                        t &= _buffer.Put(index & 0xff);
                    }
                    else
                    {
                        t &= _buffer.Put(index & 0x7f);
                    }
                }
                else
                {
                    t &= _buffer.Put((index << 4) | (((int)realType) & 0xf));
                }

                if (((int)realType) == (int)CGTag.Array)
                {
                    t &= _buffer.Put((int)type & 0xf);
                    // Lengths above 127 use four bytes with the top bit set. This mirrors the
                    // decoding in TagReader.
                    if (arrayLength > 127)
                    {
                        t &= _buffer.Put((arrayLength >> 24) | 0x80);
                        t &= _buffer.Put((arrayLength >> 16) & 0xff);
                        t &= _buffer.Put((arrayLength >> 8) & 0xff);
                        t &= _buffer.Put(arrayLength & 0xff);
                    }
                    else
                    {
                        t &= _buffer.Put(arrayLength & 0x7f);
                    }
                }

                // Any failed byte put, such as one stopped by Max, fails the whole tag.
                success = t;
                return t;
            }

            success = false;
            return false;
        }
    }
}
