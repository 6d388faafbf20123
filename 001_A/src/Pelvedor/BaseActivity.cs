using System;
using Android.App;
using Android.Content;

namespace Pelvedor
{
	/// <summary>
	/// Base of the app's screens. Results of activities it started are also raised as OnResult, so
	/// code outside the screen (UIManager.StartActivityForResultAsync) can wait for them.
	/// </summary>
	internal abstract class BaseActivity : global::Android.Support.V4.App.FragmentActivity
	{
		internal sealed class ResultEventArgs : EventArgs
		{
			public int RequestCode { get; private set; }
			public Result ResultCode { get; private set; }
			public Intent Data { get; private set; }

			public ResultEventArgs(int requestCode, Result resultCode, Intent data)
			{
				RequestCode = requestCode;
				ResultCode = resultCode;
				Data = data;
			}
		}

		protected BaseActivity()
		{
		}

		protected BaseActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal event EventHandler<ResultEventArgs> OnResult;

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			OnResult?.Invoke(this, new ResultEventArgs(requestCode, resultCode, data));
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
		{
			if (!PermissionsManager.OnRequestPermissionsResult(requestCode, permissions, grantResults))
				base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		protected override void OnDestroy()
		{
			OnResult = null;
			base.OnDestroy();
		}
	}
}
