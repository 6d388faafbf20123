using Android.Graphics;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// The names that the copies of other builds in A/ (and a few framework files) call these helpers by.
	/// Each stands for the member it hands on to; the twins say which (A/HLL.cs and A/PMU.cs against
	/// SlidingActivity.cs, A/ParallaxImageView.cs against Controls/ParallaxImageView.cs, the event view
	/// holders against EventViewHolder.cs, Droid/.../QuestionActivity.cs against QuestionFragment.cs).
	/// </summary>
	internal static partial class AndroidExtensions
	{
		// aje, abd, ajd, aay: IsDestroyed (a view or object that is gone) in four builds.
		internal static bool aje(this Java.Lang.Object self) => IsDestroyed(self);
		internal static bool abd(this Java.Lang.Object self) => IsDestroyed(self);
		internal static bool ajd(this Java.Lang.Object self) => IsDestroyed(self);
		internal static bool aay(this Java.Lang.Object self) => IsDestroyed(self);

		// abd on a bitmap (A/RLU.cs, A/ETU.Views.cs, whose build calls IsDestroyed aay): Destroy (recycle) it.
		internal static void abd(this Bitmap self) => Destroy(self);

		// ajh, abh, abb: SetNormalText (text in, hidden when empty unless visibleIfTextEmpty).
		internal static TView ajh<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abh<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abb<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
	}
}
