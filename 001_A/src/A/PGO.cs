/*
 * Five events carry DataEventArgs<H>, and AnimationViewDelegate maps an H to an Android View. QH,
 * XH and the first OH can be called with no arguments, because all their parameters have defaults.
 * The second OH overload still needs its string.
 */
using Android.Views;
using System;

namespace A
{
	using Pelvedor;
	internal interface PGO<H>
	{
		event EventHandler<DataEventArgs<H>> O;
		event EventHandler<DataEventArgs<H>> Q;
		event EventHandler<DataEventArgs<H>> X;
		event EventHandler<DataEventArgs<H>> G;
		event EventHandler<DataEventArgs<H>> U;
		Func<H, View> AnimationViewDelegate {
			get;
			set;
		}
		string AnimationId {
			get;
		}
		void QH(H H = default(H), string T = null);
		void XH(H H = default(H), string T = null);
		void OH(H H = default(H), H T = default(H));
		void OH(string H, H T = default(H), H O = default(H));
	}
}
