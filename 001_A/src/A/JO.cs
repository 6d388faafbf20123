using System;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that other copies (JVC, GVC, _ExtensionRegex's CommentProvider,
	/// MediaDownloader) call it by, as <see cref="OG"/> and <see cref="BX"/> do for theirs. The twins say which:
	/// e_ and d_ are AllowRotation and FullScreen (JVC against Photo2Slider: rotation allowed while shown, full screen in
	/// landscape, both restored on hide), LC with a function reads a value on the main thread (RunOnUiThreadAsync).
	/// </summary>
	internal static class JO
	{
		internal static bool e_
		{
			get { return UIManager.AllowRotation; }
			set { UIManager.AllowRotation = value; }
		}

		internal static bool d_
		{
			get { return UIManager.FullScreen; }
			set { UIManager.FullScreen = value; }
		}

		internal static Task<T> LC<T>(Func<T> func)
		{
			return UIManager.RunOnUiThreadAsync(func);
		}
	}
}
