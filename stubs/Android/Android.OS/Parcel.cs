// Stand-in for Mono.Android's Android.OS.Parcel: values written one after another into a byte buffer and read back
// in the same order, laid out as Android does (4-byte ints, strings as a char count and UTF-16 chars with a
// terminating 0, padded to 4 bytes, a null string as count -1). A Parcelable is written as its class name and its
// own fields, and read back through the creator that its class exports as "CREATOR".
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Android.OS
{
	public sealed partial class Parcel : Java.Lang.Object
	{
		private byte[] data = new byte[64];
		private int size;
		private int position;

		private Parcel()
		{
		}

		public static Parcel Obtain()
		{
			return new Parcel();
		}

		/// <summary>Empties the parcel for reuse.</summary>
		public void Recycle()
		{
			size = position = 0;
		}

		public int DataSize()
		{
			return size;
		}

		public int DataPosition()
		{
			return position;
		}

		public void SetDataPosition(int pos)
		{
			if (pos < 0 || pos > size)
				throw new ArgumentOutOfRangeException(nameof(pos));
			position = pos;
		}

		private void Put(byte[] bytes, int count)
		{
			int padded = (count + 3) & ~3;
			if (position + padded > data.Length)
				Array.Resize(ref data, Math.Max(data.Length * 2, position + padded));
			Array.Copy(bytes, 0, data, position, count);
			Array.Clear(data, position + count, padded - count);
			position += padded;
			size = Math.Max(size, position);
		}

		/// <summary>The next count bytes, or null (and the position at the end) when fewer are left.</summary>
		private byte[] Take(int count)
		{
			int padded = (count + 3) & ~3;
			if (count < 0 || position + padded > size)
			{
				position = size;
				return null;
			}
			var bytes = new byte[count];
			Array.Copy(data, position, bytes, 0, count);
			position += padded;
			return bytes;
		}

		public void WriteInt(int val)
		{
			Put(BitConverter.GetBytes(val), 4);
		}

		/// <summary>The next int; 0 past the end, as on Android.</summary>
		public int ReadInt()
		{
			byte[] b = Take(4);
			return b == null ? 0 : BitConverter.ToInt32(b, 0);
		}

		public void WriteDouble(double val)
		{
			Put(BitConverter.GetBytes(val), 8);
		}

		/// <summary>The next double; 0 past the end, as on Android.</summary>
		public double ReadDouble()
		{
			byte[] b = Take(8);
			return b == null ? 0 : BitConverter.ToDouble(b, 0);
		}

		public void WriteString(string val)
		{
			if (val == null)
			{
				WriteInt(-1);
				return;
			}
			WriteInt(val.Length);
			Put(Encoding.Unicode.GetBytes(val + "\0"), (val.Length + 1) * 2);
		}

		/// <summary>The next string; null for a null string or past the end.</summary>
		public string ReadString()
		{
			int length = ReadInt();
			if (length < 0)
				return null;
			byte[] b = Take((length + 1) * 2);
			return b == null ? null : Encoding.Unicode.GetString(b, 0, length * 2);
		}

		public void WriteParcelable(IParcelable p, ParcelableWriteFlags parcelableFlags)
		{
			if (p == null)
			{
				WriteString(null);
				return;
			}
			WriteString(p.GetType().AssemblyQualifiedName);
			p.WriteToParcel(this, parcelableFlags);
		}

		/// <summary>Writes a value with its kind before it, as Android does; a kind it cannot marshal is refused.</summary>
		public void WriteValue(Java.Lang.Object v)
		{
			if (v == null)
			{
				WriteInt(-1);
				return;
			}
			var parcelable = v as IParcelable;
			if (parcelable == null)
				throw new InvalidOperationException("Parcel: unable to marshal value " + v);
			WriteInt(4);
			WriteParcelable(parcelable, ParcelableWriteFlags.None);
		}

		/// <summary>The next value that WriteValue wrote.</summary>
		public Java.Lang.Object ReadValue(Java.Lang.ClassLoader loader)
		{
			int kind = ReadInt();
			if (kind == -1)
				return null;
			if (kind != 4)
				throw new InvalidOperationException("Parcel: unmarshalling unknown type code " + kind);
			return (Java.Lang.Object)ReadParcelable();
		}

		/// <summary>The next Parcelable, made by its class's CREATOR; null where a null was written.</summary>
		public IParcelable ReadParcelable()
		{
			string name = ReadString();
			if (name == null)
				return null;
			Type type = Type.GetType(name);
			if (type == null)
				throw new InvalidOperationException("ClassNotFoundException when unmarshalling: " + name);
			return (IParcelable)FindCreator(type).CreateFromParcel(this);
		}

		/// <summary>The creator exported as "CREATOR" by the class or, as Java's static field lookup does, by a base class.</summary>
		private static IParcelableCreator FindCreator(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo export = t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.GetParameters().Length == 0 &&
						m.GetCustomAttributes<Java.Interop.ExportFieldAttribute>().Any(a => a.Name == "CREATOR"));
				if (export != null)
				{
					var creator = export.Invoke(null, null) as IParcelableCreator;
					if (creator != null)
						return creator;
				}
			}
			throw new InvalidOperationException("Parcelable protocol requires a Parcelable.Creator object called CREATOR on class " + type.FullName);
		}
	}
}
