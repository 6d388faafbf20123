using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace A
{
	/// <summary>
	/// The obfuscated names by which the copies in A/ call AndroidExtensions (this name resolves to this
	/// class inside namespace A); each hands on to the framework's member (see Pelvedor/AndroidExtensions.Names.cs).
	/// Plain static methods, not extensions, so that x.name() still finds the framework's extension.
	/// </summary>
	internal static partial class AndroidExtensions
	{
		// aje, abd, ajd, aay: IsDestroyed.
		internal static bool aje(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static bool abd(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static bool ajd(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static bool aay(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);

		// Get_TranslationY, Set_TranslationY: the framework's members of the same names.
		internal static float Get_TranslationY(View self) => Pelvedor.AndroidExtensions.Get_TranslationY(self);
		internal static void Set_TranslationY(View self, float value) => Pelvedor.AndroidExtensions.Set_TranslationY(self, value);

		// abd on a bitmap: Destroy.
		internal static void abd(Bitmap self) => Pelvedor.AndroidExtensions.Destroy(self);

		// ajh, abh, abb: SetNormalText.
		internal static TView ajh<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abh<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abb<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);

		// H (one build's overloads; twins A/YCJ.cs = DrawableCache.cs, A/LocationsCMSListFragment.cs = A/ZHN.cs = A/HLL.cs
		// against SlidingActivity.cs): IsDisposed; Release and Destroy of a drawable; SetWeight; SetFont; HideWhenStringIsNullOrEmpty;
		// AddViews; SetColor; FadeIn (A/PVJ.cs: shown, then faded in).
		internal static bool H(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDisposed(self);
		internal static void H(Drawable self, View view) => Pelvedor.AndroidExtensions.Release(self, view);
		internal static bool H(Drawable self, bool recycle) => Pelvedor.AndroidExtensions.Destroy(self, recycle);
		internal static TView H<TView>(TView self, float weight) where TView : View => Pelvedor.AndroidExtensions.SetWeight(self, weight);
		internal static TView H<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static TView H<TView>(TView self, string value) where TView : View => Pelvedor.AndroidExtensions.HideWhenStringIsNullOrEmpty(self, value);
		internal static TGroup H<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => Pelvedor.AndroidExtensions.AddViews(self, views);
		internal static TDrawable H<TDrawable>(TDrawable self, Color color, bool useAlpha) where TDrawable : Drawable => Pelvedor.AndroidExtensions.SetColor(self, color, useAlpha);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator H(View self, long duration, System.Action onEnd) => Pelvedor.AndroidExtensions.FadeIn(self, duration, onEnd);

		// The framework's own names, which the copies call on this class (CS1929 on main): plain forwarders.
		internal static void NotDestroyed<T>(T self, System.Action<T> action) where T : Java.Lang.Object => Pelvedor.AndroidExtensions.NotDestroyed(self, action);
		internal static TResult NotDestroyed<T, TResult>(T self, System.Func<T, TResult> func, TResult fallback = default(TResult)) where T : Java.Lang.Object => Pelvedor.AndroidExtensions.NotDestroyed(self, func, fallback);
		internal static void NotDisposed<T>(T self, System.Action<T> action) where T : Java.Lang.Object => Pelvedor.AndroidExtensions.NotDisposed(self, action);
		internal static TResult NotDisposed<T, TResult>(T self, System.Func<T, TResult> func, TResult fallback = default(TResult)) where T : Java.Lang.Object => Pelvedor.AndroidExtensions.NotDisposed(self, func, fallback);
		internal static TView SetBorder<TView>(TView self, Color color, int width, float radius) where TView : View => Pelvedor.AndroidExtensions.SetBorder(self, color, width, radius);
		internal static void Debug(System.Exception exception, string msg = null, bool showStackTrace = true, bool asWarning = false) => Pelvedor.AndroidExtensions.Debug(exception, msg, showStackTrace, asWarning);
		internal static void Release(View self) => Pelvedor.AndroidExtensions.Release(self);
		internal static void Destroy(View self) => Pelvedor.AndroidExtensions.Destroy(self);
		internal static int Dip(int value, global::Android.Content.Context context = null) => Pelvedor.AndroidExtensions.Dip(value, context);

		// T (another build's overloads; twins A/HLL.cs against SlidingActivity.cs, A/LoadingIndicatorView.cs, A/THN.cs and A/WUN.cs
		// show then fade in): IsDisposed, Release of a drawable, SetMargins, SetFont, SetColor, AddViews, FadeIn, SetSize, Distance.
		// Not T(view, string) (hide-when-empty in A/RssMediaAlbum.cs, a web view's source in A/PRO.cs). T(view, bool, bool):
		// SetVisible (A/ControlVideoView.cs's full screen button against DWMovie.Android.cs).
		internal static bool T(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDisposed(self);
		internal static void T(Drawable self, View view) => Pelvedor.AndroidExtensions.Release(self, view);
		internal static TView T<TView>(TView self, int left, int top, int right, int bottom) where TView : View => Pelvedor.AndroidExtensions.SetMargins(self, left, top, right, bottom);
		internal static TView T<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static TView T<TView>(TView self, Pelvedor.Style style, TypefaceStyle typefaceStyle, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, typefaceStyle, font);
		internal static TDrawable T<TDrawable>(TDrawable self, Color color, bool useAlpha) where TDrawable : Drawable => Pelvedor.AndroidExtensions.SetColor(self, color, useAlpha);
		internal static TGroup T<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => Pelvedor.AndroidExtensions.AddViews(self, views);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator T(View self, long duration, System.Action onEnd) => Pelvedor.AndroidExtensions.FadeIn(self, duration, onEnd);
		internal static TView T<TView>(TView self, int width, int height) where TView : View => Pelvedor.AndroidExtensions.SetSize(self, width, height);
		internal static double T(Color color, Color other) => Pelvedor.AndroidExtensions.Distance(color, other);
		internal static TView T<TView>(TView self, bool visible, bool collapse) where TView : View => Pelvedor.AndroidExtensions.SetVisible(self, visible, collapse);

		// C (twins A/HLL.cs against SlidingActivity.cs: Destroy of a view; A/A.UTJ.cs against A/TEM.cs: IsDisposed and Release of a
		// drawable), SetFont, SetSize (A/BMF.cs as A/XUJ.cs's T).
		internal static void C(View self) => Pelvedor.AndroidExtensions.Destroy(self);
		internal static bool C(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDisposed(self);
		internal static void C(Drawable self, View view) => Pelvedor.AndroidExtensions.Release(self, view);
		internal static TView C<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static TView C<TView>(TView self, int width, int height) where TView : View => Pelvedor.AndroidExtensions.SetSize(self, width, height);

		// More builds' names (same shapes and twins: A/HVF.cs = A/LijstDetail_Fragment.cs, A/IHB.cs and DWEventListItemViewHolder.cs =
		// EventViewHolder.cs, A/WUN.cs's reflection = A/ETU.Views.cs; jlj is IsDestroyed on an object, SetNormalText on a text view).
		internal static bool jkm(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static bool aax(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static bool jkn(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static bool jlj(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static TView jlj<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView iln<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abc<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView jkq<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView ajg<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static void aji(Bitmap self) => Pelvedor.AndroidExtensions.Destroy(self);

		// aix, aav, aap, aaq, aiw (a new container or pager, (true, true)): MatchParent, as the framework's own screens call it.
		internal static TView aix<TView>(TView self, bool width = true, bool height = true) where TView : View => Pelvedor.AndroidExtensions.MatchParent(self, width, height);
		internal static TView aav<TView>(TView self, bool width = true, bool height = true) where TView : View => Pelvedor.AndroidExtensions.MatchParent(self, width, height);
		internal static TView aap<TView>(TView self, bool width = true, bool height = true) where TView : View => Pelvedor.AndroidExtensions.MatchParent(self, width, height);
		internal static TView aaq<TView>(TView self, bool width = true, bool height = true) where TView : View => Pelvedor.AndroidExtensions.MatchParent(self, width, height);
		internal static TView aiw<TView>(TView self, bool width = true, bool height = true) where TView : View => Pelvedor.AndroidExtensions.MatchParent(self, width, height);

		// Names of another version of this class (A/SideNavigationActivity.cs = SlidingActivity.cs; A/QuestionWidget.cs = QuestionFragment.cs).
		internal static bool IsViewDisposed(View self) => Pelvedor.AndroidExtensions.IsDestroyed(self);
		internal static TView ShowTextOrHide<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);

		// Short names of further builds, by the shapes that the twins above fixed (an object in a test: IsDisposed, beside the
		// IsDestroyed names; (text view, style, "") SetFont; (view, view.Text) HideWhenStringIsNullOrEmpty; (group, views) AddViews;
		// (view, 400, null) after showing it FadeIn; (view, 1f) SetWeight). Single-object overloads only where no use is a teardown.
		internal static bool Z(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDisposed(self);
		internal static TGroup Z<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => Pelvedor.AndroidExtensions.AddViews(self, views);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator Z(View self, long duration, System.Action onEnd) => Pelvedor.AndroidExtensions.FadeIn(self, duration, onEnd);
		internal static bool V(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDisposed(self);
		internal static TView V<TView>(TView self, string value) where TView : View => Pelvedor.AndroidExtensions.HideWhenStringIsNullOrEmpty(self, value);
		internal static TView V<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static Com.NineOldAndroids.Animations.ObjectAnimator V(View self, long duration, System.Action onEnd) => Pelvedor.AndroidExtensions.FadeIn(self, duration, onEnd);
		internal static bool D(Java.Lang.Object self) => Pelvedor.AndroidExtensions.IsDisposed(self);
		internal static TGroup D<TGroup>(TGroup self, params View[] views) where TGroup : ViewGroup => Pelvedor.AndroidExtensions.AddViews(self, views);
		internal static TView D<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static TView G<TView>(TView self, string value) where TView : View => Pelvedor.AndroidExtensions.HideWhenStringIsNullOrEmpty(self, value);
		internal static TView G<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static TView Q<TView>(TView self, float weight) where TView : View => Pelvedor.AndroidExtensions.SetWeight(self, weight);
		internal static TView Q<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		// SetStyle (A/PollWidget.cs, A/QuestionWidget.cs, A/ContentListWidget.cs: the text view, the style, a font key): SetFont.
		internal static TView SetStyle<TView>(TView self, Pelvedor.Style style, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, font);
		internal static TView SetStyle<TView>(TView self, Pelvedor.Style style, TypefaceStyle typefaceStyle, string font) where TView : TextView => Pelvedor.AndroidExtensions.SetFont(self, style, typefaceStyle, font);
	}
}
