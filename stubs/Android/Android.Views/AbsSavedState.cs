// Stand-in for Mono.Android's Android.Views.AbsSavedState: a view's saved state, which carries the state of the
// class above it (SuperState) and writes that first into a Parcel.
using System;
using Android.OS;

namespace Android.Views
{
	public abstract partial class AbsSavedState : Java.Lang.Object, IParcelable
	{
		/// <summary>The state of a view with nothing to save.</summary>
		public static readonly AbsSavedState EmptyState = new Empty();

		private readonly IParcelable superState;

		private AbsSavedState()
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
			IParcelable read = source.ReadParcelable();
			superState = read ?? EmptyState;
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

		private sealed class Empty : AbsSavedState
		{
		}
	}
}
