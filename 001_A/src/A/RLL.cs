/*
 * Reads and writes a binary format over a Stream in which a value is a 16-bit ALL tag followed by
 * its payload: integers in little-endian order, doubles and floats through BitConverter, dates as
 * OLE-automation doubles, strings as a 32-bit UTF-8 byte count plus bytes, and arrays as a tag, a
 * count and the elements. J(Type) picks a tag from the TypeCode through the T table and adds
 * special cases. J(Stream, object) writes the tag and payload, and Z reads a tag and dispatches to
 * the primitive al* readers. Built on these are string and object arrays, string maps, a table
 * layout driven through ordered FLL and QLL calls, DataSet and DataTable entry points that write
 * tables back to back, and a reflection loader. Many overloads share the names J and G, so
 * argument order and static types decide which one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using A;

namespace A
{
    using System;
    using System.Data;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using SByte = System.SByte;
    using Single = System.Single;
    using System.IO;
    using System.Reflection;

    internal static class RLL
    {
        #region 错误
        internal const string H = "IDispatch marshaling not supported {0}";
        internal const string O = "Invalid binary format";
        internal const string I = "Invalid var array dim count {0}";
        internal const string D = "Unsupported variant type {0}";
        internal const string V = "Variant is not array {0}";

        #endregion

        #region 数据类对应
        public const int C = 0;
        public const int W = 1;
        public const int N = 2;
        public const int Q = 3;
        public const int Y = 4;
        public const int U = 5;
        public const int X = 6;
        public const int R = 7;

        /// <summary>
        /// Indexed by (int)Type.GetTypeCode. For example, Boolean (3) maps to U, Int32 (9) to D,
        /// String (18) to Q and Object (1) to X, which J(Type) then refines; index 0 (Empty) holds
        /// the default tag.
        /// </summary>
        internal static ALL[] T = new ALL[] {
            default(ALL),
            ALL.X,
            ALL.O,
            ALL.U,
            ALL.LE,
            ALL.T,
            ALL.J,
            ALL.I,
            ALL.G,
            ALL.D,
            ALL.Z,
            ALL.HE,
            ALL.EE,
            ALL.V,
            ALL.C,
            ALL.R,
            ALL.N,
            ALL.OE,
            ALL.Q,
            ALL.CE,
            ALL.CE,
            ALL.DE
        };
        #endregion

        #region 基础类型读取
        /// <summary>
        /// Checks whether the next bytes are an error block: if the next four bytes are all 0xFF,
        /// the UTF-8 message after them becomes the returned Exception, otherwise null. The finally
        /// block rewinds to the starting position in both cases, so the next read starts again at
        /// the marker, and the stream must be seekable.
        /// </summary>
        internal static Exception J(Stream stream)
        {
            long position = stream.Position;
            try
            {
                byte[] header = new byte[4];
                if (4 == stream.Read(header, 0, 4))
                {
                    if (header[0] == 255 && header[1] == 255 && header[2] == 255 && header[3] == 255)
                    {
                        return new Exception(aly(stream));
                    }
                }
            }
            finally
            {
                stream.Position = position;
            }
            return null;
        }

        /// <summary>
        /// Any non-zero byte reads as true; at end of stream ReadByte returns -1, which also reads
        /// as true.
        /// </summary>
        internal static bool ali(Stream stream)
        {
            return 0 != stream.ReadByte();
        }

        /// <summary>
        /// At end of stream ReadByte returns -1, which the cast turns into 255.
        /// </summary>
        internal static byte alj(Stream stream)
        {
            return (byte)stream.ReadByte();
        }

        /// <summary>
        /// Zero and negative OA values all map to the OLE base date, 1899-12-30, and Z then reports
        /// that date as DBNull.
        /// </summary>
        internal static System.DateTime alk(Stream stream)
        {
            double num = alm(stream);
            if (num > 0.0)
            {
                return DateTime.FromOADate(num);
            }
            return DateTime.FromOADate(0.0);
        }

        /// <summary>
        /// Eight bytes in BitConverter's machine byte order; a short read leaves the missing bytes
        /// zero.
        /// </summary>
        internal static double alm(Stream stream)
        {
            byte[] array = new byte[8];
            int num = stream.Read(array, 0, 8);
            return System.BitConverter.ToDouble(array, 0);
        }

        /// <summary>
        /// The sixteen bytes are copied into four ints in decimal.GetBits layout (low, mid, high,
        /// flags), which matches the decimal writer; new decimal(int[]) throws if the flags word is
        /// invalid.
        /// </summary>
        internal static decimal aln(Stream stream)
        {
            byte[] array = new byte[16];
            int num = stream.Read(array, 0, 16);
            int[] array2 = new int[4];
            global::System.Buffer.BlockCopy(array, 0, array2, 0, 16);
            return new decimal(array2);
        }

        internal static float alo(Stream stream)
        {
            byte[] array = new byte[4];
            int num = stream.Read(array, 0, 4);
            return System.BitConverter.ToSingle(array, 0);
        }

        /// <summary>
        /// Assembles the least significant byte first, so bytes 01 02 00 00 00 00 00 00 give 513.
        /// </summary>
        internal static long alp(Stream stream)
        {
            byte[] array = new byte[8];
            int num = stream.Read(array, 0, 8);
            return (long)((ulong)array[0] | (ulong)array[1] << 8 | (ulong)array[2] << 16 | (ulong)array[3] << 24 | (ulong)array[4] << 32 | (ulong)array[5] << 40 | (ulong)array[6] << 48 | (ulong)array[7] << 56);
        }

        /// <summary>
        /// Guid(byte[]) takes the same layout that Guid.ToByteArray produces in WriteGuid, so the
        /// pair round-trips.
        /// </summary>
        private static object ReadGuid(Stream stream)
        {
            byte[] array = new byte[16];
            int num = stream.Read(array, 0, 16);
            return new Guid(array);
        }

        /// <summary>
        /// Reads an 8-byte OA date of the clock time followed by a 16-bit offset in minutes, where
        /// +05:30 is 330. A non-positive date becomes the base date, and the constructor throws if
        /// the offset is beyond ±14 hours.
        /// </summary>
        private static object ReadDateTimeOffset(Stream stream)
        {
            double num = alm(stream);
            DateTime dateTime = (num <= 0.0) ? DateTime.FromOADate(0.0) : DateTime.FromOADate(num);
            short num2 = alu(stream);
            DateTimeOffset result = new DateTimeOffset(dateTime, TimeSpan.FromMinutes((double)num2));
            return result;
        }

        /// <summary>
        /// Little-endian, so bytes 10 27 00 00 give 10000.
        /// </summary>
        internal static int alr(Stream stream)
        {
            byte[] array = new byte[4];
            int num = stream.Read(array, 0, 4);
            return (int)(array[0] | (int)array[1] << 8 | (int)array[2] << 16 | (int)array[3] << 24);
        }

        internal static SByte als(Stream stream)
        {
            return (SByte)stream.ReadByte();
        }

        /// <summary>
        /// Little-endian; bytes FF FF give -1 here but 65535 in alv.
        /// </summary>
        internal static Int16 alu(Stream stream)
        {
            byte[] buffer = new byte[2];
            int read = stream.Read(buffer, 0, 2);
            return (short)(buffer[0] | (int)buffer[1] << 8);
        }

        internal static UInt16 alv(Stream stream)
        {
            byte[] buffer = new byte[2];
            int read = stream.Read(buffer, 0, 2);
            return (ushort)(buffer[0] | (int)buffer[1] << 8);
        }

        /// <summary>
        /// Reads a 32-bit byte count and then that many UTF-8 bytes. A count of 0 yields "", so
        /// written null and empty strings read back alike. The count is checked against the whole
        /// stream length rather than the bytes left, and a negative count throws FormatException.
        /// </summary>
        internal static String alw(Stream stream)
        {
            String text = "";
            int length = alr(stream);
            if (length != 0)
            {
                if (length > stream.Length || length < 0)
                {
                    throw new FormatException(GPO.O(238066));
                }
                byte[] bytes = new byte[length];
                int num = stream.Read(bytes, 0, length);
                text = Encoding.UTF8.GetString(bytes, 0, length);
            }
            return text;
        }

        /// <summary>
        /// Same layout and checks as alw; Z and the error-block check use this one.
        /// </summary>
        internal static String aly(Stream stream)
        {
            String text = "";
            int length = alr(stream);
            if (length != 0)
            {
                if (length > stream.Length || length < 0)
                {
                    throw new FormatException(GPO.O(238066));
                }
                byte[] bytes = new byte[length];
                int num = stream.Read(bytes, 0, length);
                text = Encoding.UTF8.GetString(bytes, 0, length);
            }
            return text;
        }
        #endregion

        #region 数据类型读取
        /// <summary>
        /// Reads a 16-bit tag, then the payload it selects. Tags with every PE bit set are arrays:
        /// the 8209 tag holds raw bytes and returns byte[]. Any other array tag returns object[]
        /// whose elements carry their own tags, so an int[] written by G comes back as object[] of
        /// boxed ints.
        /// </summary>
        internal static object Z(Stream stream)
        {
            ALL type = (ALL)alv(stream);
            if ((type & ALL.PE) == ALL.PE)
            {
                if (type == (ALL)8209)
                {
                    return HE(stream);
                }
                return alx(stream);
            }
            switch (type)
            {
                // H and Y carry no payload and read as null, while O reads as DBNull.
                case ALL.H:
                case ALL.Y:
                    return null;
                case ALL.O:
                    return Convert.DBNull;
                case ALL.I:
                    return alu(stream);
                case ALL.U:
                    return ali(stream);
                case ALL.LE:
                    // Only one byte is stored, so characters above U+00FF don't round-trip; U+0101
                    // comes back as U+0001.
                    return (char)alj(stream);
                case ALL.V:
                    return alo(stream);
                // The writer sends decimals under tag C as doubles, so they come back here as
                // double.
                case ALL.C:
                case ALL.W:
                    return alm(stream);
                case ALL.R:
                    return aln(stream);
                case ALL.N:
                    {
                        // An OA value of zero or below reads as DBNull. TimeSpan.Zero is written
                        // as the base date, so it also returns DBNull, and any other TimeSpan
                        // comes back as a DateTime on 1899-12-30.
                        DateTime dateTime = alk(stream);
                        if (dateTime == DateTime.FromOADate(0.0))
                        {
                            return DBNull.Value;
                        }
                        return dateTime;
                    }
                case ALL.Q:
                    return aly(stream);
                case ALL.Z:
                    // Reinterprets the stored int bit pattern, so 4294967295 is written as -1 and
                    // restored by this cast.
                    return (uint)alr(stream);
                case ALL.D:
                    return alr(stream);
                case ALL.T:
                    return als(stream);
                case ALL.J:
                    return alj(stream);
                case ALL.G:
                    return alv(stream);
                case ALL.EE:
                    return (ulong)alp(stream);
                case ALL.HE:
                    return alp(stream);
                case ALL.OE:
                    return ReadGuid(stream);
                case ALL.DE:
                    return ReadDateTimeOffset(stream);
                default:
                    // An unknown tag throws, and the stream is left just after the tag.
                    throw new Exception(string.Format(GPO.O(238177), type));
            }
        }

        /// <summary>
        /// Reads a count, then that many tagged values through Z, which lets arrays nest. The count
        /// is only compared with the stream length, and a negative count makes the allocation
        /// throw.
        /// </summary>
        internal static object[] alx(Stream stream)
        {
            Int32 arrayLength = alr(stream);
            if (arrayLength > stream.Length)
            {
                throw new FormatException(GPO.O(238234));
            }
            object[] items = new object[arrayLength];
            for (int i = 0; i < arrayLength; i++)
            {
                items[i] = Z(stream);
            }
            return items;
        }

        /// <summary>
        /// A raw byte array body is a 32-bit length and that many bytes, with no per-element tags.
        /// </summary>
        internal static object HE(Stream stream)
        {
            Int32 arrayLength = alr(stream);
            if (arrayLength > stream.Length)
            {
                throw new FormatException(GPO.O(238234));
            }
            byte[] bytes = new byte[arrayLength];
            var result = stream.Read(bytes, 0, arrayLength);
            return bytes;
        }

        internal static Byte alz(Stream stream)
        {
            return (byte)stream.ReadByte();
        }
        #endregion

        #region 变量读取
        /// <summary>
        /// Reads a count, then that many length-prefixed strings; ref lets the caller's array be
        /// replaced. The count must be below the stream length, which a zero count always satisfies
        /// once the count itself was read.
        /// </summary>
        internal static void J(Stream stream, ref string[] values)
        {
            int count = alr(stream);
            if (count >= stream.Length)
            {
                throw new FormatException(GPO.O(238234));
            }
            values = new String[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = alw(stream);
            }
        }

        /// <summary>
        /// Each element is read through Z with its own tag. This matches J(Object[], Stream), and
        /// the QLL reader calls it for each array.
        /// </summary>
        internal static void J(Stream stream, out Object[] values)
        {
            int count = alr(stream);
            if (count >= stream.Length)
            {
                throw new FormatException(GPO.O(238234));
            }
            values = new object[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = Z(stream);
            }
        }

        /// <summary>
        /// Reads a count, then untagged 4-byte ints.
        /// </summary>
        internal static void J(Stream stream, out Int32[] values)
        {
            int count = alr(stream);
            if (count >= stream.Length)
            {
                throw new FormatException(GPO.O(238234));
            }
            values = new Int32[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = alr(stream);
            }
        }


        #region 基础类型写入
        /// <summary>
        /// Writes only the OA double, with no tag and no DateTime.Kind; 2000-01-01 00:00 is written
        /// as 36526.0.
        /// </summary>
        internal static void J(Stream stream, DateTime value)
        {
            double num = value.ToOADate();
            J(stream, num);
        }

        /// <summary>
        /// Only the hours, minutes and seconds survive: the sign, days and milliseconds are dropped, and the
        /// value is stored as a time on the OLE base date. For example, 1.02:03:04 is written as
        /// 02:03:04.
        /// </summary>
        internal static void J(Stream stream, TimeSpan value)
        {
            // Duration flips a negative span, so -01:30 becomes 01:30 and the DateTime constructor
            // gets non-negative fields.
            value = value.Duration();
            DateTime date = new DateTime(1899, 12, 30, value.Hours, value.Minutes, value.Seconds);
            double oaDate = date.ToOADate();
            J(stream, oaDate);
        }

        /// <summary>
        /// Uses BitConverter's machine byte order, and alm reads it back.
        /// </summary>
        internal static void J(Stream stream, Double value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 8);
        }

        /// <summary>
        /// Copies the GetBits layout byte for byte, and aln reverses it.
        /// </summary>
        internal static void J(Stream stream, decimal value)
        {
            byte[] array = new byte[16];
            int[] bits = decimal.GetBits(value);
            global::System.Buffer.BlockCopy(bits, 0, array, 0, 16);
            stream.Write(array, 0, 16);
        }

        internal static void J(Stream stream, Single value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        /// <summary>
        /// Least significant byte first, matching alp.
        /// </summary>
        internal static void J(Stream stream, Int64 value)
        {
            stream.Write(new byte[]{
			(byte)(value & 0xFF),
			(byte)(value >> 8 & 0xFF),
			(byte)(value >> 16 & 0xFF),
			(byte)(value >> 24 & 0xFF),
			(byte)(value >> 32 & 0xFF),
			(byte)(value >> 40 & 0xFF),
			(byte)(value >> 48 & 0xFF),
			(byte)(value >> 56 & 0xFF)

		}, 0, 8);
        }

        private static void WriteGuid(Stream stream, Guid value)
        {
            stream.Write(value.ToByteArray(), 0, 16);
        }

        /// <summary>
        /// value.DateTime is the clock time without the offset. The offset is cut to whole minutes
        /// and stored as a short, and ReadDateTimeOffset recombines the two.
        /// </summary>
        private static void WriteDateTimeOffset(Stream stream, DateTimeOffset value)
        {
            double oaDate = value.DateTime.ToOADate();
            J(stream, oaDate);
            short offsetMinutes = (short)value.Offset.TotalMinutes;
            J(stream, offsetMinutes);
        }


        /// <summary>
        /// Little-endian; every count and string length prefix goes through this overload.
        /// </summary>
        internal static void J(Stream stream, int value)
        {
            stream.Write(new byte[] {
			(byte)(value & 0xFF),
			(byte)(value >> 8 & 0xFF),
			(byte)(value >> 16 & 0xFF),
			(byte)(value >> 24 & 0xFF)
		}, 0, 4);
        }

        internal static void J(Stream stream, ushort value)
        {
            stream.Write(new byte[]{
				(byte)(value & 0xFF),
				(byte)(value >> 8 & 0xFF)
			}, 0, 2);
        }

        internal static void J(Stream stream, Int16 value)
        {
            stream.Write(new byte[] {
			(byte)(value & 0xFF),
			(byte)(value >> 8 & 0xFF)
		}, 0, 2);
        }

        internal static void J(Stream stream, SByte value)
        {
            stream.WriteByte((byte)value);
        }

        internal static void J(Stream stream, Boolean value)
        {
            stream.WriteByte(Convert.ToByte(value));
        }

        internal static void J(Stream stream, Byte value)
        {
            stream.WriteByte(value);
        }

        /// <summary>
        /// Null and "" both write a zero length with no body. The prefix is the UTF-8 byte count,
        /// not the character count: "né" has Length 2 but writes a prefix of 3 and three bytes.
        /// </summary>
        internal static void J(Stream stream, String value)
        {
            Int32 length = value == null ? 0 : value.Length;

            if (length != 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                length = bytes.Length;
                J(stream, length);
                stream.Write(bytes, 0, length);
                return;
            }

            J(stream, length);
        }

        /// <summary>
        /// Writes the same bytes as J(Stream, String).
        /// </summary>
        internal static void G(Stream stream, String value)
        {
            int length = value == null ? 0 : value.Length;

            if (length != 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                length = bytes.Length;
                J(stream, length);
                stream.Write(bytes, 0, length);
            }
            else { J(stream, length); }
        }

        /// <summary>
        /// The tag goes out as a 16-bit little-endian value, which alv reads at the start of Z.
        /// </summary>
        private static void WriteType(Stream stream, ALL type)
        {
            J(stream, (UInt16)type);
        }
        #endregion

        #region 数据类型写入
        /// <summary>
        /// Writes one tagged value. An argument typed object lands here and gets a tag, while a
        /// statically typed int, double or string picks an untagged writer above, so the matching
        /// reader must be used.
        /// </summary>
        internal static void J(Stream stream, object value)
        {
            ALL type = J(value);
            // For array tags, the 8209 tag goes to the raw byte writer and any other array tag
            // goes to G with tagged elements.
            if ((type & ALL.PE) == ALL.PE)
            {
                if (type == (ALL)8209)
                {
                    Z(stream, value);
                    return;
                }
                G(stream, value);
                return;
            }
            else
            {
                if (type == ALL.R)
                {
                    WriteType(stream, ALL.C);
                    J(stream, Convert.ToDouble(value));
                    return;
                }
                else
                {
                    WriteType(stream, type);
                    switch (type)
                    {
                        // Only the tag is written. A null value also gets tag O from G(object), so
                        // a written null reads back as DBNull.
                        case ALL.H:
                        case ALL.O:
                        case ALL.Y:
                            return;
                        case ALL.I:
                            J(stream, (Int16)value);
                            return;
                        case ALL.U:
                            J(stream, (Boolean)value);
                            return;
                        case ALL.LE:
                            J(stream, (Byte)(char)value);
                            return;
                        case ALL.V:
                            J(stream, (Single)value);
                            return;
                        case ALL.C:
                        case ALL.W:
                            J(stream, (Double)value);
                            return;
                        case ALL.N:
                            // TimeSpan and DateTime share tag N, so the runtime type chooses the
                            // encoding.
                            if (value.GetType() == typeof(System.TimeSpan))
                            {
                                J(stream, (TimeSpan)value);
                                return;
                            }
                            J(stream, (System.DateTime)value);
                            return;
                        case ALL.Q:
                            G(stream, value as String);
                            return;
                        case ALL.D:
                            J(stream, (int)value);
                            return;
                        case ALL.Z:
                            // Uses an unchecked reinterpretation so values above int.MaxValue keep
                            // their bits instead of throwing.
                            J(stream, unchecked((int)(uint)value));
                            return;
                        case ALL.T:
                            J(stream, (SByte)value);
                            return;
                        case ALL.J:
                            J(stream, (Byte)value);
                            return;
                        case ALL.G:
                            J(stream, (ushort)value);
                            return;
                        case ALL.EE:
                            J(stream, unchecked((Int64)(UInt64)value));
                            return;
                        case ALL.HE:
                            J(stream, (Int64)value);
                            return;
                        case ALL.OE:
                            WriteGuid(stream, (Guid)value);
                            return;
                        case ALL.DE:
                            WriteDateTimeOffset(stream, (DateTimeOffset)value);
                            return;
                        default:
                            // Tags with no case here end up throwing; for example, a List<int>
                            // gets tag X from J(Type).
                            throw new Exception(string.Format(GPO.O(238177), J(value)));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the array tag, then the count, then each element with its own tag.
        /// </summary>
        internal static void G(Stream stream, object value)
        {
            // value must be an Array, and each element goes through J(Stream, object), so an
            // object[] can mix element types.
            var array = value as Array;
            int Length = array.Length;

            // J(value) already holds the 8192 bit for any array type, so the OR leaves the tag
            // unchanged.
            WriteType(stream, (ALL)(8192 | (int)J(value)));
            J(stream, Length);

            for (int i = 0; i < array.Length; i++)
            {
                J(stream, array.GetValue(i));
            }
        }

        /// <summary>
        /// Writes tag 8209, a length, and then the bytes unchanged with no per-element tags; Z
        /// reads this back through HE.
        /// </summary>
        internal static void Z(Stream stream, object value)
        {
            byte[] array = value as byte[];
            int Length = array.Length;
            WriteType(stream, (ALL)8209);
            J(stream, Length);
            stream.Write(array, 0, Length);
        }

        /// <summary>
        /// Writes one raw byte; a Byte-typed argument picks this overload instead of the array
        /// writer G(Stream, object).
        /// </summary>
        internal static void G(Stream stream, Byte value)
        {
            J(stream, value);
        }
        #endregion

        #region 变量写入
        /// <summary>
        /// A null array writes a count of 0 and reads back as an empty array; putting the values
        /// first tells this apart from the J(Stream, …) writers.
        /// </summary>
        internal static void J(String[] values, Stream stream)
        {
            J(stream, values != null ? values.Length : 0);

            for (int i = 0; values != null && i < values.Length; i++)
            {
                J(stream, values[i]);
            }
        }

        /// <summary>
        /// Each element gets its own tag, so null elements become tag O and read back as DBNull.
        /// </summary>
        internal static void J(Object[] values, Stream stream)
        {
            J(stream, values != null ? values.Length : 0);

            for (int i = 0; values != null && i < values.Length; i++)
            {
                J(stream, values[i]);
            }
        }


        #endregion
        #endregion
        #region 变量类型
        //根据数据判断类型
        internal static ALL J(Object value)
        {
            return G(value);
        }
        /// <summary>
        /// A null value gets tag O, which Z turns into DBNull.
        /// </summary>
        internal static ALL G(Object value)
        {
            if (value != null)
            {
                return J(value.GetType());
            }
            return ALL.O;
        }

        /// <summary>
        /// The T table is consulted first, then types mapped to X are refined. Enums take their
        /// underlying integer's tag because GetTypeCode reports it, and a null type gives H.
        /// </summary>
        internal static ALL J(System.Type type)
        {
            if (type == null)
            {
                return ALL.H;
            }
            ALL result = T[(Int32)System.Type.GetTypeCode(type)];
            if (result == (ALL.X))
            {
                if (type.Equals(typeof(System.DateTime)))
                {
                    return ALL.N;
                }
                if (type.Equals(typeof(System.TimeSpan)))
                {
                    return ALL.N;
                }
                if (type.Equals(typeof(System.Guid)))
                {
                    return ALL.OE;
                }
                if (type.Equals(typeof(System.DateTimeOffset)))
                {
                    return ALL.DE;
                }
                // Arrays default to 8204. An array whose element is not itself an array becomes
                // 8192 OR'd with the element's tag, while arrays of arrays keep 8204.
                if (type.IsArray)
                {
                    result = (ALL)8204;
                    if (type.HasElementType)
                    {
                        System.Type elementType = type.GetElementType();
                        if (!elementType.IsArray)
                        {
                            result = (ALL)(8192 | (int)J(type.GetElementType()));
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region 其他类型内部申请

        /// <summary>
        /// The count is twice the number of pairs, as written by G(Hashtable, Stream), so the loop
        /// steps by 2 and reads a key and a value string each turn. Pairs with an empty key or
        /// value are dropped, and a duplicate key makes Hashtable.Add throw.
        /// </summary>
        internal static void J(Stream stream, System.Collections.Hashtable table)
        {
            var count = alr(stream);
            for (int i = 0; i < count; i += 2)
            {
                String key = alw(stream);
                String value = alw(stream);
                if (key != "")
                {
                    if (value != "")
                    {
                        table.Add(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as the Hashtable reader; ListDictionary.Add also throws on a duplicate key.
        /// </summary>
        internal static void J(Stream stream, ListDictionary dictionary)
        {
            var count = alr(stream);
            for (int i = 0; i < count; i += 2)
            {
                String key = alw(stream);
                String value = alw(stream);
                if (key != "")
                {
                    if (value != "")
                    {
                        dictionary.Add(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// Capacity is set to the doubled count, which is twice the pairs the list can receive.
        /// Duplicate keys are kept, since a list doesn't check them.
        /// </summary>
        internal static void J(Stream stream, List<KeyValuePair<String, String>> list)
        {
            int count = alr(stream);
            list.Capacity = count;
            for (int i = 0; i < count; i += 2)
            {
                String key = alw(stream);
                String value = alw(stream);
                if (key != "")
                {
                    if (value != "")
                    {
                        list.Add(new KeyValuePair<String, string>(key, value));
                    }
                }
            }
        }

        /// <summary>
        /// Writes Count*2, then each key and value through ToString; two entries write 4 and then
        /// four strings. Values that print as "" are lost on reading.
        /// </summary>
        internal static void G(Hashtable table, Stream stream)
        {
            J(stream, table.Count * 2);
            var data = table.GetEnumerator();
            while (data.MoveNext())
            {
                J(stream, data.Key.ToString());
                J(stream, data.Value.ToString());
            }
        }

        /// <summary>
        /// Same layout as G(Hashtable, Stream), and read by the ListDictionary reader.
        /// </summary>
        internal static void G(ListDictionary dictionary, Stream stream)
        {
            J(stream, dictionary.Count * 2);
            var data = dictionary.GetEnumerator();
            while (data.MoveNext())
            {
                J(stream, data.Key.ToString());
                J(stream, data.Value.ToString());
            }
        }


        /// <summary>
        /// Writes the value from source.C() first. If source.W() is true, a zero count ends the
        /// block; otherwise come a count n, n records of eight untagged fields, a count m, and m
        /// tagged object arrays of n slots. source.O() and source.I() are called between and after
        /// these parts, and J(Stream, QLL) reads the same layout.
        /// </summary>
        internal static void J(FLL source, Stream stream)
        {
            J(stream, source.C());
            if (source.W())
            {
                // The reader stops after a zero count, so nothing else follows.
                J(stream, 0);
                return;
            }
            Int32 data1 = source.N();
            J(stream, data1);
            for (Int32 i = 0; i < data1; i++)
            {
                XLL data2;
                source.D(i, out data2);
                // Field order and widths must match the eight reads in J(Stream, QLL), or every
                // later value shifts.
                J(stream, data2.H);
                G(stream, data2.O);
                J(stream, data2.I);
                J(stream, data2.D);
                J(stream, data2.V);
                J(stream, data2.C);
                J(stream, data2.W);
                J(stream, data2.N);
            }
            source.O();
            Int32 data3 = source.Q();
            J(stream, data3);
            // One n-slot buffer is reused for all m arrays; source.V fills it by ref before it is
            // written with its own count prefix.
            var data4 = new Object[data1];
            for (Int32 i = 0; i < data3; i++)
            {
                source.V(i, ref data4);
                J(data4, stream);
            }
            source.I();
        }

        internal static void J(Stream stream, QLL target)
        {
            string data1 = alw(stream);
            target.C(data1);
            Int32 data2 = alr(stream);
            // Rejects more than 10000 records, or a count that can't fit at 8 bytes per record.
            // With 3 records at position 100 in a 110-byte stream, 3*8+100 = 124 > 110, so it
            // throws DataException.
            if (data2 > 10000 || (data2 * 8.0) + stream.Position > stream.Length)
            {
                throw new DataException(string.Format(GPO.O(238333), data2));
            }
            if (data2 != 0)
            {
                target.W(data2);
                XLL data3 = new XLL();
                for (Int32 i = 0; i < data2; i++)
                {
                    data3.H = alw(stream);
                    data3.O = alz(stream);
                    data3.I = alr(stream);
                    data3.D = alw(stream);
                    data3.V = alr(stream);
                    data3.C = ali(stream);
                    data3.W = ali(stream);
                    data3.N = alw(stream);
                    target.O(i, data3);
                }
                target.D();
                Int32 data4 = alr(stream);
                // The product of the two counts plus the position must not pass the end, and the
                // product is taken in long to avoid int overflow. With 3 records, 5 arrays,
                // position 200 and length 210, 215 > 210 throws.
                if (((long)data4 * (long)data2 + stream.Position) > stream.Length)
                {
                    throw new DataException(string.Format(GPO.O(238380), data4));
                }
                target.N(data4);
                // J(Stream, out Object[]) replaces this array on every call, so each array's
                // length comes from its own count prefix, not from the record count.
                Object[] data5 = new Object[data2];
                for (Int32 i = 0; i < data4; i++)
                {
                    J(stream, out data5);
                    target.I(i, data5);
                }
                target.V();
            }
        }
        #endregion

        /// <summary>
        /// Does nothing for a null set, a set with no tables, or a null or unwritable stream;
        /// otherwise it writes each table's block back to back. Unless leaveOpen is true, finally
        /// flushes and closes the stream, even after an exception.
        /// </summary>
        internal static void J(DataSet dataSet, Stream stream, bool leaveOpen = false)
        {
            if (dataSet == null || dataSet.Tables.Count < 1 || stream == null || stream.CanWrite == false)
            {
                return;
            }
            try
            {
                foreach (DataTable dt in dataSet.Tables)
                {
                    J(new YLL(dt), stream);
                }
            }
            finally
            {
                if (leaveOpen != true)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Single-table form with the same guards and closing rule.
        /// </summary>
        internal static void J(DataTable table, Stream stream, bool leaveOpen = false)
        {
            if (table == null || stream == null || stream.CanWrite == false)
            {
                return;
            }
            try
            {
                J(new YLL(table), stream);
            }
            finally
            {
                if (leaveOpen != true)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Writes one tagged value, which Z reads back, with the same closing rule.
        /// </summary>
        internal static void J(Object value, Stream stream, bool leaveOpen = false)
        {
            if (stream == null || stream.CanWrite == false)
            {
                return;
            }
            try
            {
                J(stream, value);
            }
            finally
            {
                if (leaveOpen != true)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Reads exactly one block into the given table through ULL.
        /// </summary>
        internal static void J(System.IO.Stream stream, System.Data.DataTable table)
        {
            J(stream, new ULL(table));
        }

        /// <summary>
        /// Adds a new table and reads a block until the position reaches the length, so the stream
        /// must hold only back-to-back blocks and must report its Length.
        /// </summary>
        internal static void J(System.IO.Stream stream, DataSet dataSet)
        {
            while (stream.Position < stream.Length)
            {
                J(stream, new ULL(dataSet.Tables.Add()));
            }
        }

        /// <summary>
        /// Reads a count, then that many name and tagged-value pairs, and assigns each by name to a
        /// public property or, if there is none, a public field of target. Enums go through
        /// Enum.ToObject and other types through Convert.ChangeType, which throws when a value
        /// can't convert, such as DBNull into int. A name with no match is still read and then
        /// ignored.
        /// </summary>
        internal static void HE(Stream stream, Object target)
        {
            System.Type targetType = target.GetType();
            PropertyInfo property;
            FieldInfo field;
            int num = alr(stream);
            for (int i = 0; i < num; i++)
            {
                String key = alw(stream);
                var value = Z(stream);
                property = targetType.GetProperty(key);
                if (property != null)
                {
                    if (property.CanWrite)
                    {
                        if (property.PropertyType.IsEnum)
                        {
                            property.SetValue(target, System.Enum.ToObject(property.PropertyType, value), null);
                        }
                        else
                        {
                            property.SetValue(target, System.Convert.ChangeType(value, property.PropertyType, null), null);
                        }
                    }
                    // A matching read-only property is skipped here, and a field with the same
                    // name is not tried.
                    continue;
                }
                field = targetType.GetField(key);
                if (field != null)
                {
                    if (field.FieldType.IsEnum)
                    {
                        field.SetValue(target, System.Enum.ToObject(field.FieldType, value));
                    }
                    else
                    {
                        field.SetValue(target, System.Convert.ChangeType(value, field.FieldType, null));
                    }
                }
            }
        }
    }
}
