// Stand-in for Mono.Android's Android.Net.Uri (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Net
{
	public abstract partial class Uri : Java.Lang.Object
	{
		public static Uri Parse(string uriString)
		{
			return new StringUri(uriString);
		}

		sealed class StringUri : Uri
		{
			readonly string text;

			public StringUri(string text)
			{
				this.text = text;
			}

			public override string ToString()
			{
				return text;
			}
		}
	}
}
