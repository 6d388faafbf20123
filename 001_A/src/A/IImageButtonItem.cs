/*
 * Declares an image button item that exposes two int drawable values, one for the disabled state,
 * a Drawable, and a parameterless Update.
 */
using Android.OS;
using Android.Content;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Helpers;

using Java.Interop;

using Java.IO;

using Pelvedor.Services;
using Pelvedor.Framework;

using static Android.Views.View;
using Android.Text.Method;

namespace A
{
	#region interface
	internal interface IImageButtonItem
		{
			int Drawable { get; }

			int DrawableDisabled { get; }

			Android.Graphics.Drawables.Drawable ImageDrawable { get; }

			void Update(); 
		} 
	#endregion
}
