/*
 * Reads and writes a tagged binary format for single values, arrays, string dictionaries, tables,
 * data sets and the public members of objects, and loads tables into System.Data. Each value is a
 * 16-bit type code, chosen by MapType from the runtime type, followed by its payload. ReadValue
 * switches on the same codes, so the cases in Write(object) and ReadValue must stay paired. A
 * table is its name, its column descriptions, a row count and one object array per row. WriteTable
 * pulls these from an XHA source and ReadTable pushes them into a KHA target, such as
 * DataTableLoader; a data set is several tables written back to back and read until the stream
 * ends.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Data;
using System.IO;

namespace A
{
    /// <summary>
    /// KHA target that turns ReadTable's callbacks into columns and rows of one DataTable.
    /// ReadTable calls U with the name, then R, then H once per column, then V and I, then Y once
    /// per row, and finally Q.
    /// </summary>
    internal sealed class DataTableLoader : KHA
    {
        internal DataTable table;
        /// <summary>
        /// Wipes the table's rows and columns. Y adds rows by position, so any column left over
        /// from earlier would shift every value read from the stream into the wrong column.
        /// </summary>
        internal DataTableLoader(DataTable target)
        {
            table = target;
            table.Clear();
            table.Rows.Clear();
            table.Columns.Clear();
        }
        /// <summary>
        /// Creates one DataColumn from a column description read by ReadTable. The index argument
        /// is not used, because columns are appended in the order they arrive.
        /// </summary>
        public void H(int index, LHA column)
        {
            DataColumn dataColumn = AddColumn(column.H, column.fwv);
            // A MaxLength is set only when the stream carries a positive value; zero or a negative
            // value leaves the column's default.
            if (column.fww > 0)
            {
                dataColumn.MaxLength = column.fww;
            }
            dataColumn.ReadOnly = column.fwz;
            dataColumn.Caption = column.Y;
            ((Hashtable)dataColumn.ExtendedProperties).Add((object)XFY.H(234439), (object)column.fwy);
            ((Hashtable)dataColumn.ExtendedProperties).Add((object)XFY.H(234454), (object)column.fwx);
            ((Hashtable)dataColumn.ExtendedProperties).Add((object)XFY.H(234479), (object)column.V);
        }
        /// <summary>
        /// Maps the stream's column type byte to a CLR type, for example 4 gives an int column and
        /// 8 gives a DateTimeOffset column. DataColumnCollection.Add throws if the name is already
        /// taken in this table.
        /// </summary>
        public DataColumn AddColumn(string name, byte columnType)
        {
            byte type = columnType;
            switch (type)
            {
                case 1:
                    return table.Columns.Add(name, typeof(bool));
                case 2:
                    return table.Columns.Add(name, typeof(string));
                case 3:
                    return table.Columns.Add(name, typeof(DateTime));
                case 4:
                    return table.Columns.Add(name, typeof(int));
                case 5:
                    return table.Columns.Add(name, typeof(double));
                case 6:
                    return table.Columns.Add(name, typeof(byte[]));
                case 8:
                    return table.Columns.Add(name, typeof(DateTimeOffset));
                // Bytes 0, 7 and anything above 8 fall back to a string column, so an unknown
                // column type still loads.
                default:
                    return table.Columns.Add(name, typeof(string));
            }
        }
        public void Y(int index, object[] values)
        {
            // DataRowCollection.Add(object[]) assigns values by column position, so the array
            // order must follow the column order from H. An array longer than the column count
            // makes Add throw.
            table.Rows.Add(values);
        }
        /// <summary>
        /// No work is needed between the column section and the row section.
        /// </summary>
        public void V()
        {
        }
        public void Q()
        {
            // Marks every loaded row Unchanged, so the freshly read rows are not reported as
            // pending additions.
            table.AcceptChanges();
        }
        public void U(string name)
        {
            // A null or empty name keeps the existing TableName, such as the default name that
            // DataTableCollection.Add() gives in ReadDataSet.
            if (!string.IsNullOrEmpty(name))
            {
                table.TableName = name;
            }
        }
        /// <summary>
        /// The counts are not used to pre-size the table; these empty bodies only satisfy KHA.
        /// </summary>
        public void R(int columnCount)
        {
        }
        public void I(int rowCount)
        {
        }
    }
    internal static class BinaryStreamSerializer
    {
        internal const string IDispatchNotSupportedMessage = "IDispatch marshaling not supported {0}";
        internal const string InvalidBinaryFormatMessage = "Invalid binary format";
        internal const string InvalidArrayDimCountMessage = "Invalid var array dim count {0}";
        internal const string UnsupportedVariantTypeMessage = "Unsupported variant type {0}";
        internal const string VariantNotArrayMessage = "Variant is not array {0}";
        public const int Code0 = 0;
        public const int Code1 = 1;
        public const int Code2 = 2;
        public const int Code3 = 3;
        public const int Code4 = 4;
        public const int Code5 = 5;
        public const int Code6 = 6;
        public const int Code7 = 7;
        /// <summary>
        /// Indexed by the integer value of System.TypeCode. Filled once by the static constructor
        /// and only read afterwards, in MapType.
        /// </summary>
        internal static THA[] TypeCodeMap;
        static BinaryStreamSerializer()
        {
            // Twenty-two slots cover every TypeCode value. Slot 0 is never assigned and keeps the
            // default THA value. Example: TypeCode.Int32 is 9, so an int maps to THA.Q, which
            // ReadValue reads back with ReadInt32.
            THA[] map = new THA[22];
            map[1] = THA.X;
            map[2] = THA.Y;
            map[3] = THA.O;
            map[4] = THA.AH;
            map[5] = THA.G;
            map[6] = THA.T;
            map[7] = THA.V;
            map[8] = THA.Z;
            map[9] = THA.Q;
            map[10] = THA.J;
            map[11] = THA.SH;
            map[12] = THA.HH;
            map[13] = THA.U;
            map[14] = THA.R;
            map[15] = THA.W;
            map[16] = THA.N;
            map[17] = THA.YH;
            map[18] = THA.D;
            map[19] = THA.RH;
            map[20] = THA.RH;
            map[21] = THA.FH;
            TypeCodeMap = map;
        }
        /// <summary>
        /// Looks ahead for an error record: four 0xFF bytes followed by a length-prefixed UTF-8
        /// message. When the record is found, it returns an Exception carrying that message;
        /// otherwise, or when fewer than four bytes remain, it returns null.
        /// </summary>
        internal static Exception ReadError(Stream stream)
        {
            long position = stream.Position;
            try
            {
                byte[] marker = new byte[4];
                if (4 == stream.Read(marker, 0, 4))
                {
                    if (marker[0] == byte.MaxValue && marker[1] == byte.MaxValue && marker[2] == byte.MaxValue && marker[3] == byte.MaxValue)
                    {
                        return new Exception(ReadText(stream));
                    }
                }
            }
            finally
            {
                // The finally block restores the position in every case, including after a found
                // message, so the error record is never consumed and the caller reads from where
                // it was.
                stream.Position = position;
            }
            return null;
        }
        internal static bool ReadBoolean(Stream stream)
        {
            // Any nonzero byte counts as true. A ReadByte result of -1 at the end of the stream
            // also counts as true.
            return !(stream.ReadByte() == 0);
        }
        internal static byte ReadByte(Stream stream)
        {
            return (byte)stream.ReadByte();
        }
        /// <summary>
        /// Reads an OLE Automation date stored as a double. Zero and negative values are both
        /// turned into OA day zero, which ReadValue then reports as DBNull.
        /// </summary>
        internal static DateTime ReadDateTime(Stream stream)
        {
            double value = ReadDouble(stream);
            if (!(value <= 0d))
            {
                return DateTime.FromOADate(value);
            }
            return DateTime.FromOADate(0d);
        }
        internal static double ReadDouble(Stream stream)
        {
            byte[] buffer = new byte[8];
            stream.Read(buffer, 0, 8);
            return BitConverter.ToDouble(buffer, 0);
        }
        internal static decimal ReadDecimal(Stream stream)
        {
            // The 16 bytes are the four ints of decimal.GetBits, the same layout that
            // Write(decimal) produces. The decimal(int[]) constructor throws if the flags int is
            // not valid.
            byte[] buffer = new byte[16];
            stream.Read(buffer, 0, 16);
            int[] bits = new int[4];
            Buffer.BlockCopy((Array)buffer, 0, (Array)bits, 0, 16);
            return new decimal(bits);
        }
        internal static float ReadSingle(Stream stream)
        {
            byte[] buffer = new byte[4];
            stream.Read(buffer, 0, 4);
            return BitConverter.ToSingle(buffer, 0);
        }
        internal static long ReadInt64(Stream stream)
        {
            byte[] buffer = new byte[8];
            stream.Read(buffer, 0, 8);
            // Each byte is widened to long before it is shifted. Shifting an int by 32 or more
            // would wrap the shift count and corrupt the upper four bytes.
            return (long)buffer[0] | (long)buffer[1] << 8 | (long)buffer[2] << 16 | (long)buffer[3] << 24 | (long)buffer[4] << 32 | (long)buffer[5] << 40 | (long)buffer[6] << 48 | (long)buffer[7] << 56;
        }
        private static object ReadGuid(Stream stream)
        {
            byte[] buffer = new byte[16];
            stream.Read(buffer, 0, 16);
            return new Guid(buffer);
        }
        /// <summary>
        /// Reads the same 10-byte layout that Write(DateTimeOffset) writes: 8 bytes of OA date,
        /// then a 16-bit offset in minutes. Zero or negative dates become OA day zero before the
        /// offset is attached.
        /// </summary>
        private static object ReadDateTimeOffset(Stream stream)
        {
            double value = ReadDouble(stream);
            DateTime dateTime = value <= 0d ? DateTime.FromOADate(0d) : DateTime.FromOADate(value);
            short offsetMinutes = ReadInt16(stream);
            DateTimeOffset result = new DateTimeOffset(dateTime, TimeSpan.FromMinutes((double)offsetMinutes));
            return result;
        }
        internal static int ReadInt32(Stream stream)
        {
            byte[] buffer = new byte[4];
            stream.Read(buffer, 0, 4);
            // Little-endian. The last byte lands in the sign bits, so FF FF FF FF reads as -1.
            return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
        }
        internal static sbyte ReadSByte(Stream stream)
        {
            return (sbyte)stream.ReadByte();
        }
        internal static short ReadInt16(Stream stream)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            return (short)(buffer[0] | buffer[1] << 8);
        }
        internal static ushort ReadUInt16(Stream stream)
        {
            byte[] buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            return (ushort)(buffer[0] | buffer[1] << 8);
        }
        /// <summary>
        /// A 32-bit byte count followed by that many UTF-8 bytes. A count of 0 yields "", so a null
        /// or empty string written by Write(string) reads back as "".
        /// </summary>
        internal static string ReadString(Stream stream)
        {
            string result = "";
            int length = ReadInt32(stream);
            if (length != 0)
            {
                // The count is checked against the total stream length, not against the bytes that
                // remain. Any negative count is rejected with FormatException.
                if (length > stream.Length || length < 0)
                {
                    throw new FormatException(XFY.H(234496));
                }
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                result = Encoding.UTF8.GetString(buffer, 0, length);
            }
            return result;
        }
        /// <summary>
        /// Same layout and checks as ReadString; it is the reader for WriteText and for error
        /// messages in ReadError.
        /// </summary>
        internal static string ReadText(Stream stream)
        {
            string result = "";
            int length = ReadInt32(stream);
            if (length != 0)
            {
                if (length > stream.Length || length < 0)
                {
                    throw new FormatException(XFY.H(234496));
                }
                byte[] buffer = new byte[length];
                stream.Read(buffer, 0, length);
                result = Encoding.UTF8.GetString(buffer, 0, length);
            }
            return result;
        }
        /// <summary>
        /// Reads one tagged value. The ushort type code is read first, and its flag bit and switch
        /// case decide how many payload bytes follow.
        /// </summary>
        internal static object ReadValue(Stream stream)
        {
            THA type = (THA)ReadUInt16(stream);
            // Values flagged as arrays are read as a count followed by tagged elements. The only
            // exception is code 8209, which WriteBytes uses for raw byte arrays.
            if ((type & THA.QH) == THA.QH)
            {
                if (type == (THA)8209)
                {
                    return ReadBytes(stream);
                }
                return ReadArray(stream);
            }
            System.DateTime dateTime;
            THA valueType = type;
            switch (valueType)
            {
                case THA.H:
                case THA.C:
                    // These two codes carry no payload and read back as null.
                    return null;
                case THA.Y:
                    // Both null and DBNull are written with this code, so either one reads back as
                    // DBNull.
                    return System.Convert.DBNull;
                case THA.V:
                    return ReadInt16(stream);
                case THA.O:
                    return ReadBoolean(stream);
                case THA.AH:
                    // Only one byte is stored per char, so the char is rebuilt from that single
                    // byte.
                    return (char)ReadByte(stream);
                case THA.U:
                    return ReadSingle(stream);
                case THA.R:
                case THA.I:
                    return ReadDouble(stream);
                case THA.W:
                    // Write(object) sends decimals with the double code, so this 16-byte branch
                    // only reads decimals that some other writer tagged with this code.
                    return ReadDecimal(stream);
                case THA.N:
                    dateTime = ReadDateTime(stream);
                    // A date at or before OA day zero reads as DBNull. A TimeSpan of 00:00:00 is
                    // stored as 0.0, so it also comes back as DBNull.
                    if (dateTime == DateTime.FromOADate(0d))
                    {
                        return System.DBNull.Value;
                    }
                    return dateTime;
                case THA.D:
                    return ReadText(stream);
                case THA.J:
                    // Reinterprets the four bytes: FF FF FF FF, read as -1, becomes 4294967295.
                    return (uint)ReadInt32(stream);
                case THA.Q:
                    return ReadInt32(stream);
                case THA.G:
                    return ReadSByte(stream);
                case THA.T:
                    return ReadByte(stream);
                case THA.Z:
                    return ReadUInt16(stream);
                case THA.HH:
                    return (ulong)ReadInt64(stream);
                case THA.SH:
                    return ReadInt64(stream);
                case THA.YH:
                    return ReadGuid(stream);
                case THA.FH:
                    return ReadDateTimeOffset(stream);
                default:
                    // The message is built from XFY.H with the unknown code inserted.
                    throw new Exception(string.Format(XFY.H(234607), (object)type));
            }
        }
        /// <summary>
        /// Every array comes back as object[] whatever its element type. An int[] written by
        /// WriteArray returns as object[] holding boxed ints, because each element carries its own
        /// code.
        /// </summary>
        internal static object[] ReadArray(Stream stream)
        {
            int count = ReadInt32(stream);
            if (count > stream.Length || count < 0)
            {
                throw new FormatException(XFY.H(234664));
            }
            object[] values = new object[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ReadValue(stream);
            }
            return values;
        }
        /// <summary>
        /// The reader for WriteBytes: a 32-bit length, then the raw bytes. The result is a byte[]
        /// returned as object.
        /// </summary>
        internal static object ReadBytes(Stream stream)
        {
            int length = ReadInt32(stream);
            if (length > stream.Length || length < 0)
            {
                throw new FormatException(XFY.H(234664));
            }
            byte[] buffer = new byte[length];
            stream.Read(buffer, 0, length);
            return buffer;
        }
        internal static byte ReadColumnType(Stream stream)
        {
            return (byte)stream.ReadByte();
        }
        internal static void ReadStringArray(Stream stream, ref string[] values)
        {
            int count = ReadInt32(stream);
            // Here the count must be strictly less than the stream length, and negative counts are
            // rejected. Each entry is read as a length-prefixed string.
            if (count >= stream.Length || count < 0)
            {
                throw new FormatException(XFY.H(234664));
            }
            values = new string[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ReadString(stream);
            }
        }
        internal static void ReadObjectArray(Stream stream, out object[] values)
        {
            // Same bounds rule as ReadStringArray. Each element is a full tagged value, so this is
            // the reader for WriteObjectArray and for table rows.
            int count = ReadInt32(stream);
            if (count >= stream.Length || count < 0)
            {
                throw new FormatException(XFY.H(234664));
            }
            values = new object[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ReadValue(stream);
            }
        }
        internal static void ReadInt32Array(Stream stream, out int[] values)
        {
            // Same bounds rule. Each element is a plain 4-byte int with no type code.
            int count = ReadInt32(stream);
            if (count >= stream.Length || count < 0)
            {
                throw new FormatException(XFY.H(234664));
            }
            values = new int[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = ReadInt32(stream);
            }
        }
        /// <summary>
        /// Stored as an 8-byte OA date double. ReadDateTime reads it back, and ReadValue turns day
        /// zero or earlier into DBNull.
        /// </summary>
        internal static void Write(Stream stream, DateTime value)
        {
            double date = value.ToOADate();
            Write(stream, date);
        }
        /// <summary>
        /// Only the hours, minutes and seconds of the TimeSpan are kept, placed on the OA epoch
        /// day. The sign, days and sub-second ticks are dropped, so 1.02:03:04.5 is stored as 02:03:04.
        /// </summary>
        internal static void Write(Stream stream, TimeSpan value)
        {
            value = value.Duration();
            DateTime time = new DateTime(1899, 12, 30, value.Hours, value.Minutes, value.Seconds);
            double date = time.ToOADate();
            Write(stream, date);
        }
        internal static void Write(Stream stream, double value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 8);
        }
        internal static void Write(Stream stream, decimal value)
        {
            byte[] buffer = new byte[16];
            int[] bits = decimal.GetBits(value);
            Buffer.BlockCopy((Array)bits, 0, (Array)buffer, 0, 16);
            stream.Write(buffer, 0, 16);
        }
        internal static void Write(Stream stream, float value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }
        /// <summary>
        /// Little-endian, low byte first, mirroring ReadInt64.
        /// </summary>
        internal static void Write(Stream stream, long value)
        {
            stream.Write(new byte[]
			{
				(byte)(value & 255L),
				(byte)(value >> 8 & 255L),
				(byte)(value >> 16 & 255L),
				(byte)(value >> 24 & 255L),
				(byte)(value >> 32 & 255L),
				(byte)(value >> 40 & 255L),
				(byte)(value >> 48 & 255L),
				(byte)(value >> 56 & 255L)
			}, 0, 8);
        }
        private static void Write(Stream stream, Guid value)
        {
            stream.Write(value.ToByteArray(), 0, 16);
        }
        /// <summary>
        /// Writes the local clock time of the value as an OA date, then its offset in minutes as a
        /// short. An offset of +05:30 is written as 330, and ReadDateTimeOffset rebuilds the offset
        /// from those minutes.
        /// </summary>
        private static void Write(Stream stream, DateTimeOffset value)
        {
            double date = value.DateTime.ToOADate();
            Write(stream, date);
            // Any seconds in the offset are dropped by the cast to whole minutes.
            short offsetMinutes = (short)value.Offset.TotalMinutes;
            Write(stream, offsetMinutes);
        }
        internal static void Write(Stream stream, int value)
        {
            stream.Write(new byte[]
			{
				(byte)(value & 255),
				(byte)(value >> 8 & 255),
				(byte)(value >> 16 & 255),
				(byte)(value >> 24 & 255)
			}, 0, 4);
        }
        internal static void Write(Stream stream, ushort value)
        {
            stream.Write(new byte[]
			{
				(byte)(value & 255),
				(byte)(value >> 8 & 255)
			}, 0, 2);
        }
        internal static void Write(Stream stream, short value)
        {
            stream.Write(new byte[]
			{
				(byte)(value & 255),
				(byte)(value >> 8 & 255)
			}, 0, 2);
        }
        internal static void Write(Stream stream, sbyte value)
        {
            stream.WriteByte((byte)value);
        }
        internal static void Write(Stream stream, bool value)
        {
            stream.WriteByte(System.Convert.ToByte(value));
        }
        internal static void Write(Stream stream, byte value)
        {
            stream.WriteByte(value);
        }
        internal static void Write(Stream stream, string value)
        {
            // Null and "" both write only a zero length. The UTF-8 byte count, not the char count,
            // is written: "é" is one char but writes length 2.
            int length = value == null ? 0 : value.Length;
            if (length != 0)
            {
                byte[] buffer = Encoding.UTF8.GetBytes(value);
                length = buffer.Length;
                Write(stream, length);
                stream.Write(buffer, 0, length);
                return;
            }
            Write(stream, length);
        }
        /// <summary>
        /// Same bytes as Write(string). It is the writer paired with ReadText and is used for
        /// string values inside tagged data.
        /// </summary>
        internal static void WriteText(Stream stream, string value)
        {
            int length = value == null ? 0 : value.Length;
            if (length != 0)
            {
                byte[] buffer = Encoding.UTF8.GetBytes(value);
                length = buffer.Length;
                Write(stream, length);
                stream.Write(buffer, 0, length);
                return;
            }
            Write(stream, length);
        }
        private static void WriteVariantType(Stream stream, THA type)
        {
            // The code is sent as a 2-byte little-endian ushort, matching the first read in
            // ReadValue.
            Write(stream, (ushort)(int)type);
        }
        /// <summary>
        /// Writes one tagged value: a type code from GetVariantType, then a payload chosen by the
        /// same code. Arrays go to WriteArray or WriteBytes before any code is written here,
        /// because those two methods write their own code.
        /// </summary>
        internal static void Write(Stream stream, object value)
        {
            THA type = GetVariantType(value);
            if ((type & THA.QH) == THA.QH)
            {
                if (type == (THA)8209)
                {
                    WriteBytes(stream, value);
                    return;
                }
                WriteArray(stream, value);
                return;
            }
            else
            {
                // Decimals are written with the double code and an 8-byte double. For example,
                // 12.5m goes out as 12.5 and reads back as a double, not a decimal.
                if (type == THA.W)
                {
                    WriteVariantType(stream, THA.R);
                    Write(stream, System.Convert.ToDouble(value));
                    return;
                }
                WriteVariantType(stream, type);
                THA valueType = type;
                switch (valueType)
                {
                    // These codes are written with no payload. Null and DBNull both arrive here.
                    case THA.H:
                    case THA.Y:
                    case THA.C:
                        return;
                    case THA.V:
                        Write(stream, (short)value);
                        return;
                    case THA.O:
                        Write(stream, (bool)value);
                        return;
                    case THA.AH:
                        // Only the low byte of the char is kept, so U+0141 is stored as 0x41.
                        Write(stream, (byte)(char)value);
                        return;
                    case THA.U:
                        Write(stream, (float)value);
                        return;
                    case THA.R:
                    case THA.I:
                        Write(stream, (double)value);
                        return;
                    case THA.N:
                        // TimeSpan and DateTime share one code, but a TimeSpan is placed on OA day
                        // zero. 06:00 is written as 0.25 and reads back as a DateTime, not a
                        // TimeSpan.
                        if (value.GetType() == typeof(TimeSpan))
                        {
                            Write(stream, (TimeSpan)value);
                            return;
                        }
                        Write(stream, (DateTime)value);
                        return;
                    case THA.D:
                        WriteText(stream, value as string);
                        return;
                    case THA.Q:
                    case THA.J:
                        // The bits of a uint are reinterpreted as an int, so 4294967295 is written
                        // as -1. ReadValue casts it back for the uint code.
                        Write(stream, value is uint ? (int)(uint)value : (int)value);
                        return;
                    case THA.G:
                        Write(stream, (sbyte)value);
                        return;
                    case THA.T:
                        Write(stream, (byte)value);
                        return;
                    case THA.Z:
                        Write(stream, (ushort)value);
                        return;
                    case THA.HH:
                        // The bits of a ulong are reinterpreted as a long, the same way as for
                        // uint.
                        Write(stream, (long)(ulong)value);
                        return;
                    case THA.SH:
                        Write(stream, (long)value);
                        return;
                    case THA.YH:
                        Write(stream, (Guid)value);
                        return;
                    case THA.FH:
                        Write(stream, (DateTimeOffset)value);
                        return;
                    default:
                        // Any code without a case, such as one for an object type MapType could
                        // not place, throws after its type code has already been written.
                        throw new Exception(string.Format(XFY.H(234607), (object)GetVariantType(value)));
                }
            }
        }
        /// <summary>
        /// Writes an array code, a 32-bit count, then each element as a separate tagged value. A
        /// jagged or unknown element therefore fails at that element, not up front.
        /// </summary>
        internal static void WriteArray(Stream stream, object value)
        {
            Array values = value as Array;
            int count = values.Length;
            // MapType already ORs 8192 into the code for array types, so ORing again leaves the
            // same code.
            WriteVariantType(stream, (THA)(8192 | (int)GetVariantType(value)));
            Write(stream, count);
            for (int i = 0; i < values.Length; i++)
            {
                Write(stream, values.GetValue(i));
            }
        }
        internal static void WriteBytes(Stream stream, object value)
        {
            // The code 8209 written here is the one that Write(object) and ReadValue test for raw
            // byte arrays.
            byte[] buffer = value as byte[];
            int length = buffer.Length;
            WriteVariantType(stream, (THA)8209);
            Write(stream, length);
            stream.Write(buffer, 0, length);
        }
        internal static void WriteColumnType(Stream stream, byte value)
        {
            Write(stream, value);
        }
        /// <summary>
        /// A null array is written as count 0, so it reads back as an empty array.
        /// </summary>
        internal static void WriteStringArray(string[] values, Stream stream)
        {
            int count;
            if (values != null)
            {
                count = values.Length;
            }
            else
            {
                count = 0;
            }
            Write(stream, count);
            for (int i = 0; i < count; i++)
            {
                Write(stream, values[i]);
            }
        }
        /// <summary>
        /// Same as WriteStringArray, but each element is a full tagged value. ReadObjectArray reads
        /// it back.
        /// </summary>
        internal static void WriteObjectArray(object[] values, Stream stream)
        {
            int count;
            if (values != null)
            {
                count = values.Length;
            }
            else
            {
                count = 0;
            }
            Write(stream, count);
            for (int i = 0; i < count; i++)
            {
                Write(stream, values[i]);
            }
        }
        internal static THA GetVariantType(object value)
        {
            return GetVariantTypeOfValue(value);
        }
        /// <summary>
        /// A null value gets the same code as DBNull, so null reads back as DBNull.Value.
        /// </summary>
        internal static THA GetVariantTypeOfValue(object value)
        {
            if (value != null)
            {
                return MapType(value.GetType());
            }
            return THA.Y;
        }
        /// <summary>
        /// Looks up the code by TypeCode first. Types whose entry is THA.X get special handling for
        /// dates, TimeSpan, Guid, DateTimeOffset and arrays; any other such type keeps THA.X, which
        /// Write(object) rejects.
        /// </summary>
        internal static THA MapType(Type type)
        {
            if (type == (Type)null)
            {
                return THA.H;
            }
            THA result = TypeCodeMap[(int)Type.GetTypeCode(type)];
            if (result == THA.X)
            {
                if (type.Equals(typeof(DateTime)))
                {
                    return THA.N;
                }
                if (type.Equals(typeof(TimeSpan)))
                {
                    return THA.N;
                }
                if (type.Equals(typeof(Guid)))
                {
                    return THA.YH;
                }
                if (type.Equals(typeof(DateTimeOffset)))
                {
                    return THA.FH;
                }
                // An array gets 8192 ORed with its element's code, so int[] becomes 8192 | THA.Q.
                // An array of arrays keeps 8204, which has no reader case of its own beyond the
                // generic array path.
                if (type.IsArray)
                {
                    result = (THA)8204;
                    if (type.HasElementType)
                    {
                        Type elementType = type.GetElementType();
                        if (!elementType.IsArray)
                        {
                            result = (THA)(8192 | (int)MapType(type.GetElementType()));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads pairs of strings into the Hashtable. Pairs with an empty key or an empty value are
        /// skipped, and Hashtable.Add throws on a key that is already present.
        /// </summary>
        internal static void ReadDictionary(Stream stream, Hashtable target)
        {
            // The count is the number of strings, two per entry, matching the Count * 2 that
            // WriteDictionary writes. An odd count reads one extra string.
            for (int count = ReadInt32(stream), i = 0; i < count; i += 2)
            {
                string key = ReadString(stream);
                string value = ReadString(stream);
                if (key != "")
                {
                    if (value != "")
                    {
                        target.Add((object)key, (object)value);
                    }
                }
            }
        }
        internal static void ReadDictionary(Stream stream, ListDictionary target)
        {
            // Same as the Hashtable overload. ListDictionary.Add also throws on a duplicate key.
            for (int count = ReadInt32(stream), i = 0; i < count; i += 2)
            {
                string key = ReadString(stream);
                string value = ReadString(stream);
                if (key != "")
                {
                    if (value != "")
                    {
                        target.Add((object)key, (object)value);
                    }
                }
            }
        }
        /// <summary>
        /// Like ReadDictionary, but the count is bounds-checked first and duplicate keys are kept
        /// in order.
        /// </summary>
        internal static void ReadPairs(Stream stream, List<KeyValuePair<string, string>> target)
        {
            int count = ReadInt32(stream);
            if (count > stream.Length || count < 0)
            {
                throw new FormatException(XFY.H(234664));
            }
            // Capacity is set to the string count, which is twice the number of pairs, so the list
            // never grows while loading.
            target.Capacity = count;
            for (int i = 0; i < count; i += 2)
            {
                string key = ReadString(stream);
                string value = ReadString(stream);
                if (key != "")
                {
                    if (value != "")
                    {
                        target.Add(new KeyValuePair<string, string>(key, value));
                    }
                }
            }
        }
        /// <summary>
        /// Writes the string count (two per entry) and then each key and value as text through
        /// ToString. The order is the Hashtable's enumeration order.
        /// </summary>
        internal static void WriteDictionary(Hashtable source, Stream stream)
        {
            Write(stream, source.Count * 2);
            System.Collections.IDictionaryEnumerator enumerator = source.GetEnumerator();
            while (((IEnumerator)enumerator).MoveNext())
            {
                Write(stream, enumerator.Key.ToString());
                Write(stream, enumerator.Value.ToString());
            }
        }
        internal static void WriteDictionary(ListDictionary source, Stream stream)
        {
            Write(stream, source.Count * 2);
            System.Collections.IDictionaryEnumerator enumerator = source.GetEnumerator();
            while (((IEnumerator)enumerator).MoveNext())
            {
                Write(stream, enumerator.Key.ToString());
                Write(stream, enumerator.Value.ToString());
            }
        }
        internal static void WriteTable(XHA source, Stream stream)
        {
            // The string from U() goes first; ReadTable passes it to the target's U as the table
            // name.
            Write(stream, source.U());
            // When R() is true, only a zero column count follows. ReadTable stops after it, so no
            // row section is written or expected.
            if (source.R())
            {
                Write(stream, 0);
                return;
            }
            int columnCount = source.I();
            Write(stream, columnCount);
            int i;
            LHA column;
            // The eight column fields are written in exactly the order ReadTable reads them into
            // LHA. Changing either side breaks every column after the first.
            for (i = 0; i < columnCount; i++)
            {
                source.V(i, out column);
                Write(stream, column.H);
                WriteColumnType(stream, column.fwv);
                Write(stream, column.fww);
                Write(stream, column.Y);
                Write(stream, column.fwx);
                Write(stream, column.fwy);
                Write(stream, column.fwz);
                Write(stream, column.V);
            }
            // H() is called before N() and the row reads, and Y() after the last row; whatever
            // they do lives in the source type.
            source.H();
            int rowCount = source.N();
            Write(stream, rowCount);
            // One buffer sized to the column count is reused for every row and passed by ref to Q.
            // Each row is written as a counted array of tagged values.
            object[] values = new object[columnCount];
            for (int row = 0; row < rowCount; row++)
            {
                source.Q(row, ref values);
                WriteObjectArray(values, stream);
            }
            source.Y();
        }
        /// <summary>
        /// Reads one table and drives the target in order: U, then R, then H per column, then V and
        /// I, then Y per row, then Q. A column count of 0 returns right after the name.
        /// </summary>
        internal static void ReadTable(Stream stream, KHA target)
        {
            target.U(ReadString(stream));
            int columnCount = ReadInt32(stream);
            // Each column needs at least 8 bytes. At position 100 of a 1000-byte stream, 113
            // columns gives 904 + 100 = 1004 > 1000 and throws, as does any count above 10000.
            if (columnCount > 10000 || 8L * columnCount + stream.Position > stream.Length)
            {
                throw new DataException(string.Format(XFY.H(234763), (object)columnCount));
            }
            int i;
            LHA column = default(LHA);
            if (columnCount != 0)
            {
                target.R(columnCount);
                for (i = 0; i < columnCount; i++)
                {
                    column.H = ReadString(stream);
                    column.fwv = ReadColumnType(stream);
                    column.fww = ReadInt32(stream);
                    column.Y = ReadString(stream);
                    column.fwx = ReadInt32(stream);
                    column.fwy = ReadBoolean(stream);
                    column.fwz = ReadBoolean(stream);
                    column.V = ReadString(stream);
                    target.H(i, column);
                }
                target.V();
                int rowCount = ReadInt32(stream);
                // Each row is assumed to need at least one byte per column. With 5 columns and 300
                // bytes left, 61 rows gives 305 > 300 and throws.
                if ((long)rowCount * (long)columnCount + stream.Position > stream.Length)
                {
                    throw new DataException(string.Format(XFY.H(234810), (object)rowCount));
                }
                target.I(rowCount);
                for (int row = 0; row < rowCount; row++)
                {
                    object[] values;
                    // Each row arrives as a new array, read with the ReadObjectArray bounds check.
                    ReadObjectArray(stream, out values);
                    target.Y(row, values);
                }
                target.Q();
            }
        }
        /// <summary>
        /// Writes every table of the data set back to back, with no table count. That is why
        /// ReadDataSet reads until the stream ends.
        /// </summary>
        internal static void WriteDataSet(DataSet dataSet, Stream stream, bool leaveOpen = false)
        {
            // A null data set, an empty one, or a null or unwritable stream returns without
            // writing anything and without closing the stream.
            if ((object)dataSet == null || (((InternalDataCollectionBase)dataSet.Tables).Count < 1 || (object)stream == null || !stream.CanWrite))
            {
                return;
            }
            try
            {
                DataTable table;
                IEnumerator enumerator = ((InternalDataCollectionBase)dataSet.Tables).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        table = (DataTable)enumerator.Current;
                        WriteTable((XHA)new WHA(table), stream);
                    }
                }
                finally
                {
                    System.IDisposable disposable = (object)enumerator as System.IDisposable;
                    if ((object)disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                // Unless leaveOpen is set, the stream is flushed and closed even when a table
                // fails partway through.
                if (!leaveOpen)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// Writes one DataTable through a WHA wrapper. It has the same early return and the same
        /// closing rule as WriteDataSet.
        /// </summary>
        internal static void WriteTable(DataTable table, Stream stream, bool leaveOpen = false)
        {
            if ((object)table == null || ((object)stream == null || !stream.CanWrite))
            {
                return;
            }
            try
            {
                WriteTable((XHA)new WHA(table), stream);
            }
            finally
            {
                if (!leaveOpen)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// Writes one tagged value with Write(object). The stream is closed afterwards unless
        /// leaveOpen is set.
        /// </summary>
        internal static void WriteObject(object value, Stream stream, bool leaveOpen = false)
        {
            if ((object)stream == null || !stream.CanWrite)
            {
                return;
            }
            try
            {
                Write(stream, value);
            }
            finally
            {
                if (!leaveOpen)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// The DataTableLoader clears the table's existing rows and columns before loading.
        /// </summary>
        internal static void ReadTable(Stream stream, DataTable table)
        {
            ReadTable(stream, (KHA)new DataTableLoader(table));
        }
        /// <summary>
        /// Adds one new table per stored table until the position reaches the end. Setting a name
        /// already used in the data set makes DataTable throw.
        /// </summary>
        internal static void ReadDataSet(Stream stream, DataSet dataSet)
        {
            while (stream.Position < stream.Length)
            {
                ReadTable(stream, (KHA)new DataTableLoader(dataSet.Tables.Add()));
            }
        }
        /// <summary>
        /// Reads a count, then that many name/value pairs, and assigns each value to the public
        /// property, or else the public field, of that name on target.
        /// </summary>
        internal static void ReadObject(Stream stream, object target)
        {
            Type type = target.GetType();
            {
                PropertyInfo property;
                FieldInfo field;
                int count = ReadInt32(stream);
                int i = 0;
                for (; i < count; i++)
                {
                    string name = ReadString(stream);
                    // The value is read before the member lookup. A pair whose name matches
                    // nothing, or whose property is read-only, is still consumed, so the next pair
                    // starts at the right place.
                    object value = ReadValue(stream);
                    property = type.GetProperty(name);
                    if (property != (PropertyInfo)null)
                    {
                        if (property.CanWrite)
                        {
                            if (property.PropertyType.IsEnum)
                            {
                                // For enum members, Enum.ToObject turns the numeric value into the
                                // enum type.
                                property.SetValue(target, Enum.ToObject(property.PropertyType, value), (object[])null);
                            }
                            else
                            {
                                // Convert.ChangeType converts between types, for example an int
                                // value into a double property. It throws when the value cannot be
                                // converted.
                                property.SetValue(target, System.Convert.ChangeType(value, property.PropertyType, (IFormatProvider)null), (object[])null);
                            }
                        }
                    }
                    else
                    {
                        // Only names that are not properties are looked up as fields.
                        field = type.GetField(name);
                        if (field != (FieldInfo)null)
                        {
                            if (field.FieldType.IsEnum)
                            {
                                field.SetValue(target, Enum.ToObject(field.FieldType, value));
                            }
                            else
                            {
                                field.SetValue(target, System.Convert.ChangeType(value, field.FieldType, (IFormatProvider)null));
                            }
                        }
                    }
                }
            }
        }
    }
}
