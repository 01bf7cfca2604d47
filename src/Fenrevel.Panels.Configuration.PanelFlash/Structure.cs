/*
 * Reads and writes fixed-layout binary records. Strings take a fixed number of UTF-8 bytes,
 * integers are written at the width named by a Type argument, and nested records go through
 * IFlashSerializable's Init, Serialize and Deserialize. NewArray and InitFields prepare default
 * values before a record is filled or written. Nothing here keeps state between calls, and the
 * callers alone set the field order and widths on the stream, so a reader must ask for the same
 * lengths, counts and types, in the same order, as the writer used.
 */
using System;
using System.IO;
using Fenrevel.Localization;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public static class Structure {
	/// <summary>
	/// Walks the non-public instance fields declared on the static type T, not on a derived runtime
	/// type. It sets every string field to empty and calls Init on each field whose current value
	/// implements IFlashSerializable; null fields and fields of other types are left as they are.
	/// </summary>
	public static void InitFields<T>(this T structure) where T : class {
		object data = structure;

		foreach (var variable in typeof(T).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)) {
			if (variable.FieldType == typeof(string)) {
				variable.SetValue(data, string.Empty);
			} else {
				if (variable.GetValue(structure) is IFlashSerializable f) {
					f.Init();
					// Writing the value back matters when the field holds a struct: GetValue
					// returned a boxed copy, so Init changed only that copy until it is stored
					// again.
					variable.SetValue(data, f);
				}
			}
		}

		structure = (T)data;
	}

	public static T[] NewArray<T>(int length) where T : class, IFlashSerializable, new() {
		T[] array = new T[length];

		for (int i = 0; i < length; i++) {
			array[i] = new T();
			array[i].Init();
		}

		return array;
	}

	/// <summary>
	/// Always writes exactly Length bytes: the UTF-8 bytes are copied into a zeroed buffer and cut
	/// at Length, so "AB" with Length 4 becomes 41 42 00 00, and a 6-byte encoding with Length 4
	/// keeps only its first 4 bytes.
	/// </summary>
	public static void SerializeString(Stream stream, string value, int Length) {
		byte[] input = System.Text.Encoding.UTF8.GetBytes(value);
		byte[] output = new byte[Length];

		int size = output.Length > input.Length ? input.Length : output.Length;

		Buffer.BlockCopy(input, 0, output, 0, size);

		stream.Write(output, 0, Length);
	}

	public static string DeserializeString(Stream stream, int Length) {
		byte[] arr = new byte[Length];

		_ = stream.Read(arr, 0, Length);

		int i = arr.Length;

		// Drops only the trailing zero bytes, which is the padding SerializeString adds; 41 42 00
		// 00 decodes to "AB", while a zero inside the text is kept.
		while (i > 0 && arr[i - 1] == 0) {
			i--;
		}

		Array.Resize(ref arr, i);

		return System.Text.Encoding.UTF8.GetString(arr);
	}

	/// <summary>
	/// Writes the first count elements in order; a count larger than the array throws
	/// IndexOutOfRangeException, and a null element throws when its Serialize is called.
	/// </summary>
	public static void SerializeArray<T>(Stream stream, T[] value, int count) where T : class, IFlashSerializable {
		for (int i = 0; i < count; i++) {
			value[i].Serialize(stream);
		}
	}

	public static T[] DeserializeArray<T>(Stream stream, int count) where T : class, IFlashSerializable, new() {
		T[] array = new T[count];

		for (int i = 0; i < count; i++) {
			array[i] = new T();

			// An exception from one element is swallowed, so that element stays as the partly
			// filled new T() and the loop goes on reading from wherever the stream stopped.
			try {
				array[i].Deserialize(stream);
			} catch { }
		}

		return array;
	}

	public static void SerializeIntArray<T>(Stream stream, T[] value, int count, Type type) where T : struct {
		for (int i = 0; i < count; i++) {
			SerializeInt(stream, value[i], type);
		}
	}

	public static T[] DeserializeIntArray<T>(Stream stream, int count, Type type) where T : struct {
		T[] array = new T[count];

		for (int i = 0; i < count; i++) {
			array[i] = DeserializeInt<T>(stream, type);
		}

		return array;
	}

	/// <summary>
	/// The width comes from type, not from T, yet the unboxing casts need T to be exactly that
	/// type: T as int with type short throws InvalidCastException. BitConverter writes in the
	/// machine's byte order.
	/// </summary>
	public static void SerializeInt<T>(this Stream stream, T value, Type type) where T : struct {
		if (type == typeof(short)) {
			byte[] data = BitConverter.GetBytes((short)(object)value);
			stream.Write(data, 0, data.Length);
		} else if (type == typeof(int)) {
			byte[] data = BitConverter.GetBytes((int)(object)value);
			stream.Write(data, 0, data.Length);
		} else if (type == typeof(long)) {
			byte[] data = BitConverter.GetBytes((long)(object)value);
			stream.Write(data, 0, data.Length);
		} else if (type == typeof(byte)) {
			stream.WriteByte(((byte)(object)value));
		} else if (type == typeof(ushort)) {
			byte[] data = BitConverter.GetBytes((ushort)(object)value);
			stream.Write(data, 0, data.Length);
		} else if (type == typeof(uint)) {
			byte[] data = BitConverter.GetBytes((uint)(object)value);
			stream.Write(data, 0, data.Length);
		} else if (type == typeof(ulong)) {
			byte[] data = BitConverter.GetBytes((ulong)(object)value);
			stream.Write(data, 0, data.Length);
		} else {
			throw new ArgumentException(Resources.Invalid_type);
		}
	}

	/// <summary>
	/// Reads the byte width of type (1, 2, 4 or 8) and converts the result to T through ConvertTo,
	/// so T may differ from type or be an enum.
	/// </summary>
	public static T DeserializeInt<T>(this Stream stream, Type type) where T : struct {
		if (type == typeof(byte)) {
			return ConvertTo<T>((byte)stream.ReadByte());
		} else if (type == typeof(short)) {
			byte[] data = new byte[2];
			stream.Read(data, 0, data.Length);
			return ConvertTo<T>(BitConverter.ToInt16(data, 0));
		} else if (type == typeof(ushort)) {
			byte[] data = new byte[2];
			stream.Read(data, 0, data.Length);
			return ConvertTo<T>(BitConverter.ToUInt16(data, 0));
		} else if (type == typeof(int)) {
			byte[] data = new byte[4];
			stream.Read(data, 0, data.Length);
			return ConvertTo<T>(BitConverter.ToInt32(data, 0));
		} else if (type == typeof(uint)) {
			byte[] data = new byte[4];
			stream.Read(data, 0, data.Length);
			return ConvertTo<T>(BitConverter.ToUInt32(data, 0));
		} else if (type == typeof(long)) {
			byte[] data = new byte[8];
			stream.Read(data, 0, data.Length);
			return ConvertTo<T>(BitConverter.ToInt64(data, 0));
		} else if (type == typeof(ulong)) {
			byte[] data = new byte[8];
			stream.Read(data, 0, data.Length);
			return ConvertTo<T>(BitConverter.ToUInt64(data, 0));
		} else {
			throw new ArgumentException(Resources.Invalid_type);
		}
	}

	/// <summary>
	/// Enums are built from the value converted to int, so a ushort 3 becomes the enum member with
	/// value 3. Other targets go through Convert.ChangeType, which throws OverflowException when
	/// the value does not fit, such as ushort 40000 into short.
	/// </summary>
	private static T ConvertTo<T>(object? input) {
		T output = default;

		if (input is null || input == DBNull.Value) {
			return output;
		}

		if (typeof(T).IsEnum) {
			output = (T)Enum.ToObject(typeof(T), ConvertTo<int>(input));
		} else {
			output = (T)Convert.ChangeType(input, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		return output;
	}
}
