// Stand-in for Mono.Android's Android.Database.DataSetObserver (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Database
{
	public abstract partial class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged()
		{
		}

		public virtual void OnInvalidated()
		{
		}
	}
}
