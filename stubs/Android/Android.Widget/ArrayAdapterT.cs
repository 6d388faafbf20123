// Stand-in for Mono.Android's Android.Widget.ArrayAdapter<T>: an ArrayAdapter of objects of one type.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Widget
{
	public partial class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, 0, new List<T>())
		{
		}

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : this(context, textViewResourceId, 0, objects)
		{
		}

		public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, 0, objects)
		{
		}

		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, new List<T>(objects))
		{
		}

		protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		List<T> Items
		{
			get { return (List<T>)Objects; }
		}

		public new T GetItem(int position)
		{
			return Items[position];
		}

		public int GetPosition(T item)
		{
			return Items.IndexOf(item);
		}

		public void Add(T @object)
		{
			Items.Add(@object);
			Changed();
		}

		public void Insert(T @object, int index)
		{
			Items.Insert(index, @object);
			Changed();
		}

		public void Remove(T @object)
		{
			Items.Remove(@object);
			Changed();
		}
	}
}
