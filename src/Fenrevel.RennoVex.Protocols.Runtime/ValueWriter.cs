/*
 * Encodes scalars and arrays of the same value kinds that ValueReader decodes and writes them to a
 * ProtocolBuffer through the inherited Buffer. Each PutValue overload calls the inherited PutTag
 * with the field id, a sample value of the element type and an array length (-1 for a scalar). The
 * payload is written only if PutTag returns true. Integers go out through PutSigned or
 * PutUnsigned: one byte for 0 to 127, or else a header byte 0x80 plus the byte count followed by
 * big-endian bytes. Floats and doubles go out as raw bit patterns, strings through PutString, and
 * DateTimes as epoch seconds plus milliseconds. Success is passed by reference and returned, as on
 * the reading side.
 */
using System;
using System.Text;

namespace Fenrevel.RennoVex.Protocols.Runtime
{
    public sealed class ValueWriter: TagWriter
    {
        public ValueWriter(ProtocolBuffer buffer):base(buffer) {}

//
// byte.
//
        public bool PutValue(ref bool success, int id, byte val)
        {
            // A byte is written raw as a single buffer byte; ValueReader's byte overload takes it
            // back with one Get.
            if (PutTag(ref success, id, val, -1))
            {
                success= Buffer.Put((int)val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, byte[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            // (byte)0 is only a sample of the element type that selects the PutTag overload.
            if (PutTag(ref success, id, (byte)0, arrayLength))
            {
                if (arrayLength==0)
                {
                    success=true;
                }
                else
                {
                    // A length of -1 is treated as one element, as in the other array overloads.
                    if (arrayLength==-1)
                    {
                        arrayLength=1;
                    }
                    int offset=0;
                    int length=arrayLength;
                    // val must hold at least arrayLength bytes; they are copied in one bulk Put,
                    // with offset and length as locals because Put takes them by reference.
                    success=Buffer.Put(val, ref offset, ref length);
                }
            }
            return success;
        }

//
// unsigned short.
//
        public bool PutValue(ref bool success, int id, ushort val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                // ushort uses the signed encoding, so 200 becomes 0x82 0x00 0xC8 with a leading
                // zero byte; ValueReader decodes ushorts with GetUnsigned, which leaves that zero
                // without effect.
                PutSigned(ref success, (long)val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, ushort[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, (ushort)0, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                // With arrayLength 0 the loop writes no elements.
                for (int i=0; i<arrayLength; ++i)
                {
                    PutSigned(ref success, (ushort)val[i]);
                }
            }
            return success;
        }

//
// signed int.
//
        public bool PutValue(ref bool success, int id, int val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                PutSigned(ref success, (long)val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, int[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, 0, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    // Each int is widened to long so that PutSigned keeps negative values
                    // negative.
                    PutSigned(ref success, (long)val[i]);
                }
            }
            return success;
        }

//
// unsigned integer.
//
        public bool PutValue(ref bool success, int id, uint val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                // uint and ulong use the unsigned form, which never adds a leading zero byte.
                PutUnsigned(ref success, val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, uint[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, 0u, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    PutUnsigned(ref success, val[i]);
                }
            }
            return success;
        }

//
// signed long.
//
        public bool PutValue(ref bool success, int id, long val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                PutSigned(ref success, val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, long[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, 0L, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    PutSigned(ref success, val[i]);
                }
            }
            return success;
        }

//
// unsigned long.
//
        public bool PutValue(ref bool success, int id, ulong val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                PutUnsigned(ref success, val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, ulong[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, 0ul, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    PutUnsigned(ref success, val[i]);
                }
            }
            return success;
        }

//
// float.
//
        public bool PutValue(ref bool success, int id, float val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                // The float's 32 bits are reinterpreted as a uint and written unsigned: 1.0f is
                // 0x3F800000 and goes out as 0x84 0x3F 0x80 0x00 0x00.
                var b = System.BitConverter.GetBytes(val);
                PutUnsigned(ref success, System.BitConverter.ToUInt32(b, 0));
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, float[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, 0f, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    var b = BitConverter.GetBytes(val[i]);
                    PutUnsigned(ref success, BitConverter.ToUInt32(b, 0));
                }
            }
            return success;
        }

//
// double.
//
        public bool PutValue(ref bool success, int id, double val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                // A double goes out as its 64-bit pattern; a negative double has bit 63 set and so
                // always takes the 0x88 header and eight bytes.
                var b = BitConverter.GetBytes(val);
                PutUnsigned(ref success, BitConverter.ToUInt64(b, 0));
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, double[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, 0d, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    var b = BitConverter.GetBytes(val[i]);
                    PutUnsigned(ref success, BitConverter.ToUInt64(b, 0));
                }
            }
            return success;
        }

//
// String.
//
        public bool PutValue(ref bool success, int id, string val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                PutString(ref success, val);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, string[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, String.Empty, arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                for (int i=0; i<arrayLength; ++i)
                {
                    // A null element makes Encoding.UTF8.GetBytes inside PutString throw
                    // ArgumentNullException.
                    var _val=val[i];
                    PutString(ref success, _val);
                }
            }
            return success;
        }

//
// DateTime.
//
        public bool PutValue(ref bool success, int id, DateTime val)
        {
            if (PutTag(ref success, id, val, -1))
            {
                // Seconds are TotalSeconds cast to ulong, which drops the fraction, and
                // Milliseconds is the 0 to 999 component; the epoch plus 1.5 s is written as 0x01,
                // then 0x82 0x01 0xF4 for 500.
                var baseT=new DateTime(1970, 1, 1, 0, 0, 0);
                var diff=val.Subtract(baseT);
                PutUnsigned(ref success, (ulong)diff.TotalSeconds);
                PutUnsigned(ref success, (ulong)diff.Milliseconds);
            }
            return success;
        }

        public bool PutValue(ref bool success, int id, DateTime[] val, int arrayLengthIn)
        {
            int arrayLength=arrayLengthIn;
            if (PutTag(ref success, id, new DateTime(), arrayLength))
            {
                if (arrayLength==-1)
                {
                    arrayLength=1;
                }
                // The epoch is built once and shared by all elements.
                var baseT=new DateTime(1970, 1, 1, 0, 0, 0);
                for (int i=0; i<arrayLength; ++i)
                {
                    var diff=val[i].Subtract(baseT);
                    PutUnsigned(ref success, (ulong)diff.TotalSeconds);
                    PutUnsigned(ref success, (ulong)diff.Milliseconds);
                }
            }
            return success;
        }

        /// <summary>
        /// Writes a two's-complement value in the fewest bytes that keep its sign: 0 to 127 as one
        /// byte, anything else as header 0x81+i followed by i+1 bytes, most significant first.
        /// </summary>
        public bool PutSigned(ref bool success, long val)
        {
            unchecked
            {
                if ((val>=0)&&(val<128))
                {
                    success=Buffer.Put((int)(byte)val);
                }
                else
                {
                    // check first covers every bit from 7 upward, then every bit from 15 upward,
                    // and so on; the loop stops at the first mask under which those bits are all
                    // ones or all zeros, meaning i+1 bytes suffice. For -300 = 0x...FED4 the
                    // second mask matches all ones, so i = 1 and the output is 0x82 0xFE 0xD4.
                    long check=-128;
                    int i=0;
                    // At i = 7 check holds only bit 63, which is always either set or clear, so i
                    // never exceeds 7 and the header stays within the reader's limit of 8 bytes.
                    for (; i<8; ++i)
                    {
                        if (((val&check)==check)||((val&check)==0))
                        {
                            break;
                        }
                        check<<=8;
                    }
                    success=Buffer.Put(0x81+i);
                    while(i>=0)
                    {
                        // i-- yields the old i before the multiply, so the shifts run from 8*i
                        // down to 0 and exactly i+1 bytes are written.
                        success=Buffer.Put((int)(val>>i--*8)&0xff);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Same layout as PutSigned without sign handling: the loop finds the smallest i for which
        /// all bits above the low i+1 bytes are zero. For 300, the mask from bit 8 up fails and the
        /// mask from bit 16 up passes, giving 0x82 0x01 0x2C.
        /// </summary>
        public bool PutUnsigned(ref bool success, ulong val)
        {
            unchecked
            {
                if (val<128)
                {
                    success=Buffer.Put((int)(byte)val);
                }
                else
                {
                    ulong check=0xffff_ffff_ffff_ff00;
                    int i=0;
                    for (; i<8; ++i)
                    {
                        if ((val&check)==0)
                        {
                            break;
                        }
                        // After seven shifts check is zero, which always matches, so at most 8
                        // value bytes follow a 0x88 header.
                        check<<=8;
                    }
                    success=Buffer.Put(0x81+i);
                    while(i>=0)
                    {
                        success=Buffer.Put((int)(val>>i--*8)&0xff);
                    }
                }
            }
            return success;
        }

        public bool PutString(ref bool success, string val)
        {
            // The length is counted in UTF-8 bytes, not characters: "é" is one char but two bytes.
            var bytes=System.Text.Encoding.UTF8.GetBytes(val);
            var len=bytes.Length;
            // Above 127 bytes the length becomes two bytes with the top bit set; the reader's
            // 15-bit limit caps this at 32767, and a longer string fails the write.
            if (len>0x7fff)
            {
                return success=false;
            }
            if (len>127)
            {
                // For 300 bytes this writes 0x81 and then 0x2C, which GetString joins back into
                // 300.
                success=Buffer.Put((len>>8)|0x80);
                success=Buffer.Put(len&0xff);
            }
            else
            {
                success=Buffer.Put(len);
            }
            int offset=0;
            // The string bytes follow the prefix directly, with no terminator, because the reader
            // relies on the length alone.
            Buffer.Put(bytes, ref offset, ref len);
            return success;
        }
    }
}
