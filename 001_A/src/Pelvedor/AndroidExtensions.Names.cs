using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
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

		// H, plain static so that no x.H() elsewhere binds to it (one build's overloads; twins A/YCJ.cs = DrawableCache.cs, A/LocationsCMSListFragment.cs = A/ZHN.cs = A/HLL.cs
		// against SlidingActivity.cs): IsDisposed; Release and Destroy of a drawable; SetWeight; SetFont; HideWhenStringIsNullOrEmpty;
		// AddViews; SetColor; FadeIn (A/PVJ.cs: shown, then faded in).
		internal static bool H(Java.Lang.Object self) => IsDisposed(self);
		internal static void H(Drawable self, View view) => Release(self, view);
		internal static bool H(Drawable self, bool recycle) => Destroy(self, recycle);
		internal static TView H<TView>(TView self, float weight) where TView : View => SetWeight(self, weight);
		internal static TView H<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
		internal static TView H<TView>(TView self, string value) where TView : View => HideWhenStringIsNullOrEmpty(self, value);
		internal static TGroup H<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => AddViews(self, views);
		internal static TDrawable H<TDrawable>(TDrawable self, Color color, bool useAlpha) where TDrawable : Drawable => SetColor(self, color, useAlpha);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator H(View self, long duration, System.Action onEnd) => FadeIn(self, duration, onEnd);

		// T (another build's overloads; twins A/HLL.cs against SlidingActivity.cs, A/LoadingIndicatorView.cs, A/THN.cs and A/WUN.cs
		// show then fade in): IsDisposed, Release of a drawable, SetMargins, SetFont, SetColor, AddViews, FadeIn, SetSize, Distance.
		// Not T(view, string) (hide-when-empty in A/RssMediaAlbum.cs, a web view's source in A/PRO.cs) nor T(view, bool, bool).
		internal static bool T(Java.Lang.Object self) => IsDisposed(self);
		internal static void T(Drawable self, View view) => Release(self, view);
		internal static TView T<TView>(TView self, int left, int top, int right, int bottom) where TView : View => SetMargins(self, left, top, right, bottom);
		internal static TView T<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
		internal static TView T<TView>(TView self, Style style, TypefaceStyle typefaceStyle, string font) where TView : TextView => SetFont(self, style, typefaceStyle, font);
		internal static TDrawable T<TDrawable>(TDrawable self, Color color, bool useAlpha) where TDrawable : Drawable => SetColor(self, color, useAlpha);
		internal static TGroup T<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => AddViews(self, views);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator T(View self, long duration, System.Action onEnd) => FadeIn(self, duration, onEnd);
		internal static TView T<TView>(TView self, int width, int height) where TView : View => SetSize(self, width, height);
		internal static double T(Color color, Color other) => Distance(color, other);

		// C (twins A/HLL.cs against SlidingActivity.cs: Destroy of a view; A/A.UTJ.cs against A/TEM.cs: IsDisposed and Release of a
		// drawable), SetFont, SetSize (A/BMF.cs as A/XUJ.cs's T).
		internal static void C(View self) => Destroy(self);
		internal static bool C(Java.Lang.Object self) => IsDisposed(self);
		internal static void C(Drawable self, View view) => Release(self, view);
		internal static TView C<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
		internal static TView C<TView>(TView self, int width, int height) where TView : View => SetSize(self, width, height);

		// More builds' names (same shapes and twins: A/HVF.cs = A/LijstDetail_Fragment.cs, A/IHB.cs and DWEventListItemViewHolder.cs =
		// EventViewHolder.cs, A/WUN.cs's reflection = A/ETU.Views.cs; jlj is IsDestroyed on an object, SetNormalText on a text view).
		internal static bool jkm(this Java.Lang.Object self) => IsDestroyed(self);
		internal static bool aax(this Java.Lang.Object self) => IsDestroyed(self);
		internal static bool jkn(this Java.Lang.Object self) => IsDestroyed(self);
		internal static bool jlj(this Java.Lang.Object self) => IsDestroyed(self);
		internal static TView jlj<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView iln<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abc<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView jkq<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView ajg<TView>(this TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => SetNormalText(self, text, visibleIfTextEmpty);
		internal static void aji(this Bitmap self) => Destroy(self);

		// aix, aav, aap, aaq, aiw (a new container or pager, (true, true)): MatchParent, as the framework's own screens call it.
		internal static TView aix<TView>(this TView self, bool width = true, bool height = true) where TView : View => MatchParent(self, width, height);
		internal static TView aav<TView>(this TView self, bool width = true, bool height = true) where TView : View => MatchParent(self, width, height);
		internal static TView aap<TView>(this TView self, bool width = true, bool height = true) where TView : View => MatchParent(self, width, height);
		internal static TView aaq<TView>(this TView self, bool width = true, bool height = true) where TView : View => MatchParent(self, width, height);
		internal static TView aiw<TView>(this TView self, bool width = true, bool height = true) where TView : View => MatchParent(self, width, height);

		// Short names of further builds, by the shapes that the twins above fixed (an object in a test: IsDisposed, beside the
		// IsDestroyed names; (text view, style, "") SetFont; (view, view.Text) HideWhenStringIsNullOrEmpty; (group, views) AddViews;
		// (view, 400, null) after showing it FadeIn; (view, 1f) SetWeight). Single-object overloads only where no use is a teardown.
		internal static bool Z(Java.Lang.Object self) => IsDisposed(self);
		internal static TGroup Z<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => AddViews(self, views);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator Z(View self, long duration, System.Action onEnd) => FadeIn(self, duration, onEnd);
		internal static bool V(Java.Lang.Object self) => IsDisposed(self);
		internal static TView V<TView>(TView self, string value) where TView : View => HideWhenStringIsNullOrEmpty(self, value);
		internal static TView V<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator V(View self, long duration, System.Action onEnd) => FadeIn(self, duration, onEnd);
		internal static bool D(Java.Lang.Object self) => IsDisposed(self);
		internal static TGroup D<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => AddViews(self, views);
		internal static TView D<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
		internal static TView G<TView>(TView self, string value) where TView : View => HideWhenStringIsNullOrEmpty(self, value);
		internal static TView G<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
		internal static TView Q<TView>(TView self, float weight) where TView : View => SetWeight(self, weight);
		internal static TView Q<TView>(TView self, Style style, string font) where TView : TextView => SetFont(self, style, font);
	}
}
