/*
 * Contract for a disposable view wrapper exposing its root View and an ImageButton. It also has
 * ten Action events, one of them carrying a float, and flag, text, time and buffering properties.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using ImageView = Android.Widget.ImageView;

namespace A {
	internal interface EJV : IDisposable {
		event Action EE;
		event Action WE;
		event Action VE;
		event Action JE;
		event Action KE;
		event Action SE;
		event Action<float> QE;
		event Action RE;
		event Action DE;
		event Action ZE;
		View View { get; }
		ImageButton NE { get; }
		bool AE { get; set; }
		bool BE { get; set; }
		bool UE { get; set; }
		bool XE { get; set; }
		bool CE { get; set; }
		bool FE { get; set; }
		bool GE { get; set; }
		bool YE { get; set; }
		/// <summary>
		/// Set-only properties such as this one cannot be read back, so callers that need the
		/// current value must keep their own copy.
		/// </summary>
		string IW { set; }
		string EW { set; }
		float WW { get; set; }
		TimeSpan VW { set; }
		TimeSpan JW { set; }
		string KW { set; }
		float Buffering { get; set; }
		string SW { set; }
		string QW { set; }
		string RW { set; }
	}
}
