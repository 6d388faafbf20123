/*
 * Declares an interface with four string properties for image, thumbnail, caption and identifier,
 * and a generic delegate that takes a completion callback.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NineOldAndroids.Animations;
using NineOldAndroids.Views;
using System;

namespace A {
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface XLI {
		string ImageUrl { get; set; }
		string ThumbUrl { get; set; }
		string Caption { get; set; }
		string InternalGuid { get; set; }
	}
}

namespace A {
	using System.Timers;
	/// <summary>
	/// The caller gets no return value and instead passes a callback that receives both the result
	/// and an exception.
	/// </summary>
	internal delegate void YFI<I>(Action<I, Exception> onCompleted);
}
