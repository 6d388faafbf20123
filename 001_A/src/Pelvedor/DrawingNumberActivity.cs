using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// The previewer's "start app" screen: the designer types an app's drawing number and the app
	/// starts as one tapped in the list of installed apps does, behind the loading screen.
	/// </summary>
	[Activity(WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateVisible)]
	class DrawingNumberActivity : Activity
	{
		private global::Android.Widget.EditText txtDrawingNumber;
		private Button btnStart;
		private string startedNumber;

		public DrawingNumberActivity()
		{
		}

		public DrawingNumberActivity(IntPtr ptr, JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var root = new LinearLayout(this) { Orientation = Orientation.Vertical };
			root.SetBackgroundResource(Resource.Drawable.designer_background);

			txtDrawingNumber = new global::Android.Widget.EditText(this) { Hint = L.S["Drawing number"] };
			txtDrawingNumber.SetSingleLine(true);
			txtDrawingNumber.SetTextColor("primary_text_color");
			txtDrawingNumber.SetDesignerFont();
			root.AddView(txtDrawingNumber, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

			btnStart = new Button(this) { Text = L.S["Start"] };
			btnStart.Click += HandleStartClick;
			root.AddView(btnStart, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

			SetContentView(root);
		}

		protected override void OnResume()
		{
			base.OnResume();
			Runtime.ApplicationInstance.CurrentActivity = this;
		}

		private void HandleStartClick(object sender, EventArgs e)
		{
			// Drawing numbers are shown and kept in upper case.
			var drawingNumber = (txtDrawingNumber.Text ?? string.Empty).Trim().ToUpper();
			if (string.IsNullOrEmpty(drawingNumber))
				return;

			startedNumber = drawingNumber;
			var intent = new Intent(this, typeof(LoadAppActivity));
			intent.PutExtra("app_name", drawingNumber);
			StartActivity(intent);
			Finish();
		}

		protected override void OnStop()
		{
			base.OnStop();
			// The app starts once the loading screen is up and listens to the runtime (an invalid number is told at once).
			if (startedNumber != null)
				Runtime.StartApplication(startedNumber, Runtime.ApplicationInstance.CurrentActivity);
			startedNumber = null;
		}
	}
}
