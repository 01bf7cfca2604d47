namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System;

    /// <summary>
    /// Tagged message reader class.
    /// </summary>
    public class TagReader
    {
        private readonly ProtocolBuffer _buffer;
        /// <summary>
        /// This sink receives the length for scalar reads, whose length the caller does not need.
        /// </summary>
        private int _dummyLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagReader"/> class.
        /// </summary>
        /// <param name="buffer">The buffer to read from.</param>
        public TagReader(ProtocolBuffer buffer)
        {
            _buffer = buffer;
        }

        /// <summary>
        /// Gets the Protocol buffer that this instance is reading from.
        /// </summary>
        public ProtocolBuffer Buffer
        {
            get
            {
                return _buffer;
            }
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref byte val, bool optional = false)
        {
            // Scalar getters only check the tag. The value itself is read afterwards by the
            // caller.
            return this.GetRootTag(ref success, id, CGTag.Byte, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref byte[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Byte, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref ushort val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Enum, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref ushort[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Enum, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref int val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Int, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref int[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Int, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref uint val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Unsigned, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref uint[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Unsigned, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref long val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Llong, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref long[] val, ref int length, int max, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Llong, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref ulong val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Ullong, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref ulong[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Ullong, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref float val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Float, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref float[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Float, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref double val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Double, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref double[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Double, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref string val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Uri, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref string[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Uri, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, ref DateTime val, bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Time, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="val">The value to read.</param>
        /// <param name="length">The number of bytes to transfer.</param>
        /// <param name="max">The maximum bytes that can be transfered.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            ref DateTime[] val,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Time, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="isStruct">Dummy field used to indicate if it is a struct.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(ref bool success, int id, bool isStruct, bool optional = false)
        {
            // This checks only the struct tag. The caller reads the members that follow.
            return this.GetRootTag(ref success, id, CGTag.Struct, ref this._dummyLength, false, 1, optional);
        }

        /// <summary>
        /// Gets a tag.
        /// </summary>
        /// <param name="success">True for success.</param>
        /// <param name="id">The tag representing the field.</param>
        /// <param name="isStruct">Dummy field used to indicate if it is a struct.</param>
        /// <param name="length">The length of the array.</param>
        /// <param name="max">The number of structs in an array.</param>
        /// <param name="optional">True if the tag is optional.</param>
        /// <returns>True if the tag is present.</returns>
        public bool GetTag(
            ref bool success,
            int id,
            bool isStruct,
            ref int length,
            int max,
            bool optional = false)
        {
            return this.GetRootTag(ref success, id, CGTag.Struct, ref length, true, max, optional);
        }

        /// <summary>
        /// Gets the next character in the buffer.
        /// </summary>
        /// <param name="success">True on success.</param>
        /// <returns>The character value.</returns>
        public int Get(ref bool success)
        {
            // After any failure it becomes a no-op returning 0, so chained reads stop consuming.
            if (success)
            {
                int val = _buffer.Get();
                if (val == BufferedData.EndOfStream)
                {
                    success = false;
                    return 0;
                }

                return val;
            }

            return 0;
        }

        public bool GetRootTag(
            ref bool success,
            int id,
            CGTag tag,
            ref int length,
            bool isArray,
            int max,
            bool optional = false)
        {
            // An optional field at end of data is reported absent without failing.
            if (optional)
            {
                if (_buffer.Length <= _buffer.ReadPosition)
                {
                    return false;
                }

                // The read position is marked so that a tag for another field can be put back.
                _buffer.Mark();
            }

            if (success)
            {
                int indx = Get(ref success);
                int len = -1;
                int type;
                // The high nibble holds field ids 0..14. The value 0xf means an extended id
                // follows.
                int val = (indx >> 4) & 0xf;
                if (val == 0xf)
                {
                    val = Get(ref success);
                    // With the top bit set, the id spans two bytes, 15 bits in all, for example
                    // 0x81 0x02 gives 0x102.
                    if ((val & 0x80) != 0)
                    {
                        val &= ~0x80;
                        val <<= 8;
                        val |= Get(ref success);
                    }
                }

                // Low nibble 0xe marks an array. Element type and length follow.
                if ((indx & 0xf) == 0xe)
                {
                    type = Get(ref success);
                    len = Get(ref success);
                    // With the top bit set, the length spans four bytes of 31 bits, otherwise it
                    // is one byte of 0..127.
                    if ((len & 0x80) != 0)
                    {
                        len &= ~0x80;
                        len <<= 8;
                        len |= Get(ref success);
                        len <<= 8;
                        len |= Get(ref success);
                        len <<= 8;
                        len |= Get(ref success);
                    }
                }
                else
                {
                    type = indx & 0xf;
                }

                // A different id means the optional field is absent. Arrays then report max as
                // their length.
                if (optional && val != id)
                {
                    _buffer.Release();
                    if (isArray)
                    {
                        length = max;
                    }

                    return false;
                }

                // The read fails on a wrong id or type, a length over a nonzero max, a negative
                // max, or an array without a length.
                if (val != id || (int)tag != type || (len >= 0 && ((max < 0) || ((max != 0) && len > max))) || (len < 0 && isArray))
                {
                    success = false;
                    return false;
                }

                if (isArray)
                {
                    // Only arrays report the decoded length. Scalar reads write it to the sink.
                    length = len;
                }

                return true;
            }

            return false;
        }
    }
}
