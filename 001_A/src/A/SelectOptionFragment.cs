/*
 * Declares an image gallery. Each image has an image URL, a thumbnail URL, a caption and a string
 * id. A source reloads its Images list and raises Loaded or LoadFailed.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Webkit;
using Android.Runtime;
using Android.Annotation;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Android.Text;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Framework;
using Pelvedor.Helpers;
using Pelvedor.Parse;
using Pelvedor.OpenTK;
using Pelvedor.CSharpEval;

using static Android.Views.View;

namespace A
{
	#region interface
	[TU(AllMembers = true)]
	internal interface IGalleryImage

	{

		string ImageUrl { get; set; }


		string ThumbUrl { get; set; }


		string Caption { get; set; }



		string InternalGuid { get; set; }
	}

	/// <summary>
	/// The TImage constraint lets a source expose a concrete image type through Images without
	/// casts.
	/// </summary>
	[TU(AllMembers = true)]
	internal interface IGallerySource<TImage> where TImage : IGalleryImage

	{
		void Reload();

		event YFD Loaded;

    event NFD LoadFailed;

	    List<TImage> Images { get; }
	} 
	#endregion
}
