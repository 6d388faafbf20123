using Android.Graphics.Drawables;
using Pelvedor;

namespace A
{
	/// <summary>
	/// class used for holding a label and an image
	/// </summary>
	internal sealed class VQU
	{
		/// <summary>
		/// Plain holder pairing a label with an image; both may be null.
		/// </summary>
		private string text;
		private Drawable drawable;
		public VQU(string text, Drawable drawable){
			Text = text;
			Drawable = drawable;
		}
		public string Text{
			get{
				return text;
			}
			set {
				text = value;
			}
		}

		public Drawable Drawable{
			get{
				return drawable;
			}
			set {
				drawable = value;
			}
		}
	}

}
