/*
 * Stream helpers for flash structures: single objects via their own Serialize and Deserialize, and
 * length-bounded lists of a discarded header plus repeated items or ushort values. After a list
 * read the stream sits at start + structLength, with any trailing item that overran the span or
 * made no progress dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrevel.Panels.Configuration.PanelFlash;

namespace System.IO
{
    internal static class StreamExtensions
    {
        /// <summary>
        /// Needs a public parameterless constructor on T; exceptions from Deserialize are
        /// swallowed, leaving a partly filled object and the stream wherever reading stopped.
        /// </summary>
        public static T ReadStruct<T>(this Stream stream) where T : class, IFlashSerializable
        {
            T structure = Activator.CreateInstance<T>();
            try
            {
                structure.Deserialize(stream);
            }
            catch
            {
            }
            return structure;
        }

        public static IEnumerable<TArray> ReadStructList<THeader, TArray>(this Stream stream, int structLength)
            where THeader : class, IFlashSerializable
            where TArray : class, IFlashSerializable
        {
            long start = stream.Position;
            stream.ReadStruct<THeader>();

            var items = new List<TArray>();
            while ((int)(stream.Position - start) < structLength)
            {
                long before = stream.Position;
                items.Add(stream.ReadStruct<TArray>());
                // An item that consumed no bytes ends the loop; the remainder step below drops it.
                if (stream.Position == before)
                {
                    break;
                }
            }

            // Example: structLength 100, 4-byte header, 10-byte items: the tenth item ends at 104,
            // so the remainder is -4, that item is removed and Seek(-4) leaves nine items ending
            // at start + 100.
            structLength -= (int)(stream.Position - start);
            if (structLength != 0)
            {
                items.RemoveAt(items.Count - 1);
                stream.Seek(structLength, SeekOrigin.Current);
            }
            return items.ToArray();
        }

        public static IEnumerable<TItem> ReadValueList<THeader, TItem>(this Stream stream, int structLength)
            where THeader : class, IFlashSerializable
            where TItem : struct
        {
            // Other element types throw before anything is read.
            if (typeof(TItem) != typeof(ushort))
            {
                throw new ArgumentException("ReadValueList only supports ushort as the array element type");
            }

            long start = stream.Position;
            stream.ReadStruct<THeader>();

            var items = new List<TItem>();
            while ((int)(stream.Position - start) < structLength)
            {
                byte[] buffer = new byte[2];
                int read = stream.Read(buffer, 0, buffer.Length);
                // Host byte order; a zero-byte read adds 0 before the break, and the remainder
                // step removes it.
                items.Add((TItem)(object)BitConverter.ToUInt16(buffer, 0));
                if (read == 0)
                {
                    break;
                }
            }

            structLength -= (int)(stream.Position - start);
            if (structLength != 0)
            {
                items.RemoveAt(items.Count - 1);
                stream.Seek(structLength, SeekOrigin.Current);
            }
            return items.ToArray();
        }

        public static void WriteStruct<T>(this Stream stream, T structure) where T : class, IFlashSerializable
        {
            structure.Serialize(stream);
        }

        public static void WriteStructList<T>(this Stream stream, IEnumerable<T> structures) where T : class, IFlashSerializable
        {
            structures.ForEach(s => stream.WriteStruct(s));
        }

        /// <summary>
        /// Writes two bytes per value in host order with no header, unlike ReadValueList, which
        /// skips one.
        /// </summary>
        public static void WriteValueList<T>(this Stream stream, IEnumerable<T> structures) where T : struct
        {
            if (typeof(T) != typeof(ushort))
            {
                throw new ArgumentException("WriteValueList only supports ushort as the array element type");
            }

            structures.ForEach(s => stream.WriteBytes(BitConverter.GetBytes((ushort)(object)s)));
        }

        /// <summary>
        /// Array.Copy throws if index + length runs past the end of data.
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        private static void WriteBytes(this Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
