/*
 * Reads and writes a compact binary format on a Stream: fixed-width primitives with integers in
 * little-endian order, UTF-8 strings with an Int32 length prefix, self-describing values tagged
 * with a two-byte EBI code, string maps, reflected property lists and whole DataTables. A value is
 * written by WriteVariant, which gets its tag from GetVariantType and passes the payload to a
 * typed Write overload. ReadVariant switches on that tag and calls the matching Read method, so
 * the two switches must stay in step. Tables pass through the BBI source and RBI target callbacks
 * in a fixed order: name, columns, a hook, rows, a final hook. Fields carry no names and no
 * framing beyond counts and tags, so a reader must consume them in exactly the order they were
 * written.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;
using System.Text;

namespace A
{
    internal static class BinarySerializer
    {
        internal const string IDispatchNotSupported = "IDispatch marshaling not supported {0}";
        internal const string InvalidBinaryFormat = "Invalid binary format";
        internal const string InvalidArrayDimCount = "Invalid var array dim count {0}";
        internal const string UnsupportedVariantType = "Unsupported variant type {0}";
        internal const string VariantNotArray = "Variant is not array {0}";
        /// <summary>
        /// Column type codes, stored as one byte per column in a table header; DataTableSource and
        /// DataTableTarget use codes 1 to 6 with these meanings, and also code 8, which has no
        /// constant here.
        /// </summary>
        public const int ColumnTypeNone = 0;
        public const int ColumnTypeBoolean = 1;
        public const int ColumnTypeString = 2;
        public const int ColumnTypeDateTime = 3;
        public const int ColumnTypeInteger = 4;
        public const int ColumnTypeDouble = 5;
        public const int ColumnTypeBinary = 6;
        public const int ColumnTypeReserved = 7;
        /// <summary>
        /// Indexed by TypeCode value. For example, TypeCode.Int32 is 9 and maps to EBI.R, which
        /// WriteVariant writes as four bytes and ReadVariant reads back as an int. Entry 1
        /// (TypeCode.Object) holds EBI.O, which GetVariantType then refines for TimeSpan, Guid,
        /// DateTimeOffset and arrays. Entries past TypeCode.String (18) are never reached by
        /// Type.GetTypeCode.
        /// </summary>
        internal static EBI[] VariantTypesByTypeCode;

        static BinarySerializer()
        {
            BinarySerializer.VariantTypesByTypeCode = new EBI[]
            {
				EBI.N, EBI.O, EBI.U, EBI.T, EBI.IU, EBI.W, EBI.X, EBI.I, EBI.H, EBI.R,
				EBI.C, EBI.NU, EBI.UU, EBI.Q, EBI.V, EBI.J, EBI.D, EBI.BU, EBI.Z, EBI.GU,
				EBI.GU, EBI.QU
			};
        }

        /// <summary>
        /// Peeks for an error record: four 0xFF bytes followed by a length-prefixed message, which
        /// is returned as an Exception. The finally block restores the position whether or not a
        /// record was found, so the caller reads the same bytes again and must skip a record
        /// itself. Returns null when fewer than four bytes remain or the marker is absent. Read as
        /// an Int32 the marker is -1, which no count or string length check here accepts.
        /// </summary>
        internal static Exception ReadException(Stream stream)
        {
            long position = stream.Position;
            try
            {
                byte[] array = new byte[4];
                if (4 == stream.Read(array, 0, 4))
                {
                    if (array[0] == 255
                        && array[1] == 255
                        && array[2] == 255
                        && array[3] == 255
                        )
                    {
                        return new Exception(BinarySerializer.ReadStringValue(stream));
                    }
                }
            }
            finally
            {
                stream.Position = position;
            }
            return null;
        }

        internal static bool ReadBoolean(Stream stream)
        {
            return stream.ReadByte() != 0;
        }

        internal static byte ReadByte(Stream stream)
        {
            return (byte)stream.ReadByte();
        }

        /// <summary>
        /// Every non-positive OA date comes back as FromOADate(0.0); ReadVariant then turns exactly
        /// that value into DBNull.
        /// </summary>
        internal static DateTime ReadDateTime(Stream stream)
        {
            double num = BinarySerializer.ReadDouble(stream);
            return (num <= 0.0) ? DateTime.FromOADate(0.0) : DateTime.FromOADate(num);
        }

        /// <summary>
        /// BitConverter uses the platform's byte order, the same as Write(double), so the two must
        /// run on machines of the same endianness.
        /// </summary>
        internal static double ReadDouble(Stream stream)
        {
            byte[] array = new byte[8];
            int num = stream.Read(array, 0, 8);
            return BitConverter.ToDouble(array, 0);
        }

        /// <summary>
        /// Rebuilds the decimal from the four Int32 parts (lo, mid, hi, flags) that Write(decimal)
        /// copied out as raw memory; new decimal(int[]) throws ArgumentException when the flags
        /// part is not valid. WriteVariant never emits tag EBI.J, so only a stream that carries
        /// that tag reaches this path.
        /// </summary>
        internal static decimal ReadDecimal(Stream stream)
        {
            byte[] array = new byte[16];
            int num = stream.Read(array, 0, 16);
            int[] bits = new int[4];
            System.Buffer.BlockCopy(array, 0, bits, 0, 16);
            decimal result = new decimal(bits);
            return result;
        }

        internal static float ReadSingle(Stream stream)
        {
            byte[] array = new byte[4];
            int num = stream.Read(array, 0, 4);
            return BitConverter.ToSingle(array, 0);
        }

        /// <summary>
        /// Assembles the bytes little-endian: the first four form bits 0 to 31 and the last four
        /// are shifted up by 32. So bytes 01 00 00 00 02 00 00 00 give 0x0000000200000001. The long
        /// casts keep the shifts from overflowing an int.
        /// </summary>
        internal static long ReadInt64(Stream stream)
        {
            byte[] array = new byte[8];
            int num = stream.Read(array, 0, 8);
            return (array[0] | ((long)array[1] << 8) | ((long)array[2] << 16) | ((long)array[3] << 24)) |
				((array[4] | ((long)array[5] << 8) | ((long)array[6] << 16) | ((long)array[7] << 24)) << 32);
        }

        /// <summary>
        /// Guid(byte[]) expects the same layout that ToByteArray produces in Write(Guid), so the
        /// value round-trips.
        /// </summary>
        private static object ReadGuid(Stream stream)
        {
            byte[] array = new byte[16];
            int num = stream.Read(array, 0, 16);
            Guid g = new Guid(array);
            return g;
        }

        /// <summary>
        /// Reads the clock time as an OA date, then an Int16 offset in minutes, in the order
        /// Write(DateTimeOffset) uses; for example, -300 gives an offset of minus five hours. The
        /// DateTimeOffset constructor throws when the offset lies outside plus or minus 14 hours.
        /// </summary>
        private static object ReadDateTimeOffset(Stream stream)
        {
            double num = BinarySerializer.ReadDouble(stream);
            DateTime dateTime = (num <= 0.0) ? DateTime.FromOADate(0.0) : DateTime.FromOADate(num);
            short offset = BinarySerializer.ReadInt16(stream);
            DateTimeOffset value = new DateTimeOffset(dateTime, TimeSpan.FromMinutes((double)offset));
            return value;
        }

        /// <summary>
        /// Little-endian: bytes 01 02 00 00 give 0x0201 = 513. The top byte shifted by 24 lands on
        /// the sign bit, so FF FF FF FF gives -1.
        /// </summary>
        internal static int ReadInt32(Stream stream)
        {
            byte[] array = new byte[4];
            int num = stream.Read(array, 0, 4);
            return array[0] | array[1] << 8 | array[2] << 16 | array[3] << 24;
        }

        internal static sbyte ReadSByte(Stream stream)
        {
            return (sbyte)stream.ReadByte();
        }

        internal static short ReadInt16(Stream stream)
        {
            byte[] array = new byte[2];
            int num = stream.Read(array, 0, 2);
            return (short)(array[0] | array[1] << 8);
        }

        /// <summary>
        /// Used for the two-byte tag at the start of every variant.
        /// </summary>
        internal static ushort ReadUInt16(Stream stream)
        {
            byte[] array = new byte[2];
            int num = stream.Read(array, 0, 2);
            return (ushort)(array[0] | array[1] << 8);
        }

        /// <summary>
        /// Reads an Int32 byte count, then that many UTF-8 bytes. A count of 0 yields the empty
        /// string, which is also what a null passed to Write(string) reads back as. A negative
        /// count, or one larger than the whole stream, throws FormatException before the buffer is
        /// allocated, so the allocation can never exceed the stream size.
        /// </summary>
        internal static string ReadString(Stream stream)
        {
            string result = "";
            int num = BinarySerializer.ReadInt32(stream);
            if (num != 0)
            {
                if (num > stream.Length || num < 0)
                {
                    throw new FormatException(WEB.U(236744));
                }
                byte[] array = new byte[num];
                int num2 = stream.Read(array, 0, num);
                result = Encoding.UTF8.GetString(array, 0, num);
            }
            return result;
        }

        /// <summary>
        /// Same layout and checks as ReadString; ReadVariant and ReadException use this one for
        /// string values.
        /// </summary>
        internal static string ReadStringValue(Stream stream)
        {
            string result = "";
            int num = BinarySerializer.ReadInt32(stream);
            if (num != 0)
            {
                if (num > stream.Length || num < 0)
                {
                    throw new FormatException(WEB.U(236744));
                }
                byte[] array = new byte[num];
                int num2 = stream.Read(array, 0, num);
                result = Encoding.UTF8.GetString(array, 0, num);
            }
            return result;
        }

        /// <summary>
        /// Reads a tag and dispatches on it. Array tags come back as byte[] for tag 8209 and as an
        /// object[] of separately tagged elements for any other array tag, whatever the element
        /// type was when written; an int[] therefore reads back as object[]. Each scalar tag maps
        /// to one reader, and an unknown tag throws with the tag in the message.
        /// </summary>
        internal static object ReadVariant(Stream stream)
        {
            EBI variantType = (EBI)BinarySerializer.ReadUInt16(stream);
            if ((variantType & EBI.VU) == EBI.VU)
            {
                if (variantType == (EBI)8209)
                {
                    return BinarySerializer.ReadByteArray(stream);
                }
                return BinarySerializer.ReadVariantArray(stream);
            }
            else
            {
                switch (variantType)
                {
                    case EBI.N:
                    // These tags carry no payload bytes, matching WriteVariant, which writes only
                    // the tag for them.
                    case EBI.Y:
                        return null;
                    // GetVariantTypeOfValue also gives EBI.U for null, so a null written by
                    // WriteVariant reads back as DBNull rather than null.
                    case EBI.U:
                        return DBNull.Value;
                    case EBI.I:
                        return BinarySerializer.ReadInt16(stream);
                    case EBI.T:
                        return BinarySerializer.ReadBoolean(stream);
                    // The char was written as a single byte, so only values up to 255 survive: 'A'
                    // (65) round-trips, while a higher char keeps only its low byte.
                    case EBI.IU:
                        return (char)BinarySerializer.ReadByte(stream);
                    case EBI.Q:
                        return BinarySerializer.ReadSingle(stream);
                    case EBI.V:
                    case EBI.G:
                        return BinarySerializer.ReadDouble(stream);
                    case EBI.J:
                        return BinarySerializer.ReadDecimal(stream);
                    case EBI.D:
                        {
                            DateTime dateTime = BinarySerializer.ReadDateTime(stream);
                            if (dateTime == DateTime.FromOADate(0.0))
                            {
                                return DBNull.Value;
                            }
                            return dateTime;
                        }
                    case EBI.Z:
                        return BinarySerializer.ReadStringValue(stream);
                    case EBI.C:
                        // The Int32 bit pattern is reinterpreted unchecked, so a stored -1 comes
                        // back as uint.MaxValue, matching how WriteVariant wrote it.
                        return (uint)BinarySerializer.ReadInt32(stream);
                    case EBI.R:
                        return BinarySerializer.ReadInt32(stream);
                    case EBI.W:
                        return BinarySerializer.ReadSByte(stream);
                    case EBI.X:
                        return BinarySerializer.ReadByte(stream);
                    case EBI.H:
                        return BinarySerializer.ReadUInt16(stream);
                    case EBI.UU:
                        return (ulong)BinarySerializer.ReadInt64(stream);
                    case EBI.NU:
                        return BinarySerializer.ReadInt64(stream);
                    case EBI.BU:
                        return BinarySerializer.ReadGuid(stream);
                    case EBI.QU:
                        return BinarySerializer.ReadDateTimeOffset(stream);
                    default:
                        throw new Exception(string.Format(WEB.U(236855), variantType));
                }
            }
        }

        /// <summary>
        /// Checking the count against the stream length is sound because each element needs at
        /// least its two-byte tag. Each element is read with its own tag and may itself be an
        /// array.
        /// </summary>
        internal static object[] ReadVariantArray(Stream stream)
        {
            int num = BinarySerializer.ReadInt32(stream);
            if (num > stream.Length || num < 0)
            {
                throw new FormatException(WEB.U(236912));
            }
            object[] array = new object[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = BinarySerializer.ReadVariant(stream);
            }
            return array;
        }

        /// <summary>
        /// ReadVariant has already consumed tag 8209; what follows is an Int32 count and that many
        /// raw bytes.
        /// </summary>
        internal static object ReadByteArray(Stream stream)
        {
            int num = BinarySerializer.ReadInt32(stream);
            if (num > stream.Length || num < 0)
            {
                throw new FormatException(WEB.U(236912));
            }
            byte[] array = new byte[num];
            int num2 = stream.Read(array, 0, num);
            return array;
        }

        internal static byte ReadColumnType(Stream stream)
        {
            return (byte)stream.ReadByte();
        }

        /// <summary>
        /// Unlike ReadVariantArray, this also rejects a count equal to the stream length. A count
        /// of 0 yields an empty array, and values is replaced with a new array rather than filled.
        /// </summary>
        internal static void ReadStringArray(Stream stream, ref string[] values)
        {
            int num = BinarySerializer.ReadInt32(stream);
            if (num >= stream.Length || num < 0)
            {
                throw new FormatException(WEB.U(236912));
            }
            values = new string[num];
            for (int i = 0; i < num; i++)
            {
                values[i] = BinarySerializer.ReadString(stream);
            }
        }

        /// <summary>
        /// Reads one table row as WriteValues writes it: an Int32 count, then that many tagged
        /// values.
        /// </summary>
        internal static void ReadObjectArray(Stream stream, out object[] values)
        {
            int num = BinarySerializer.ReadInt32(stream);
            if (num >= stream.Length || num < 0)
            {
                throw new FormatException(WEB.U(236912));
            }
            values = new object[num];
            for (int i = 0; i < num; i++)
            {
                values[i] = BinarySerializer.ReadVariant(stream);
            }
        }

        /// <summary>
        /// Each element is a bare four-byte Int32 with no tag.
        /// </summary>
        internal static void ReadInt32Array(Stream stream, out int[] values)
        {
            int num = BinarySerializer.ReadInt32(stream);
            if (num >= stream.Length || num < 0)
            {
                throw new FormatException(WEB.U(236912));
            }
            values = new int[num];
            for (int i = 0; i < num; i++)
            {
                values[i] = BinarySerializer.ReadInt32(stream);
            }
        }

        /// <summary>
        /// Only the OA date double is stored, so the DateTime's Kind is not kept.
        /// </summary>
        internal static void Write(Stream stream, DateTime value)
        {
            double v = value.ToOADate();
            BinarySerializer.Write(stream, v);
        }

        internal static void Write(Stream stream, TimeSpan value)
        {
            // Only hours, minutes and seconds are kept; the sign, days and fractions of a second
            // are dropped, and it reads back as a DateTime.
            value = value.Duration();
            // Anchoring at the OA zero day makes the stored value the fraction of a day; for
            // example, 1h30m gives 1.5 / 24 = 0.0625.
            DateTime dateTime = new DateTime(1899, 12, 30, value.Hours, value.Minutes, value.Seconds);
            double v = dateTime.ToOADate();
            BinarySerializer.Write(stream, v);
        }

        internal static void Write(Stream stream, double value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 8);
        }

        /// <summary>
        /// decimal.GetBits returns lo, mid, hi and flags. BlockCopy writes them as raw memory, so
        /// the byte order follows the platform, like Write(double) and unlike the integer writers
        /// here.
        /// </summary>
        internal static void Write(Stream stream, decimal value)
        {
            byte[] array = new byte[16];
            int[] bits = decimal.GetBits(value);
            System.Buffer.BlockCopy(bits, 0, array, 0, 16);
            stream.Write(array, 0, 16);
        }

        internal static void Write(Stream stream, float value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        /// <summary>
        /// Writes the least significant byte first, the order ReadInt64 reassembles; 0x0102 becomes
        /// 02 01 00 00 00 00 00 00.
        /// </summary>
        internal static void Write(Stream stream, long value)
        {
            byte[] buffer = new byte[]
            {
                (byte)(value & 255L),
                (byte)(value >> 8 & 255L),
                (byte)(value >> 16 & 255L),
                (byte)(value >> 24 & 255L),
                (byte)(value >> 32 & 255L),
                (byte)(value >> 40 & 255L),
                (byte)(value >> 48 & 255L),
                (byte)(value >> 56 & 255L)
            };
            stream.Write(buffer, 0, 8);
        }

        private static void Write(Stream stream, Guid value)
        {
            stream.Write(value.ToByteArray(), 0, 16);
        }

        /// <summary>
        /// Stores the clock time (value.DateTime) and the offset in whole minutes. The cast
        /// truncates TotalMinutes, so an offset of minus five hours is written as -300.
        /// </summary>
        private static void Write(Stream stream, DateTimeOffset value)
        {
            double v = value.DateTime.ToOADate();
            BinarySerializer.Write(stream, v);
            short offset = (short)value.Offset.TotalMinutes;
            BinarySerializer.Write(stream, offset);
        }

        internal static void Write(Stream stream, int value)
        {
            byte[] buffer = new byte[]
            {
                (byte)(value & 255),
                (byte)(value >> 8 & 255),
                (byte)(value >> 16 & 255),
                (byte)(value >> 24 & 255)
            };
            stream.Write(buffer, 0, 4);
        }

        internal static void Write(Stream stream, ushort value)
        {
            byte[] buffer = new byte[]
            {
                (byte)(value & 255),
                (byte)(value >> 8 & 255)
            };
            stream.Write(buffer, 0, 2);
        }

        internal static void Write(Stream stream, short value)
        {
            byte[] buffer = new byte[]
            {
                (byte)(value & 255),
                (byte)(value >> 8 & 255)
            };
            stream.Write(buffer, 0, 2);
        }

        internal static void Write(Stream stream, sbyte value)
        {
            stream.WriteByte((byte)value);
        }

        internal static void Write(Stream stream, bool value)
        {
            stream.WriteByte(Convert.ToByte(value));
        }

        internal static void Write(Stream stream, byte value)
        {
            stream.WriteByte(value);
        }

        /// <summary>
        /// value.Length only decides between empty and non-empty; the prefix is the UTF-8 byte
        /// count, so "é" writes 2 and then two bytes. Both null and "" write a prefix of 0 and read
        /// back as "".
        /// </summary>
        internal static void Write(Stream stream, string value)
        {
            int num = (value == null) ? 0 : value.Length;
            if (num != 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                num = bytes.Length;
                BinarySerializer.Write(stream, num);
                stream.Write(bytes, 0, num);
            }
            else
            {
                BinarySerializer.Write(stream, num);
            }
        }

        /// <summary>
        /// Same encoding as Write(string); WriteVariant uses it for string payloads.
        /// </summary>
        internal static void WriteStringValue(Stream stream, string value)
        {
            int num = (value == null) ? 0 : value.Length;
            if (num != 0)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                num = bytes.Length;
                BinarySerializer.Write(stream, num);
                stream.Write(bytes, 0, num);
            }
            else
            {
                BinarySerializer.Write(stream, num);
            }
        }

        /// <summary>
        /// Every variant tag is stored as two little-endian bytes through Write(ushort).
        /// </summary>
        private static void Write(Stream stream, EBI value)
        {
            BinarySerializer.Write(stream, (ushort)value);
        }

        /// <summary>
        /// Takes the tag from the runtime type, writes it, then writes the payload in the form
        /// ReadVariant expects for that tag. Array tags go whole to WriteByteArray or
        /// WriteVariantArray, which write their own tags. A type with no case here, such as a plain
        /// class, throws only after its tag has been written to the stream.
        /// </summary>
        internal static void WriteVariant(Stream stream, object value)
        {
            EBI variantType = BinarySerializer.GetVariantType(value);
            if ((variantType & EBI.VU) == EBI.VU)
            {
                if (variantType == (EBI)8209)
                {
                    BinarySerializer.WriteByteArray(stream, value);
                    return;
                }
                BinarySerializer.WriteVariantArray(stream, value);
                return;
            }
            else
            {
                // A decimal is written with tag EBI.V as a double, so it reads back as a double
                // with double precision.
                if (variantType == EBI.J)
                {
                    BinarySerializer.Write(stream, EBI.V);
                    BinarySerializer.Write(stream, Convert.ToDouble(value));
                    return;
                }
                BinarySerializer.Write(stream, variantType);
                switch (variantType)
                {
                    // null (EBI.U), DBNull (EBI.U) and the other no-payload tags are complete once
                    // the tag is written.
                    case EBI.N:
                    case EBI.U:
                    case EBI.Y:
                        return;
                    case EBI.I:
                        BinarySerializer.Write(stream, (short)value);
                        return;
                    case EBI.T:
                        BinarySerializer.Write(stream, (bool)value);
                        return;
                    case EBI.IU:
                        BinarySerializer.Write(stream, (byte)(char)value);
                        return;
                    case EBI.Q:
                        BinarySerializer.Write(stream, (float)value);
                        return;
                    case EBI.V:
                    case EBI.G:
                        BinarySerializer.Write(stream, (double)value);
                        return;
                    case EBI.D:
                        // TimeSpan shares tag EBI.D with DateTime, so it reads back as a DateTime
                        // on the OA zero day.
                        if (value.GetType() == typeof(TimeSpan))
                        {
                            BinarySerializer.Write(stream, (TimeSpan)value);
                            return;
                        }
                        BinarySerializer.Write(stream, (DateTime)value);
                        return;
                    case EBI.Z:
                        BinarySerializer.WriteStringValue(stream, value as string);
                        return;
                    case EBI.R:
                    case EBI.C:
                        // A uint is written as its Int32 bit pattern, which ReadVariant reverses
                        // for EBI.C; an int is written unchanged.
                        BinarySerializer.Write(stream, value is uint ? unchecked((int)(uint)value) : (int)value);
                        return;
                    case EBI.W:
                        BinarySerializer.Write(stream, (sbyte)value);
                        return;
                    case EBI.X:
                        BinarySerializer.Write(stream, (byte)value);
                        return;
                    case EBI.H:
                        BinarySerializer.Write(stream, (ushort)value);
                        return;
                    case EBI.UU:
                        BinarySerializer.Write(stream, (long)((ulong)value));
                        return;
                    case EBI.NU:
                        BinarySerializer.Write(stream, (long)value);
                        return;
                    case EBI.BU:
                        BinarySerializer.Write(stream, (Guid)value);
                        return;
                    case EBI.QU:
                        BinarySerializer.Write(stream, (DateTimeOffset)value);
                        return;
                    default:
                        throw new Exception(string.Format(WEB.U(236855), BinarySerializer.GetVariantType(value)));
                }
            }
        }

        /// <summary>
        /// Writes the array tag, the Int32 length, and then each element through WriteVariant with
        /// its own tag. GetVariantType already sets bit 8192 for arrays, so ORing it again changes
        /// nothing. GetValue(i) takes a single index, so the array must be one-dimensional.
        /// </summary>
        internal static void WriteVariantArray(Stream stream, object value)
        {
            Array obj = value as Array;

            int num = obj.Length;
            BinarySerializer.Write(stream, (EBI)(8192 | (int)(BinarySerializer.GetVariantType(value))));
            BinarySerializer.Write(stream, num);
            for (int i = 0; i < obj.Length; i++)
            {
                BinarySerializer.WriteVariant(stream, obj.GetValue(i));
            }
        }

        /// <summary>
        /// Tag 8209, an Int32 length, then the raw bytes with no per-element tags, which is what
        /// ReadByteArray expects once ReadVariant has consumed the tag.
        /// </summary>
        internal static void WriteByteArray(Stream stream, object value)
        {
            byte[] obj = value as byte[];

            int num = obj.Length;
            BinarySerializer.Write(stream, (EBI)8209);
            BinarySerializer.Write(stream, num);
            stream.Write(obj, 0, num);
        }

        internal static void WriteColumnType(Stream stream, byte value)
        {
            BinarySerializer.Write(stream, value);
        }

        /// <summary>
        /// A null array writes a count of 0 and reads back as an empty array; null elements read
        /// back as "".
        /// </summary>
        internal static void WriteStrings(string[] values, Stream stream)
        {
            BinarySerializer.Write(stream, (values != null) ? values.Length : 0);
            for (int i = 0; values != null && i < values.Length; i++)
            {
                BinarySerializer.Write(stream, values[i]);
            }
        }

        /// <summary>
        /// Row layout that ReadObjectArray reads: an Int32 count, then one tagged variant per
        /// value.
        /// </summary>
        internal static void WriteValues(object[] values, Stream stream)
        {
            BinarySerializer.Write(stream, (values != null) ? values.Length : 0);
            for (int i = 0; values != null && i < values.Length; i++)
            {
                BinarySerializer.WriteVariant(stream, values[i]);
            }
        }

        internal static EBI GetVariantType(object value)
        {
            return BinarySerializer.GetVariantTypeOfValue(value);
        }

        /// <summary>
        /// null maps to EBI.U, which ReadVariant turns into DBNull.
        /// </summary>
        internal static EBI GetVariantTypeOfValue(object value)
        {
            return (value != null) ? BinarySerializer.GetVariantType(value.GetType()) : EBI.U;
        }

        /// <summary>
        /// Looks up the TypeCode table first and inspects the type further only when that gives
        /// EBI.O. TimeSpan shares EBI.D with DateTime. An array gets 8192 ORed onto its element
        /// type's tag, computed recursively, so int[] becomes 8192 | EBI.R. Arrays of arrays stay
        /// at 8204, and a null type gives EBI.N.
        /// </summary>
        internal static EBI GetVariantType(Type type)
        {
            if (type == null)
            {
                return EBI.N;
            }
            EBI variantType = BinarySerializer.VariantTypesByTypeCode[(int)Type.GetTypeCode(type)];
            if (variantType == EBI.O)
            {
                if (type.Equals(typeof(DateTime)))
                {
                    variantType = EBI.D;
                }
                else
                {
                    if (type.Equals(typeof(TimeSpan)))
                    {
                        variantType = EBI.D;
                    }
                    else
                    {
                        if (type.Equals(typeof(Guid)))
                        {
                            variantType = EBI.BU;
                        }
                        else
                        {
                            if (type.Equals(typeof(DateTimeOffset)))
                            {
                                variantType = EBI.QU;
                            }
                            else
                            {
                                if (type.IsArray)
                                {
                                    variantType = (EBI)8204;
                                    if (type.HasElementType)
                                    {
                                        Type elementType = type.GetElementType();
                                        if (!elementType.IsArray)
                                        {
                                            variantType = (EBI)(8192 | (int)BinarySerializer.GetVariantType(type.GetElementType()));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return variantType;
        }

        /// <summary>
        /// The leading count is the number of strings, twice the number of entries, as
        /// WriteHashtable writes it; hence the step of 2. Pairs whose key or value is empty are
        /// read and dropped, and a repeated key makes Hashtable.Add throw ArgumentException.
        /// </summary>
        internal static void ReadHashtable(Stream stream, Hashtable table)
        {
            for (int count = BinarySerializer.ReadInt32(stream), i = 0; i < count; i += 2)
            {
                string key = BinarySerializer.ReadString(stream);
                string text = BinarySerializer.ReadString(stream);
                if (key != "")
                {
                    if (text != "")
                    {
                        table.Add(key, text);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout and filtering as ReadHashtable; ListDictionary.Add also throws on a repeated
        /// key.
        /// </summary>
        internal static void ReadListDictionary(Stream stream, ListDictionary dictionary)
        {
            for (int count = BinarySerializer.ReadInt32(stream), i = 0; i < count; i += 2)
            {
                string key = BinarySerializer.ReadString(stream);
                string text = BinarySerializer.ReadString(stream);
                if (key != "")
                {
                    if (text != "")
                    {
                        dictionary.Add(key, text);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout and filtering as ReadHashtable, but the string count is bounded by the
        /// stream length and repeated keys are kept in order. Math.Max keeps the new capacity at or
        /// above Count, because setting Capacity below Count throws.
        /// </summary>
        internal static void ReadKeyValuePairs(Stream stream, List<KeyValuePair<string, string>> pairs)
        {
            int num = BinarySerializer.ReadInt32(stream);
            if (num > stream.Length || num < 0)
            {
                throw new FormatException(WEB.U(236912));
            }
            pairs.Capacity = Math.Max(num, pairs.Count);
            for (int i = 0; i < num; i += 2)
            {
                string key = BinarySerializer.ReadString(stream);
                string text = BinarySerializer.ReadString(stream);
                if (key != "")
                {
                    if (text != "")
                    {
                        pairs.Add(new KeyValuePair<string, string>(key, text));
                    }
                }
            }
        }

        internal static void WriteHashtable(Hashtable table, Stream stream)
        {
            // Writing Count * 2 lets readers step by two. Keys and values are written as their
            // ToString text, so every entry reads back as a pair of strings.
            BinarySerializer.Write(stream, table.Count * 2);
            IDictionaryEnumerator enumerator = table.GetEnumerator();
            while (enumerator.MoveNext())
            {
                BinarySerializer.Write(stream, enumerator.Key.ToString());
                BinarySerializer.Write(stream, enumerator.Value.ToString());
            }
        }

        internal static void WriteListDictionary(ListDictionary dictionary, Stream stream)
        {
            BinarySerializer.Write(stream, dictionary.Count * 2);
            IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
            while (enumerator.MoveNext())
            {
                BinarySerializer.Write(stream, enumerator.Key.ToString());
                BinarySerializer.Write(stream, enumerator.Value.ToString());
            }
        }

        internal static void WriteTable(BBI source, Stream stream)
        {
            BinarySerializer.Write(stream, source.V());
            if (source.G())
            {
                BinarySerializer.Write(stream, 0);
            }
            else
            {
                int num = source.D();
                BinarySerializer.Write(stream, num);
                for (int i = 0; i < num; i++)
                {
                    VBI column;
                    source.R(i, out column);
                    BinarySerializer.Write(stream, column.N);
                    BinarySerializer.WriteColumnType(stream, column.U);
                    BinarySerializer.Write(stream, column.I);
                    BinarySerializer.Write(stream, column.R);
                    BinarySerializer.Write(stream, column.Q);
                    BinarySerializer.Write(stream, column.V);
                    BinarySerializer.Write(stream, column.G);
                    BinarySerializer.Write(stream, column.D);
                }
                source.U();

                int num2 = source.Z();
                BinarySerializer.Write(stream, num2);
                object[] array = new object[num];
                for (int i = 0; i < num2; i++)
                {
                    source.Q(i, ref array);
                    BinarySerializer.WriteValues(array, stream);
                }
                source.I();
            }
        }

        internal static void ReadTable(Stream stream, RBI target)
        {
            target.V(BinarySerializer.ReadString(stream));
            // Besides the cap, the check below requires at least 8 unread bytes per column: at
            // position 20, a count of 100 needs a stream of at least 820 bytes.
            int columnCount = BinarySerializer.ReadInt32(stream);

            // explicit set a maximum number of columns
            // a FAT column take 4+64+4+4+4+1+1+4 = 86bytes binary serialized,
            // 10'000 columns should never occurs the binary data takes 860 kbytes.
            // if bigger than 10'000 columns then a data exception is raised. 
            if (columnCount > 10000 ||
                ((8L * columnCount) + stream.Position) > stream.Length)
            {
                throw new DataException(string.Format(WEB.U(237011), columnCount));
            }

            if (columnCount != 0)
            {
                target.G(columnCount);
                for (int i = 0; i < columnCount; i++)
                {
                    VBI column;
                    column.N = BinarySerializer.ReadString(stream);
                    column.U = BinarySerializer.ReadColumnType(stream);
                    column.I = BinarySerializer.ReadInt32(stream);
                    column.R = BinarySerializer.ReadString(stream);
                    column.Q = BinarySerializer.ReadInt32(stream);
                    column.V = BinarySerializer.ReadBoolean(stream);
                    column.G = BinarySerializer.ReadBoolean(stream);
                    column.D = BinarySerializer.ReadString(stream);
                    target.U(i, column);
                }

                target.R();

                int rowCount = BinarySerializer.ReadInt32(stream);
                // Requires at least one unread byte per cell: 50 rows of 4 columns at position 300
                // need a stream of at least 500 bytes. The long cast keeps rowCount * columnCount
                // from overflowing int.
                if ((rowCount * (long)columnCount + stream.Position) > stream.Length)
                {
                    throw new DataException(string.Format(WEB.U(237058), rowCount));
                }
                target.D(rowCount);
                for (int i = 0; i < rowCount; i++)
                {
                    object[] values;
                    // Each row carries its own value count, which ReadObjectArray checks against
                    // the stream length.
                    BinarySerializer.ReadObjectArray(stream, out values);
                    target.I(i, values);
                }

                target.Q();
            }
        }

        /// <summary>
        /// Writes every table of the set back to back with no table count or separator, which is
        /// why Deserialize(Stream, DataSet) reads until the end of the stream. Returns without
        /// writing, and without closing the stream, when the set is null or has no tables or when
        /// the stream is null or not writable. Unless keepOpen is true, the stream is flushed and
        /// closed in finally, even when writing throws.
        /// </summary>
        internal static void Serialize(DataSet dataSet, Stream stream, bool keepOpen = false)
        {
            if (dataSet == null)
            {
                return;
            }
            if (dataSet.Tables.Count < 1)
            {
                return;
            }
            if (stream == null)
            {
                return;
            }
            if (!stream.CanWrite)
            {
                return;
            }
            try
            {
                IEnumerator enumerator = dataSet.Tables.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        DataTable table = (DataTable)enumerator.Current;
                        BinarySerializer.WriteTable(new DataTableSource(table), stream);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (!keepOpen)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Same guards and closing behaviour as the DataSet overload, for a single table.
        /// </summary>
        internal static void Serialize(DataTable table, Stream stream, bool keepOpen = false)
        {
            if (table == null)
            {
                return;
            }
            if (stream == null)
            {
                return;
            }
            if (!stream.CanWrite)
            {
                return;
            }
            try
            {
                BinarySerializer.WriteTable(new DataTableSource(table), stream);
            }
            finally
            {
                if (!keepOpen)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Writes one tagged value, so a null value is stored as EBI.U; closes the stream the same
        /// way as the other overloads.
        /// </summary>
        internal static void Serialize(object value, Stream stream, bool keepOpen = false)
        {
            if (stream == null)
            {
                return;
            }
            if (!stream.CanWrite)
            {
                return;
            }
            try
            {
                BinarySerializer.WriteVariant(stream, value);
            }
            finally
            {
                if (!keepOpen)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// The DataTableTarget constructor empties the table's rows and columns before anything is
        /// read into it.
        /// </summary>
        internal static void Deserialize(Stream stream, DataTable table)
        {
            BinarySerializer.ReadTable(stream, new DataTableTarget(table));
        }

        internal static void Deserialize(Stream stream, DataSet dataSet)
        {
            // Adds a new table for each table record until the position reaches the length. This
            // relies on Position and Length, so the stream must support seeking, and a record
            // written with no columns still adds an empty table.
            while (stream.Position < stream.Length)
            {
                BinarySerializer.ReadTable(stream, new DataTableTarget(dataSet.Tables.Add()));
            }
        }

        /// <summary>
        /// Reads an Int32 count, then name and value pairs. Each name is matched to a public
        /// property of the target's runtime type, or failing that a public field. Unknown names and
        /// read-only properties are skipped, but their value has already been read, so the stream
        /// stays aligned. Enum members take the value through Enum.ToObject and others through
        /// Convert.ChangeType, which throws when the value cannot be converted, for example DBNull
        /// into an int.
        /// </summary>
        internal static void ReadProperties(Stream stream, object target)
        {
            Type type = target.GetType();
            for (int num = BinarySerializer.ReadInt32(stream), i = 0; i < num; i++)
            {
                string name = BinarySerializer.ReadString(stream);
                object value = BinarySerializer.ReadVariant(stream);
                PropertyInfo property = type.GetProperty(name);
                if (property != null)
                {
                    if (property.CanWrite)
                    {
                        if (property.PropertyType.IsEnum)
                        {
                            property.SetValue(target, Enum.ToObject(property.PropertyType, value), null);
                        }
                        else
                        {
                            property.SetValue(target, Convert.ChangeType(value, property.PropertyType, null), null);
                        }
                    }
                }
                else
                {
                    FieldInfo field = type.GetField(name);
                    if (field != null)
                    {
                        if (field.FieldType.IsEnum)
                        {
                            field.SetValue(target, Enum.ToObject(field.FieldType, value));
                        }
                        else
                        {
                            field.SetValue(target, Convert.ChangeType(value, field.FieldType));
                        }
                    }
                }
            }
        }
    }
}
