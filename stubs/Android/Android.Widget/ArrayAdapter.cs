// Stand-in for Mono.Android's Android.Widget.ArrayAdapter: a list of objects, each shown as its ToString() in a
// TextView inflated from the given layout (the whole layout, or the TextView with the given id in it).
using System;
using System.Collections;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public partial class ArrayAdapter : BaseAdapter
	{
		readonly int resource;
		readonly int fieldId;
		int dropDownResource;

		internal ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
		{
			Context = context;
			this.resource = dropDownResource = resource;
			fieldId = textViewResourceId;
			Objects = objects;
		}

		protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Objects = new ArrayList();
		}

		internal IList Objects { get; private set; }

		public Context Context { get; private set; }

		public bool NotifyOnChange { get; set; } = true;

		public override int Count
		{
			get { return Objects.Count; }
		}

		// The item as a Java object: itself when it is one, else a wrapper that shows as its ToString().
		public override Java.Lang.Object GetItem(int position)
		{
			object item = Objects[position];
			return item as Java.Lang.Object ?? (item is string ? new Java.Lang.String((string)item) : (Java.Lang.Object)new Boxed(item));
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public void Clear()
		{
			Objects.Clear();
			Changed();
		}

		internal void Changed()
		{
			if (NotifyOnChange)
				NotifyDataSetChanged();
		}

		public override void NotifyDataSetChanged()
		{
			base.NotifyDataSetChanged();
			NotifyOnChange = true;
		}

		public void SetDropDownViewResource(int resource)
		{
			dropDownResource = resource;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return CreateViewFromResource(position, convertView, parent, resource);
		}

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return CreateViewFromResource(position, convertView, parent, dropDownResource);
		}

		View CreateViewFromResource(int position, View convertView, ViewGroup parent, int layout)
		{
			View view = convertView ?? LayoutInflater.From(Context).Inflate(layout, parent, false);
			TextView text = fieldId == 0 ? view as TextView : view.FindViewById(fieldId) as TextView;
			if (text == null)
				throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
			object item = Objects[position];
			text.Text = item == null ? "null" : item.ToString();
			return view;
		}

		// A .NET object handed out as a Java object.
		internal sealed class Boxed : Java.Lang.Object
		{
			public Boxed(object value)
			{
				Value = value;
			}

			public readonly object Value;

			public override string ToString()
			{
				return Value == null ? "null" : Value.ToString();
			}
		}
	}
}
