// Stand-in for Mono.Android's Android.Text.Method.PasswordTransformationMethod: shows a dot for each character.
using Android.Views;

namespace Android.Text.Method
{
	public partial class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
	{
		static PasswordTransformationMethod instance;

		public static PasswordTransformationMethod Instance
		{
			get { return instance ?? (instance = new PasswordTransformationMethod()); }
		}

		public Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, View view)
		{
			return new Java.Lang.String(new string('\u2022', source.Length()));
		}
	}
}
