/*
 * Decodes tagged values from a ProtocolBuffer into scalars and arrays of bytes, integers,
 * floating-point numbers, strings and DateTimes. Each GetValue overload first asks the inherited
 * GetTag about field id. The array forms also get the element count from GetTag. Each overload
 * then decodes the payload with GetUnsigned, GetSigned or GetString, which pull single bytes
 * through the inherited Get. The success flag is passed by reference through every call, so one
 * flag collects the outcome of a whole sequence of reads, and each method also returns it. When
 * GetTag returns false while optional is set and success is still true, the default is stored and
 * nothing is read.
 */
using System;
using System.Text;

namespace Fenrevel.RennoVex.Protocols.Runtime
{
    /// <summary>
    /// Declares no fields of its own; the buffer passed to the constructor goes to TagReader and is
    /// reached afterwards through Buffer.
    /// </summary>
    public sealed class ValueReader: TagReader
    {
        public ValueReader(ProtocolBuffer buffer):base(buffer) {}

//
// byte.
//
        public bool GetValue(ref bool success, int id, ref byte val,
                             bool optional=false, byte defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // A byte is read raw with a single Get, not in the variable-length integer form,
                // matching ValueWriter's byte overload.
                val = (byte)Get(ref success);
            }
            else if (optional&success)
            {
                // Reached only when no value was read, the field is optional and no earlier step
                // failed; for a non-optional field val is left untouched and success stays as
                // GetTag set it.
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref byte[] val, ref int arrayLength, int max,
                             bool optional=false, byte defaultValue=0)
        {
            // GetTag is given max and fills arrayLength with the element count, which decides both
            // how much is read and how large a new array is.
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    // A caller-supplied array is reused as is, so it must already hold at least
                    // arrayLength elements; only null gets a new array of exactly that size.
                    if (val==null)
                    {
                        val = new byte[arrayLength];
                    }
                    int offset=0;
                    int length=arrayLength;
                    // Offset and length are locals because Buffer.Get takes them by reference,
                    // which keeps arrayLength itself from being changed by the bulk copy.
                    success = Buffer.Get(val, ref offset, ref length);
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                // Here no value was read but the count is nonzero, so every slot gets the default;
                // a zero count leaves val as it was, even if null.
                if (val==null)
                {
                    val = new byte[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// unsigned short.
//
        public bool GetValue(ref bool success, int id, ref ushort val,
                             bool optional=false, ushort defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // The unsigned form is read and truncated by the cast. The writer sends ushorts
                // with PutSigned, which for these non-negative values differs only by a possible
                // leading zero byte: 200 arrives as 0x82 0x00 0xC8 and GetUnsigned still yields
                // 200.
                val = (ushort)GetUnsigned(ref success);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref ushort[] val, ref int arrayLength, int max,
                             bool optional=false, ushort defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new ushort[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        // Each element is a separate variable-length integer, so elements take
                        // from 1 to 9 bytes each and are read strictly in order.
                        val[i] = (ushort)GetUnsigned(ref success);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new ushort[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// signed int.
//
        public bool GetValue(ref bool success, int id, ref int val,
                             bool optional=false, int defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // GetSigned restores the sign of negative values; the cast to int keeps only the
                // low 32 bits of the decoded long.
                val = (int)GetSigned(ref success);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref int[] val, ref int arrayLength, int max,
                             bool optional=false, int defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new int[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        val[i] = (int)GetSigned(ref success);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new int[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// unsigned int.
//
        public bool GetValue(ref bool success, int id, ref uint val,
                             bool optional=false, uint defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // Matches the writer's PutUnsigned for uint; bits above 32 are dropped by the
                // cast.
                val = (uint)GetUnsigned(ref success);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref uint[] val, ref int arrayLength, int max,
                             bool optional=false, uint defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new uint[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        val[i] = (uint)GetUnsigned(ref success);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new uint[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

// 
// signed long.
//
        public bool GetValue(ref bool success, int id, ref long val,
                             bool optional=false, long defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // No cast is needed, since GetSigned already returns a long.
                val = GetSigned(ref success);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref long[] val, ref int arrayLength, int max,
                             bool optional=false, long defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new long[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        val[i] = GetSigned(ref success);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new long[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// unsigned long.
//
        public bool GetValue(ref bool success, int id, ref ulong val,
                             bool optional=false, ulong defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // The full 64-bit unsigned result is stored directly.
                val = GetUnsigned(ref success);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref ulong[] val, ref int arrayLength, int max,
                             bool optional=false, ulong defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new ulong[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        val[i] = GetUnsigned(ref success);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new ulong[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// float.
//
        public bool GetValue(ref bool success, int id, ref float val,
                             bool optional=false, float defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // The float travels as its 32-bit IEEE pattern in unsigned form; GetBytes followed
                // by ToSingle reinterprets those bits without numeric conversion, so 0x3F800000
                // becomes 1.0f.
                var b = BitConverter.GetBytes((uint)GetUnsigned(ref success));
                val = BitConverter.ToSingle(b, 0);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref float[] val, ref int arrayLength, int max,
                             bool optional=false, float defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new float[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        var b = BitConverter.GetBytes((uint)GetUnsigned(ref success));
                        val[i] = BitConverter.ToSingle(b, 0);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new float[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// double.
//
        public bool GetValue(ref bool success, int id, ref double val,
                             bool optional=false, double defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // Same bit reinterpretation as for float, over all 64 bits of the unsigned value.
                var b = BitConverter.GetBytes(GetUnsigned(ref success));
                val = BitConverter.ToDouble(b, 0);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref double[] val, ref int arrayLength, int max,
                             bool optional=false, double defaultValue=0)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new double[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        var b = BitConverter.GetBytes(GetUnsigned(ref success));
                        val[i] = BitConverter.ToDouble(b, 0);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new double[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// String.
//
        public bool GetValue(ref bool success, int id, ref string val,
                             bool optional=false, string defaultValue="")
        {
            if (GetTag(ref success, id, ref val, optional))
            {
                // GetString reads a length prefix and that many UTF-8 bytes, then assigns val.
                GetString(ref success, ref val);
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref string[] val, ref int arrayLength, int max,
                             bool optional=false, string defaultValue="")
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new string[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        // Each element carries its own length prefix, so elements are decoded one
                        // after another.
                        GetString(ref success, ref val[i]);
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new string[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

//
// DateTime.
//
        public bool GetValue(ref bool success, int id, ref DateTime val,
                             bool optional, DateTime defaultValue)
        {
            // optional and defaultValue have no defaults in this overload because a DateTime
            // cannot be a compile-time constant parameter default.
            if (GetTag(ref success, id, ref val, optional))
            {
                try
                {
                    // Two unsigned integers follow in this order: whole seconds since the Unix
                    // epoch, then a millisecond part; 1 and 500 give the epoch plus 1.5 seconds.
                    var t1=GetUnsigned(ref success);
                    var t2=GetUnsigned(ref success);
                    // No DateTimeKind is passed, so the result has Kind Unspecified.
                    val=new DateTime(1970, 1, 1, 0, 0, 0);
                    val=val.AddSeconds((double)t1);
                    val=val.AddMilliseconds((double)t2);
                }
                catch
                {
                    // AddSeconds or AddMilliseconds throw when the sum goes past
                    // DateTime.MaxValue; such a value becomes the epoch and success is not changed
                    // here.
                    val=new DateTime(1970, 1, 1, 0, 0, 0);
                }
            }
            else if (optional&success)
            {
                val = defaultValue;
            }
            return success;
        }

        public bool GetValue(ref bool success, int id,
                             ref DateTime[] val, ref int arrayLength, int max,
                             bool optional, DateTime defaultValue)
        {
            if (GetTag(ref success, id, ref val, ref arrayLength, max, optional))
            {
                if (arrayLength!=0)
                {
                    if (val==null)
                    {
                        val = new DateTime[arrayLength];
                    }
                    for (int i=0; i<arrayLength; ++i)
                    {
                        try
                        {
                            // Same decoding as the scalar DateTime, element by element; an
                            // out-of-range element becomes the epoch while the later elements are
                            // still read.
                            var t1=GetUnsigned(ref success);
                            var t2=GetUnsigned(ref success);
                            val[i]=new DateTime(1970, 1, 1, 0, 0, 0);
                            val[i]=val[i].AddSeconds((double)t1);
                            val[i]=val[i].AddMilliseconds((double)t2);
                        }
                        catch
                        {
                            val[i]=new DateTime(1970, 1, 1, 0, 0, 0);
                        }
                    }
                }
            }
            else if (optional&success&&(arrayLength!=0))
            {
                if (val==null)
                {
                    val = new DateTime[arrayLength];
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    val[i] = defaultValue;
                }
            }
            return success;
        }

        /// <summary>
        /// A first byte below 0x80 is the value itself. Otherwise its low seven bits give how many
        /// big-endian bytes follow, from 1 to 8. For example, 0x82 0x01 0x2C reads two bytes and
        /// yields 0x012C = 300.
        /// </summary>
        public ulong GetUnsigned(ref bool success)
        {
            ulong val=0;
            int b0=Get(ref success);
            if ((b0&0x80)!=0)
            {
                b0&=0x7f;
                // A count of 0 or above 8 cannot describe a 64-bit value, so the method fails at
                // once with success false and result 0, without reading further bytes.
                if ((b0==0)||(b0>8))
                {
                    success=false;
                    return 0;
                }
                for (int i=0; i<b0; ++i)
                {
                    // Shifting before each OR builds the value most significant byte first; with
                    // at most 8 bytes nothing is shifted out.
                    val<<=8;
                    val|=(uint)Get(ref success);
                }
            }
            else
            {
                val=(uint)b0;
            }
            return val;
        }

        /// <summary>
        /// Uses the same framing as GetUnsigned, but the bytes are a two's-complement value cut to
        /// as few bytes as the writer needed. After reading, the sign of the top byte read is
        /// extended upward. For example, 0x81 0xFF reads 0xFF and widens it to -1.
        /// </summary>
        public long GetSigned(ref bool success)
        {
            unchecked 
            {
                ulong val=0;
                bool sp=false;
                int b0=Get(ref success);
                if ((b0&0x80)!=0)
                {
                    b0&=0x7f;
                    if ((b0==0)||(b0>8))
                    {
                        success=false;
                        return 0;
                    }
                    for (int i=0; i<b0; ++i)
                    {
                        val<<=8;
                        val|=(uint)Get(ref success);
                        // sp becomes true if the value is still zero after a byte, which happens
                        // only when the leading bytes are zero; PutSigned writes such a leading
                        // zero byte for a positive value whose top byte has its high bit set.
                        sp|=val==0ul;
                    }
                    // check tests bit 63, then 55, 47 and so on down to bit 7, while start covers
                    // that bit and every bit above it; the test matches only if the highest set
                    // bit is the top bit of a byte.
                    var check=(ulong)0x8000_0000_0000_0000;
                    var start=(ulong)0x8000_0000_0000_0000;
                    for (int i=0; i<8; ++i, start=((start>>8)|(0xff00_0000_0000_0000)), check>>=8)
                    {
                        // For example, 0x82 0xFE 0xD4 reads 0xFED4; at check 0x8000 that bit is
                        // set with nothing above, so OR-ing start fills bits 15 to 63 and gives
                        // -300.
                        if ((val&start)==check)
                        {
                            // After a leading zero byte the same match marks a positive value,
                            // such as 0x82 0x00 0xC8 = 200, so no bits are filled.
                            if (sp)
                            {
                                break;
                            }
                            val|=start;
                            break;
                        }
                    }
                }
                else
                {
                    val=(ulong)b0;
                }
                // The cast reinterprets the 64-bit pattern, so a filled high bit comes out as a
                // negative long.
                return (long)val;
            }
        }

        /// <summary>
        /// A first length byte below 0x80 is the length. Otherwise its low seven bits are the high
        /// part of a 15-bit length, and the next byte completes it: 0x81 0x2C gives 300. A zero
        /// length yields the empty string.
        /// </summary>
        public bool GetString(ref bool success, ref string val)
        {
            int len=Get(ref success);
            if ((len&0x80)!=0)
            {
                len&=0x7f;
                len<<=8;
                len|=Get(ref success);
            }
            byte[] bytes=new byte[len];
            for (int i=0; i<len; ++i)
            {
                bytes[i]=(byte)Get(ref success);
            }
            // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing, so
            // malformed text still produces a string.
            val=System.Text.Encoding.UTF8.GetString(bytes);
            return success;
        }
    }
}
