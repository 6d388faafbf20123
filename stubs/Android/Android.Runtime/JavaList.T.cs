// Stand-in for Mono.Android's Android.Runtime.JavaList<T>: a managed IList<T> over a Java list. The Java list
// is a list of Java objects in the JNI stand-in's object table; items are wrapped and unwrapped on access.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
	public class JavaList<T> : Java.Lang.Object, IList<T>
	{
		public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			JNIEnv.RegisterPeer(handle, this);
		}

		public JavaList() : this(JNIEnv.HandleOfTarget(new List<object>()), JniHandleOwnership.TransferLocalRef)
		{
		}

		public JavaList(IEnumerable<T> items) : this()
		{
			foreach (var item in items)
				Add(item);
		}

		IList Items => (IList)JNIEnv.TargetOf(Handle);

		public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return null;
			if (JNIEnv.TargetOf(handle) is IList<T> managed)
				return managed;
			return new JavaList<T>(handle, transfer);
		}

		public static IntPtr ToLocalJniHandle(IList<T> items)
		{
			if (items == null)
				return IntPtr.Zero;
			if (items is JavaList<T> list)
				return JNIEnv.NewLocalRef(list.Handle);
			var java = new List<object>();
			foreach (var item in items)
				java.Add(ToJava(item));
			return JNIEnv.HandleOfTarget(java);
		}

		static object ToJava(T item)
		{
			return item is IJavaObject o ? JNIEnv.TargetOf(JNIEnv.HandleOf(o)) : item;
		}

		static T FromJava(object item)
		{
			return (T)JNIEnv.ToManaged(item, typeof(T));
		}

		public T this[int index] {
			get => FromJava(Items[index]);
			set => Items[index] = ToJava(value);
		}

		public int Count => Items.Count;

		public bool IsReadOnly => Items.IsReadOnly;

		public void Add(T item) => Items.Add(ToJava(item));

		public void Clear() => Items.Clear();

		public bool Contains(T item) => IndexOf(item) >= 0;

		public void CopyTo(T[] array, int arrayIndex)
		{
			for (int i = 0; i < Count; i++)
				array[arrayIndex + i] = this[i];
		}

		public int IndexOf(T item)
		{
			var java = ToJava(item);
			var items = Items;
			for (int i = 0; i < items.Count; i++)
				if (ReferenceEquals(items[i], java) || Equals(items[i], java))
					return i;
			return -1;
		}

		public void Insert(int index, T item) => Items.Insert(index, ToJava(item));

		public bool Remove(T item)
		{
			int i = IndexOf(item);
			if (i < 0)
				return false;
			RemoveAt(i);
			return true;
		}

		public void RemoveAt(int index) => Items.RemoveAt(index);

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
