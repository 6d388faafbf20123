// Stand-in for Mono.Android's Android.Views.AbsSavedState: the saved state of a view, carrying the state of the
// class above it (SuperState), written first into a Parcel.
using System;
using Android.OS;

namespace Android.Views
{
	public abstract partial class AbsSavedState : Java.Lang.Object, IParcelable
	{
		public static readonly AbsSavedState EmptyState = new Empty();

		readonly IParcelable superState;

		AbsSavedState()
		{
		}

		protected AbsSavedState(IParcelable superState)
		{
			if (superState == null)
				throw new ArgumentNullException(nameof(superState), "superState must not be null");
			this.superState = superState != EmptyState ? superState : null;
		}

		protected AbsSavedState(Parcel source)
		{
			superState = source.ReadParcelable() ?? EmptyState;
		}

		public IParcelable SuperState
		{
			get { return superState; }
		}

		public virtual int DescribeContents()
		{
			return 0;
		}

		public virtual void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			dest.WriteParcelable(superState == EmptyState ? null : superState, flags);
		}

		sealed class Empty : AbsSavedState
		{
		}
	}
}
