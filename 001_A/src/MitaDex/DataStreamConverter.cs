using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

#if DCLPhone
namespace MitaDex
{
    internal class TDSToStream : IDataSetReaderIntf
    {
        internal DataTable FDT;

        internal TDSToStream(DataTable DT)
        {
            FDT = DT;
        }

        public void EndFieldDefs()
        {
        }

        public void EndRows()
        {
        }

        internal byte GetFieldType(Type dataType)
        {
            if (dataType.FullName == "System.Byte[]")
                return 6;
            else if (dataType.FullName == "System.DateTimeOffset")
                return 8;
            switch (Type.GetTypeCode(dataType))
            {
                case TypeCode.Boolean:
                    return 1;
                case TypeCode.String:
                    return 2;
                case TypeCode.DateTime:
                    return 3;
                case TypeCode.Int32:
                    return 4;
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return 5;
            }
            return 2;
        }

        public void GetField (int fieldIndex, out TFieldInfo fieldInfo)
        {
            DataColumn DC = FDT.Columns[fieldIndex];
            fieldInfo.FieldName = DC.ColumnName;
            fieldInfo.FieldType = GetFieldType(DC.DataType);
            fieldInfo.FieldSize = DC.MaxLength;
            fieldInfo.FReadOnly = DC.ReadOnly;
            fieldInfo.DisplayLabel = DC.Caption;
            fieldInfo.Visible = DC.ExtendedProperties["visible"] == null ? false :
              (bool)DC.ExtendedProperties["visible"];
            fieldInfo.DisplayWidth = DC.ExtendedProperties["displaywidth"] == null ? 0 :
              (int)DC.ExtendedProperties["displaywidth"];
            fieldInfo.EditMask = DC.ExtendedProperties["editmask"] == null ? String.Empty :
              DC.ExtendedProperties["editmask"] as string;
        }

        public void GetRow (int rowIndex, ref object[] varArray)
        {
            varArray = FDT.Rows[rowIndex].ItemArray;
        }

        public string GetTableName ()
        {
            return FDT.TableName;
        }

        public bool IsEmpty ()
        {
            return FDT.Columns.Count == 0;
        }

        public int StartFieldDefs ()
        {
            return FDT.Columns.Count;
        }

        public int StartRows ()
        {
            return FDT.Rows.Count;
        }
    }

    internal class TStreamToDS : IDataSetWriterIntf
    {
        internal DataTable FDT;

        internal TStreamToDS(DataTable dataTable)
        {
            FDT = dataTable;
            FDT.Clear();
            FDT.Rows.Clear();
            FDT.Columns.Clear();
        }

        public void AddField (int fieldIndex, TFieldInfo fieldInfo)
        {
            DataColumn DC = AddField(fieldInfo.FieldName, fieldInfo.FieldType);
            if (fieldInfo.FieldSize > 0)
            {
                DC.MaxLength = fieldInfo.FieldSize;
            }
            DC.ReadOnly = fieldInfo.FReadOnly;
            DC.Caption = fieldInfo.DisplayLabel;
            DC.ExtendedProperties.Add("visible", fieldInfo.Visible);
            DC.ExtendedProperties.Add("displaywidth", fieldInfo.DisplayWidth);
            DC.ExtendedProperties.Add("editmask", fieldInfo.EditMask);
        }

        public DataColumn AddField(string name, byte valuetype)
        {
            switch (valuetype)
            {
                case 1:
                    return FDT.Columns.Add(name, typeof(bool));
                case 2:
                    return FDT.Columns.Add(name, typeof(string));
                case 3:
                    return FDT.Columns.Add(name, typeof(DateTime));
                case 4:
                    return FDT.Columns.Add(name, typeof(int));
                case 5:
                    return FDT.Columns.Add(name, typeof(double));
                case 6:
                    return FDT.Columns.Add(name, typeof(byte[]));
                case 8:
                    return FDT.Columns.Add(name, typeof(DateTimeOffset));
            }
            return FDT.Columns.Add(name, typeof(string));
        }

        public void AddRow(int rowIndex, object[] varArray)
        {
            FDT.Rows.Add(varArray);
        }

        public void EndFieldDefs()
        {
        }

        public void EndRows()
        {
            FDT.AcceptChanges();
        }

        public void SetTableName(string name)
        {
            if (!string.IsNullOrEmpty(name))
                FDT.TableName = name;
        }

        public void StartFieldDefs(int fieldCount)
        {
        }

        public void StartRows(int rowCount)
        {
        }
    }

    internal static class DataStreamConverter
    {
        internal static DelphiVarType[] CTypeCodeToVarTypeArray;
        internal const string err_IDispatchMarshalingNotSupported = "IDispatch marshaling not supported {0}";
        internal const string err_InvalidBinaryFormat = "Invalid binary format";
        internal const string err_InvalidVarArrayDimCount = "Invalid var array dim count {0}";
        internal const string err_UnsupportedVariantType = "Unsupported variant type {0}";
        internal const string err_VariantIsNotArray = "Variant is not array {0}";

        public const int fvtNull = 0x00;
        public const int fvtBoolean = 0x01;
        public const int fvtString = 0x02;
        public const int fvtDateTime = 0x03;
        public const int fvtInt32 = 0x04;
        public const int fvtFloat = 0x05;
        public const int fvtCurrency = 0x06;
        public const int fvtBlob = 0x07;

        internal static Exception ReadError (Stream stream)
        {
            long pos = stream.Position;
            try
            {
                byte[] errorCode = new byte[4];
                if ((4 == stream.Read(errorCode, 0, 4)) && (errorCode[0] == 0xFF && errorCode[1] == 0xFF
                  && errorCode[2] == 0xFF && errorCode[3] == 0xFF))
                {
                    return new Exception(StreamReadUTF8Str(stream));
                }
            }
            finally
            {
                stream.Position = pos;
            }
            return null;
        }

        static DataStreamConverter()
        {
            CTypeCodeToVarTypeArray = new DelphiVarType[]{ DelphiVarType.Empty, DelphiVarType.Object,
          DelphiVarType.Null, DelphiVarType.Boolean, DelphiVarType.Char, DelphiVarType.ShortInt,
          DelphiVarType.Byte, DelphiVarType.SmallInt, DelphiVarType.Word, DelphiVarType.Integer,
          DelphiVarType.LongWord, DelphiVarType.Int64, DelphiVarType.UInt64, DelphiVarType.Single,
          DelphiVarType.Double, DelphiVarType.Decimal, DelphiVarType.Date, DelphiVarType.Guid,
          DelphiVarType.String, DelphiVarType.Undefined, DelphiVarType.Undefined, DelphiVarType.DateTimeOffset
        };
        }

        internal static bool StreamReadBoolean(Stream Stream)
        {
            return (Stream.ReadByte() != 0);
        }

        internal static byte StreamReadByte(Stream Stream)
        {
            return (byte)Stream.ReadByte();
        }

        internal static DateTime StreamReadDate(Stream Stream)
        {
            double lDate = StreamReadDouble(Stream);
            return (lDate > 0) ? DateTime.FromOADate(lDate) : DateTime.FromOADate(0);
        }

        internal static double StreamReadDouble(Stream Stream)
        {
            byte[] bytes = new byte[8];
            Stream.Read(bytes, 0, 8);
            return BitConverter.ToDouble(bytes, 0);
        }

        internal static decimal StreamReadDecimal(Stream Stream)
        {
            byte[] bytes = new byte[16];
            Stream.Read(bytes, 0, 16);
            int[] decbytes = new int[4];
            Buffer.BlockCopy(bytes, 0, decbytes, 0, 16);
            return new decimal(decbytes);
        }

        internal static float StreamReadSingle(Stream Stream)
        {
            byte[] bytes = new byte[4];
            Stream.Read(bytes, 0, 4);
            return BitConverter.ToSingle(bytes, 0);
        }

        internal static long StreamReadInt64(Stream Stream)
        {
            byte[] bytes = new byte[8];
            Stream.Read(bytes, 0, 8);
            return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16)
              | (((long)bytes[3]) << 24) | (((long)bytes[4]) << 32) | (((long) bytes[5]) << 40)
              | (((long)bytes[6]) << 48) | (((long)bytes[7]) << 56);
        }

        static object StreamReadGuid(Stream Stream) {
            byte[] bytes = new byte[16];
            Stream.Read(bytes, 0, 16);
            return new Guid(bytes);
        }

        static object StreamReadDateTimeOffset(Stream Stream) {
            double lDate = StreamReadDouble(Stream);
            DateTime dateTime = (lDate > 0) ? DateTime.FromOADate(lDate) : DateTime.FromOADate(0);
            short offset = StreamReadSmallInt(Stream);
            return new DateTimeOffset(dateTime, TimeSpan.FromMinutes(offset));
        }

        internal static int StreamReadInteger(Stream Stream)
        {
            byte[] bytes = new byte[4];
            Stream.Read(bytes, 0, 4);
            return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);
        }

        internal static sbyte StreamReadShortInt(Stream Stream)
        {
            return (sbyte) Stream.ReadByte();
        }

        internal static short StreamReadSmallInt(Stream Stream)
        {
            byte[] bytes = new byte[2];
            Stream.Read(bytes, 0, 2);
            return (short) (bytes[0] | (bytes[1] << 8));
        }

        internal static ushort StreamReadWord(Stream Stream)
        {
            byte[] bytes = new byte[2];
            Stream.Read(bytes, 0, 2);
            return (ushort) (bytes[0] | (bytes[1] << 8));
        }

        internal static string StreamReadStr(Stream Stream)
        {
            string result = "";
            int len = StreamReadInteger(Stream);
            if (len != 0)
            {
                if (len > Stream.Length || len < 0)
                {
                    throw new FormatException("String size is larger than the remaining stream length.");
                }
                var strbuf = new byte[len];
                Stream.Read(strbuf, 0, len);
                result = Encoding.UTF8.GetString(strbuf, 0, len);
            }
            return result;
        }

        internal static string StreamReadUTF8Str(Stream Stream)
        {
            var result = "";
            int len = StreamReadInteger(Stream);
            if (len != 0)
            {
                if (len > Stream.Length || len < 0)
                    throw new FormatException("String size is larger than the remaining stream length.");
                var strbuf = new byte[len];
                Stream.Read(strbuf, 0, len);
                result = Encoding.UTF8.GetString(strbuf, 0, len);
            }
            return result;
        }

        internal static object StreamReadVariant(Stream Stream)
        {
            var lType = (DelphiVarType) StreamReadWord(Stream);
            if ((lType & DelphiVarType.Array) == DelphiVarType.Array)
            {
                if (lType == (DelphiVarType.Byte | DelphiVarType.Array))
                    return StreamReadVariantByteArray(Stream);
                else
                    return StreamReadVariantArray(Stream);
            }
            else
            {
                switch (lType)
                {
                    case DelphiVarType.Empty:
                    case DelphiVarType.Error:
                        return null;
                    case DelphiVarType.Null:
                        return DBNull.Value;
                    case DelphiVarType.SmallInt:
                        return StreamReadSmallInt(Stream);
                    case DelphiVarType.Boolean:
                        return StreamReadBoolean(Stream);
                    case DelphiVarType.Char:
                        return (char) StreamReadByte(Stream);
                    case DelphiVarType.Single:
                        return StreamReadSingle(Stream);
                    case DelphiVarType.Double:
                    case DelphiVarType.Currency:
                        return StreamReadDouble(Stream);
                    case DelphiVarType.Decimal:
                        return StreamReadDecimal(Stream);
                    case DelphiVarType.Date:
                        var ldt = StreamReadDate(Stream);
                        if (ldt == DateTime.FromOADate(0)) return DBNull.Value;
                        return ldt;
                    case DelphiVarType.String:
                        return StreamReadUTF8Str(Stream);
                    case DelphiVarType.LongWord:
                        return (uint) StreamReadInteger(Stream);
                    case DelphiVarType.Integer:
                        return StreamReadInteger(Stream);
                    case DelphiVarType.ShortInt:
                        return StreamReadShortInt(Stream);
                    case DelphiVarType.Byte:
                        return StreamReadByte(Stream);
                    case DelphiVarType.Word:
                        return StreamReadWord(Stream);
                    case DelphiVarType.UInt64:
                        return (ulong) StreamReadInt64(Stream);
                    case DelphiVarType.Int64:
                        return StreamReadInt64(Stream);
                    case DelphiVarType.Guid:
                        return StreamReadGuid(Stream);
                    case DelphiVarType.DateTimeOffset:
                        return StreamReadDateTimeOffset(Stream);
                    default:
                        throw new Exception(String.Format(err_UnsupportedVariantType, lType));
                }
            }
        }

        internal static object[] StreamReadVariantArray(Stream Stream)
        {
            int lSize = StreamReadInteger(Stream);
            if (lSize > Stream.Length || lSize < 0)
            {
                throw new FormatException("Array is larger than the remaining stream length.");
            }
            var lArray = new object[lSize];
            for (int I = 0; I < lSize; I++)
            {
                lArray[I] = StreamReadVariant(Stream);
            }
            return lArray;
        }

        internal static object StreamReadVariantByteArray(Stream Stream)
        {
            int lSize = StreamReadInteger(Stream);
            if (lSize > Stream.Length || lSize < 0)
            {
                throw new FormatException("Array is larger than the remaining stream length.");
            }
            var lArray = new byte[lSize];
            Stream.Read(lArray, 0, lSize);
            return lArray;
        }

        internal static byte StreamReadVarType(Stream Stream)
        {
            return (byte) Stream.ReadByte();
        }

        internal static void StreamToStringArray(Stream Stream, ref string[] StrArray)
        {
            int lSize = StreamReadInteger(Stream);
            if (lSize >= Stream.Length || lSize < 0)
            {
                throw new FormatException("Array is larger than the remaining stream length.");
            }
            StrArray = new string[lSize];
            for (int I = 0; I < lSize; I++)
            {
                StrArray[I] = StreamReadStr(Stream);
            }
        }

        internal static void StreamToVariantArray(Stream Stream, out object[] VarArray)
        {
            int lSize = StreamReadInteger(Stream);
            if (lSize >= Stream.Length || lSize < 0)
            {
                throw new FormatException("Array is larger than the remaining stream length.");
            }
            VarArray = new object[lSize];
            for (int I = 0; I < lSize; I++)
            {
                VarArray[I] = StreamReadVariant(Stream);
            }
        }

        internal static void StreamToIntegerArray(Stream Stream, out int[] IntArray)
        {
            int lSize = StreamReadInteger(Stream);
            if (lSize >= Stream.Length || lSize < 0)
            {
                throw new FormatException("Array is larger than the remaining stream length.");
            }
            IntArray = new int[lSize];
            for (int I = 0; I < lSize; I++)
            {
                IntArray[I] = StreamReadInteger(Stream);
            }
        }

        internal static void StreamWriteDate(Stream Stream, DateTime value)
        {
            var lValue = value.ToOADate();
            StreamWriteDouble(Stream, lValue);
        }

        internal static void StreamWriteTimeSpan(Stream Stream, TimeSpan value)
        {
            value = value.Duration();
            var lValue = new DateTime(1899, 12, 30, value.Hours, value.Minutes, value.Seconds).ToOADate();
            StreamWriteDouble(Stream, lValue);
        }

        internal static void StreamWriteDouble(Stream Stream, double value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Stream.Write(bytes, 0, 8);
        }

        internal static void StreamWriteDecimal(Stream Stream, decimal value)
        {
            var decbytes = decimal.GetBits(value);
            byte[] bytes = new byte[16];
            Buffer.BlockCopy(decbytes, 0, bytes, 0, 16);
            Stream.Write(bytes, 0, 16);
        }

        internal static void StreamWriteSingle(Stream Stream, float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Stream.Write(bytes, 0, 4);
        }

        internal static void StreamWriteInt64(Stream Stream, long value)
        {
            Stream.Write(
                       new byte[]{
          (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF), 
          (byte)((value >> 16) & 0xFF), (byte)((value >> 24) & 0xFF),
          (byte)((value >> 32) & 0xFF), (byte)((value >> 40) & 0xFF),
          (byte)((value >> 48) & 0xFF), (byte)((value >> 56) & 0xFF)}, 0, 8);       
        }

        private static void StreamWriteGuid(Stream Stream, Guid guid)
        {
            Stream.Write(guid.ToByteArray(), 0, 16);
        }

        private static void StreamWriteDateTimeOffset(Stream Stream, DateTimeOffset dateTimeOffset)
        {
            var lValue = dateTimeOffset.DateTime.ToOADate();
            StreamWriteDouble(Stream, lValue);
            short offset = (short)dateTimeOffset.Offset.TotalMinutes;
            StreamWriteSmallInt(Stream, offset);
        }

        internal static void StreamWriteInteger(Stream Stream, int value)
        {
            Stream.Write(
         new byte[]{
          (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF),
          (byte)((value >> 16) & 0xFF), (byte)((value >> 24) & 0xFF)}, 0, 4);
        }

        internal static void StreamWriteWord(Stream Stream, ushort value)
        {
            Stream.Write(
               new byte[]{(byte)(value & 0xFF), (byte)((value >> 8) & 0xFF)}, 0, 2);
        }

        internal static void StreamWriteSmallInt(Stream Stream, short value)
        {
            Stream.Write(
               new byte[]{(byte)(value & 0xFF), (byte)((value >> 8) & 0xFF)}, 0, 2);
        }

        internal static void StreamWriteShortInt(Stream Stream, sbyte value)
        {
            Stream.WriteByte((byte)value);
        }

        internal static void StreamWriteBoolean(Stream Stream, bool Value)
        {
            Stream.WriteByte(Convert.ToByte(Value));
        }

        internal static void StreamWriteByte(Stream Stream, byte value)
        {
            Stream.WriteByte(value);
        }

        internal static void StreamWriteString(Stream Stream, string Value)
        {
            int lSize = Value == null ? 0 : Value.Length;
            if (lSize != 0)
            {
                var lBytes = Encoding.UTF8.GetBytes(Value);
                lSize = lBytes.Length;
                StreamWriteInteger(Stream, lSize);
                Stream.Write(lBytes, 0, lSize);
            }
            else
            {
                StreamWriteInteger(Stream, lSize);
            }
        }

        internal static void StreamWriteUTF8String(Stream Stream, string Value)
        {
            int lSize = Value == null ? 0 : Value.Length;
            if (lSize != 0)
            {
                var lBytes = Encoding.UTF8.GetBytes(Value);
                lSize = lBytes.Length;
                StreamWriteInteger(Stream, lSize);
                Stream.Write(lBytes, 0, lSize);
            }
            else
            {
                StreamWriteInteger(Stream, lSize);
            }
        }

        static void StreamWriteVariantType(Stream Stream, DelphiVarType lType)
        {
            StreamWriteWord(Stream, (ushort) lType);
        }

        internal static void StreamWriteVariant(Stream Stream, object AVariant)
        {
            var lType = VarType(AVariant);
            if ((lType & DelphiVarType.Array) == DelphiVarType.Array)
            {
                if (lType == (DelphiVarType.Byte | DelphiVarType.Array))
                    StreamWriteVariantByteArray(Stream, AVariant);
                else
                    StreamWriteVariantArray(Stream, AVariant);
            }
            else
            {
                if (lType == DelphiVarType.Decimal)
                {
                    StreamWriteVariantType(Stream, DelphiVarType.Double);
                    StreamWriteDouble(Stream, Convert.ToDouble(AVariant));
                    return;
                }
                StreamWriteVariantType(Stream, lType);
                switch (lType)
                {
                    case DelphiVarType.Empty:
                    case DelphiVarType.Null:
                    case DelphiVarType.Error:
                        break;
                    case DelphiVarType.SmallInt:
                        StreamWriteSmallInt(Stream, (short)AVariant);
                        break;
                    case DelphiVarType.Boolean:
                        StreamWriteBoolean(Stream, (bool) AVariant);
                        break;
                    case DelphiVarType.Char:
                        StreamWriteByte(Stream, (byte)(char) AVariant);
                        break;
                    case DelphiVarType.Single:
                        StreamWriteSingle(Stream, (float)AVariant);
                        break;
                    case DelphiVarType.Double:
                    case DelphiVarType.Currency:
                        StreamWriteDouble(Stream, (double) AVariant);
                        break;
                        case DelphiVarType.Date:
                        if (AVariant.GetType() == typeof(TimeSpan))
                        {
                            StreamWriteTimeSpan(Stream, (TimeSpan)AVariant);
                        }
                        else
                        {
                            StreamWriteDate(Stream, (DateTime)AVariant);
                        }
                        break;
                        case DelphiVarType.String:
                        StreamWriteUTF8String(Stream, AVariant as string);
                        break;
                    case DelphiVarType.Integer:
                    case DelphiVarType.LongWord:
                        StreamWriteInteger(Stream, unchecked((int)Convert.ToInt64(AVariant)));
                        break;
                    case DelphiVarType.ShortInt:
                        StreamWriteShortInt(Stream, (sbyte) AVariant);
                        break;
                    case DelphiVarType.Byte:
                        StreamWriteByte(Stream, (byte) AVariant);
                        break;
                    case DelphiVarType.Word:
                        StreamWriteWord(Stream, (ushort) AVariant);
                        break;
                    case DelphiVarType.UInt64:
                        StreamWriteInt64(Stream, (long) (ulong) AVariant);
                        break;
                    case DelphiVarType.Int64:
                        StreamWriteInt64(Stream, (long) AVariant);
                        break;
                    case DelphiVarType.Guid:
                        StreamWriteGuid(Stream, (Guid) AVariant);
                        break;
                    case DelphiVarType.DateTimeOffset:
                        StreamWriteDateTimeOffset(Stream, (DateTimeOffset)AVariant);
                        break;
                    default:
                        throw new Exception(String.Format(err_UnsupportedVariantType, VarType(AVariant)));
                }
            }
        }

        internal static void StreamWriteVariantArray(Stream Stream, Object AVariant)
        {
            var lArray = AVariant as Array;
            int lSize = lArray.Length;
            StreamWriteVariantType(Stream, DelphiVarType.Array | VarType(AVariant));
            StreamWriteInteger(Stream, lSize);
            for (int I = 0; I < lArray.Length; I++)
            {
                StreamWriteVariant(Stream, lArray.GetValue(I));
            }
        }

        internal static void StreamWriteVariantByteArray(Stream Stream, object AVariant)
        {
            var lArray = AVariant as byte[];
            int lSize = lArray.Length;
            StreamWriteVariantType(Stream, DelphiVarType.Byte | DelphiVarType.Array);
            StreamWriteInteger(Stream, lSize);
            Stream.Write(lArray, 0, lSize);
        }

        internal static void StreamWriteFieldType(Stream Stream, byte Value)
        {
            StreamWriteByte(Stream, Value);
        }

        internal static void StringArrayToStream(string[] StrArr, Stream Stream)
        {
            StreamWriteInteger(Stream, StrArr == null ? 0 : StrArr.Length);
            for (int I = 0; StrArr != null && I < StrArr.Length; I++)
            {
                StreamWriteString(Stream, StrArr[I]);
            }
        }

        internal static void VariantArrayToStream(object[] VarArr, Stream Stream)
        {
            StreamWriteInteger(Stream, VarArr == null ? 0 : VarArr.Length);
            for (int I = 0; VarArr != null && I < VarArr.Length; I++)
            {
                StreamWriteVariant(Stream, VarArr[I]);
            }
        }

        internal static DelphiVarType VarType(object AValue)
        {
            return VarType1(AValue);
        }

        internal static DelphiVarType VarType1(object AObject)
        {
            return (AObject == null) ? DelphiVarType.Null : VarType2(AObject.GetType());
        }

        internal static DelphiVarType VarType2(Type ASystemType)
        {
            if (ASystemType == null)
                return DelphiVarType.Empty;
            var lResult = CTypeCodeToVarTypeArray[(int)Type.GetTypeCode(ASystemType)];
            if (lResult == DelphiVarType.Object)
            {
                if (ASystemType.Equals(typeof (DateTime)))
                    return DelphiVarType.Date;
                if (ASystemType.Equals(typeof (TimeSpan)))
                    return DelphiVarType.Date;
                if (ASystemType.Equals(typeof (Guid)))
                    return DelphiVarType.Guid;
                if (ASystemType.Equals(typeof (DateTimeOffset)))
                    return DelphiVarType.DateTimeOffset;
                if (ASystemType.IsArray)
                {
                    lResult = DelphiVarType.Variant | DelphiVarType.Array;
                    if (ASystemType.HasElementType)
                    {
                        if (!ASystemType.GetElementType().IsArray)
                            lResult = DelphiVarType.Array | VarType2(ASystemType.GetElementType());
                    }
                }
            }
            return lResult;
        }

        internal static void StreamToStringhash(Stream input, Hashtable hash)
        {
            var count = StreamReadInteger(input);
            for (var i = 0; i < count; i += 2)
            {
                var key = StreamReadStr(input);
                var value = StreamReadStr(input);
                if (key != "" && value != "")
                    hash.Add(key, value);
            }
        }

        internal static void StreamToListDictionary(Stream input, ListDictionary list)
        {
            var count = StreamReadInteger(input);
            for (var i = 0; i < count; i += 2)
            {
                var key = StreamReadStr(input);
                var value = StreamReadStr(input);
                if (key != "" && value != "")
                    list.Add(key, value);
            }
        }

        internal static void StreamToGenericList(Stream input, List<KeyValuePair<string, string>> strings)
        {
            var count = StreamReadInteger(input);
            if (count > input.Length || count < 0)
            {
                throw new FormatException("Array is larger than the remaining stream length.");
            }
            strings.Capacity = count;
            for (var i = 0; i < count; i += 2)
            {
                var key = StreamReadStr(input);
                var value = StreamReadStr(input);
                if (key != "" && value != "")
                    strings.Add(new KeyValuePair<string, string>(key, value));
            }
        }

        internal static void StringhashToStream(Hashtable hash, Stream output)
        {
            StreamWriteInteger(output, hash.Count * 2);
            var enumerator = hash.GetEnumerator();
            while (enumerator.MoveNext())
            {
                StreamWriteString(output, enumerator.Key.ToString());
                StreamWriteString(output, enumerator.Value.ToString());
            }
        }

        internal static void ListDictionaryToStream(ListDictionary list, Stream output)
        {
            StreamWriteInteger(output, list.Count * 2);
            var enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                StreamWriteString(output, enumerator.Key.ToString());
                StreamWriteString(output, enumerator.Value.ToString());
            }
        }

        internal static void DSReaderToStream(IDataSetReaderIntf DS, Stream Stream)
        {
            StreamWriteString(Stream, DS.GetTableName());
            if (DS.IsEmpty())
                StreamWriteInteger(Stream, 0);
            else
            {
                int lFieldCount = DS.StartFieldDefs();
                StreamWriteInteger(Stream, lFieldCount);
                for (int lFieldIndex = 0; lFieldIndex < lFieldCount; lFieldIndex++)
                {
                    TFieldInfo lFieldInfo;
                    DS.GetField(lFieldIndex, out lFieldInfo);
                    StreamWriteString(Stream, lFieldInfo.FieldName);
                    StreamWriteFieldType(Stream, lFieldInfo.FieldType);
                    StreamWriteInteger(Stream, lFieldInfo.FieldSize);
                    StreamWriteString(Stream, lFieldInfo.DisplayLabel);
                    StreamWriteInteger(Stream, lFieldInfo.DisplayWidth);
                    StreamWriteBoolean(Stream, lFieldInfo.Visible);
                    StreamWriteBoolean(Stream, lFieldInfo.FReadOnly);
                    StreamWriteString(Stream, lFieldInfo.EditMask);
                }
                DS.EndFieldDefs();
                int lRowCount = DS.StartRows();
                StreamWriteInteger(Stream, lRowCount);
                var lRowData = new object[lFieldCount];
                for (int lRowIndex = 0; lRowIndex < lRowCount; lRowIndex++)
                {
                    DS.GetRow(lRowIndex, ref lRowData);
                    VariantArrayToStream(lRowData, Stream);
                }
                DS.EndRows();
            }
        }

        internal static void StreamToDSWriter(Stream Stream, IDataSetWriterIntf DS)
        {
            DS.SetTableName(StreamReadStr(Stream));
            int lFieldCount = StreamReadInteger(Stream);
            if ((lFieldCount > 10000) || ((8 * lFieldCount + Stream.Position) > Stream.Length))
                throw new DataException(string.Format("Too many fields({0:D}).", lFieldCount));
            if (lFieldCount != 0)
            {
                DS.StartFieldDefs(lFieldCount);
                for (int lFieldIndex = 0; lFieldIndex < lFieldCount; lFieldIndex++)
                {
                    TFieldInfo lFieldInfo = new TFieldInfo();
                    lFieldInfo.FieldName = StreamReadStr(Stream);
                    lFieldInfo.FieldType = StreamReadVarType(Stream);
                    lFieldInfo.FieldSize = StreamReadInteger(Stream);
                    lFieldInfo.DisplayLabel = StreamReadStr(Stream);
                    lFieldInfo.DisplayWidth = StreamReadInteger(Stream);
                    lFieldInfo.Visible = StreamReadBoolean(Stream);
                    lFieldInfo.FReadOnly = StreamReadBoolean(Stream);
                    lFieldInfo.EditMask = StreamReadStr(Stream);
                    DS.AddField(lFieldIndex, lFieldInfo);
                }
                DS.EndFieldDefs();
                int lRowCount = StreamReadInteger(Stream);
                if ((lRowCount * (long)lFieldCount) + Stream.Position > Stream.Length)
                    throw new DataException(string.Format("Too many rows({0:D})", lRowCount));
                DS.StartRows(lRowCount);
                for (int lRowIndex = 0; lRowIndex < lRowCount; lRowIndex++)
                {
                    object[] lRowData;
                    StreamToVariantArray(Stream, out lRowData);
                    DS.AddRow(lRowIndex, lRowData);
                }
                DS.EndRows();
            }
        }
        /// <summary>
        /// Write all tables of a DataSet to arbitrary output stream. 
        /// </summary>
        /// <param name="DT">DataSet to write</param>
        /// <param name="output">Output stream</param>
        /// <param name="keepOpen">Don't close the output stream after writing the dataset</param>
        internal static void DataTableToStream(System.Data.DataSet DT, System.IO.Stream output, bool keepOpen = false)
        {
            if (DT == null || DT.Tables.Count < 1 || output == null || !output.CanWrite)
                return;
            try
            {
                foreach (DataTable table in DT.Tables)
                    DSReaderToStream(new TDSToStream(table), output);
            }
            finally
            {
                if (!keepOpen)
                {
                    output.Flush();
                    output.Close();
                }
            }
        }

        internal static void DataTableToStream(System.Data.DataTable DT, System.IO.Stream output, bool keepOpen = false)
        {
            if (DT == null || output == null || !output.CanWrite)
                return;
            try
            {
                DSReaderToStream(new TDSToStream(DT), output);
            }
            finally
            {
                if (!keepOpen)
                {
                    output.Flush();
                    output.Close();
                }
            }
        }

        internal static void ObjectToStream(object obj, System.IO.Stream output, bool keepOpen = false)
        {
            if (output == null || !output.CanWrite)
                return;
            try
            {
                StreamWriteVariant(output, obj);
            }
            finally
            {
                if (!keepOpen)
                {
                    output.Flush();
                    output.Close();
                }
            }
        }
        
        internal static void StreamToDataTable(Stream input, DataTable DT)
        {
            StreamToDSWriter(input, new TStreamToDS(DT));
        }
        
        internal static void StreamToDataTable(Stream input, DataSet DS)
        {
            while (input.Position < input.Length)
                StreamToDSWriter(input, new TStreamToDS(DS.Tables.Add()));
        }

        internal static void StreamToObject(Stream input, object obj)
        {
            Type lType = obj.GetType();
            int lFieldCount = StreamReadInteger(input);
            for(int i = 0; i < lFieldCount; i++)
            {
                string lName = StreamReadStr(input);
                object lValue = StreamReadVariant(input);
                PropertyInfo lPropInfo = lType.GetProperty(lName);
                if(lPropInfo != null)
                {
                    if(lPropInfo.CanWrite)
                    {
                        if(lPropInfo.PropertyType.IsEnum)
                            lPropInfo.SetValue(obj, Enum.ToObject(lPropInfo.PropertyType, lValue), null);
                        else
                            lPropInfo.SetValue(obj, Convert.ChangeType(lValue, lPropInfo.PropertyType, null), null);
                    }
                }
                else
                {
                    FieldInfo lFieldInfo = lType.GetField(lName);
                    if(lFieldInfo != null)
                    {
                        if(lFieldInfo.FieldType.IsEnum)
                            lFieldInfo.SetValue(obj, Enum.ToObject(lFieldInfo.FieldType, lValue));
                        else
                            lFieldInfo.SetValue(obj, Convert.ChangeType(lValue, lFieldInfo.FieldType, null));
                    }
                }
            }
        }
    }
}
#endif
