// Stand-in for the support library's Android.Support.V4.View.PagerAdapter: the pages of a ViewPager. The ViewPager
// asks it for the pages around the current one (InstantiateItem), gives back those that leave (DestroyItem), and
// reads the pages again when NotifyDataSetChanged is called.
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.View
{
	public abstract partial class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;

		protected PagerAdapter()
		{
		}

		protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// Raised by NotifyDataSetChanged; the ViewPager that shows this adapter listens to it.
		internal event Action DataSetChanged;

		public abstract int Count { get; }

		public abstract bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object @object);

		public virtual void StartUpdate(ViewGroup container)
		{
			StartUpdate((global::Android.Views.View)container);
		}

		public virtual void StartUpdate(global::Android.Views.View container)
		{
		}

		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			return InstantiateItem((global::Android.Views.View)container, position);
		}

		public virtual Java.Lang.Object InstantiateItem(global::Android.Views.View container, int position)
		{
			throw new NotSupportedException("Required method instantiateItem was not overridden");
		}

		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			DestroyItem((global::Android.Views.View)container, position, @object);
		}

		public virtual void DestroyItem(global::Android.Views.View container, int position, Java.Lang.Object @object)
		{
			throw new NotSupportedException("Required method destroyItem was not overridden");
		}

		public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
			SetPrimaryItem((global::Android.Views.View)container, position, @object);
		}

		public virtual void SetPrimaryItem(global::Android.Views.View container, int position, Java.Lang.Object @object)
		{
		}

		public virtual void FinishUpdate(ViewGroup container)
		{
			FinishUpdate((global::Android.Views.View)container);
		}

		public virtual void FinishUpdate(global::Android.Views.View container)
		{
		}

		public virtual int GetItemPosition(Java.Lang.Object @object)
		{
			return PositionUnchanged;
		}

		public virtual void NotifyDataSetChanged()
		{
			DataSetChanged?.Invoke();
		}

		public virtual IParcelable SaveState()
		{
			return null;
		}

		public virtual void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
		{
		}

		public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			return null;
		}

		public string GetPageTitle(int position)
		{
			return GetPageTitleFormatted(position)?.ToString();
		}

		public virtual float GetPageWidth(int position)
		{
			return 1f;
		}
	}
}
