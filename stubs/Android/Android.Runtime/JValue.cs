// Stand-in for Mono.Android's Android.Runtime.JValue: one JNI argument slot (a union of the Java primitive
// types and an object handle). An object is passed by the handle the JNI stand-in's object table gives it.
using System;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
	[StructLayout(LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset(0)] internal byte z;
		[FieldOffset(0)] internal sbyte b;
		[FieldOffset(0)] internal char c;
		[FieldOffset(0)] internal short s;
		[FieldOffset(0)] internal int i;
		[FieldOffset(0)] internal long j;
		[FieldOffset(0)] internal float f;
		[FieldOffset(0)] internal double d;
		[FieldOffset(0)] internal IntPtr l;

		public static JValue Zero = new JValue(IntPtr.Zero);

		public JValue(bool value) : this()
		{
			z = value ? (byte)1 : (byte)0;
		}

		public JValue(sbyte value) : this()
		{
			b = value;
		}

		public JValue(char value) : this()
		{
			c = value;
		}

		public JValue(short value) : this()
		{
			s = value;
		}

		public JValue(int value) : this()
		{
			i = value;
		}

		public JValue(long value) : this()
		{
			j = value;
		}

		public JValue(float value) : this()
		{
			f = value;
		}

		public JValue(double value) : this()
		{
			d = value;
		}

		public JValue(IntPtr value) : this()
		{
			l = value;
		}

		public JValue(IJavaObject value) : this()
		{
			l = JNIEnv.HandleOf(value);
		}
	}
}
