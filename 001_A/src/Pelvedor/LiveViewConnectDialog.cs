using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// Shown when more than one designer's browser is open for the user: lists those browsers
	/// (<see cref="RemoteViewerBase.AvailableDesigners"/>) and connects the device to the one
	/// tapped. Cancel keeps the connection as it is.
	/// </summary>
	class LiveViewConnectDialog : Dialog
	{
		public LiveViewConnectDialog(Context context) : base(context)
		{
			SetTitle(L.S["Connect to browser"]);
			SetCancelable(true);

			var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
			foreach (var designer in AppData.RemoteViewer.AvailableDesigners.Items.ToList())
			{
				var chosen = designer;
				var button = new Button(context) { Text = designer.DisplayName.OrWhenNullOrEmpty(designer.FriendlyName) };
				button.Click += (sender, e) =>
				{
					AppData.RemoteViewer.ConnectToDesigner(chosen);
					Dismiss();
				};
				root.AddView(button, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}

			var btnCancel = new Button(context) { Text = L.S["Cancel"] };
			btnCancel.Click += (sender, e) => Cancel();
			root.AddView(btnCancel, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

			SetContentView(root);
		}
	}
}
