// Stand-in for Mono.Android's Android.Resource: the numbers of the framework's own resources (android.R).
namespace Android
{
	public sealed partial class Resource
	{
		public sealed partial class Attribute
		{
			public const int ProgressBarStyleHorizontal = 16842873;
			public const int StateFocused = 16842908;
			public const int StateEnabled = 16842910;
			public const int StateChecked = 16842912;
			public const int StateSelected = 16842913;
			public const int StatePressed = 16842919;
		}

		public sealed partial class Drawable
		{
			public const int IcMenuPreferences = 17301570;
			public const int IcMenuSend = 17301586;
		}

		public sealed partial class Id
		{
			public const int Background = 16908288;
			public const int Content = 16908290;
			public const int Empty = 16908292;
			public const int Progress = 16908301;
			public const int Tabhost = 16908306;
			public const int Text1 = 16908308;
			public const int Home = 16908332;
		}

		public sealed partial class Layout
		{
			public const int SimpleSpinnerItem = 17367048;
			public const int SimpleSpinnerDropDownItem = 17367049;
		}

		public sealed partial class String
		{
		}

		public sealed partial class Style
		{
			public const int ThemeTranslucentNoTitleBar = 16973840;
		}
	}
}
