using Android.Graphics;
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

		// abd on a bitmap: Destroy.
		internal static void abd(Bitmap self) => Pelvedor.AndroidExtensions.Destroy(self);

		// ajh, abh, abb: SetNormalText.
		internal static TView ajh<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abh<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
		internal static TView abb<TView>(TView self, string text, bool visibleIfTextEmpty = false) where TView : TextView => Pelvedor.AndroidExtensions.SetNormalText(self, text, visibleIfTextEmpty);
	}
}
