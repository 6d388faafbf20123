// Stand-in for Mono.Android's Android.Database.DataSetObserver: told when an adapter's data changes.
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
