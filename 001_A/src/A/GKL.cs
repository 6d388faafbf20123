/*
 * Shows an AQN data object inside a widget. The static YIN creates a child ApplicationItem of type
 * GKL that carries the object. On wiring, the object's V fills a new frame layout, which is then
 * added to the root view. On destroy, the object's CleanUp runs first.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;

	internal sealed class GKL : Pelvedor.WidgetBase
	{
		private DWFrameLayout contentView;

		public GKL()
		{ }

		public GKL(IntPtr Q, JniHandleOwnership N):base(Q, N)
		{ }

		public AQN DataItem
		{
			get
			{
				// This is null when the item's data object is not an AQN, and then OnDestroyView
				// and ActivityDidWire throw NullReferenceException.
				return ApplicationItem.DataObject as AQN;
			}
		}

		public override void OnDestroyView()
		{
			if (DataItem.CleanUp != null)
			{
				DataItem.CleanUp();
			}
			base.OnDestroyView();
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			contentView = new DWFrameLayout(base.Context);
			var visualRoot = DataItem.V(contentView, ApplicationItem.OT);
			base.GetRootViewAs<ViewGroup>(false).AddView(contentView);
		}

		internal static Pelvedor.ApplicationItem YIN(Pelvedor.ApplicationItem Q, string N, AQN T)
		{
			var item = Q.CreateChild(N, typeof(GKL), new KeyValuePair<string, string>[0]);
			item.DataObject = T;
			return item;
		}
	}
}
