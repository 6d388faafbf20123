// Stand-in for Mono.Android's Android.Views.Animations.Dimension: how an animation value is read: absolute or relative to the view or its parent.
namespace Android.Views.Animations
{
	public enum Dimension
	{
		Absolute = 0,
		RelativeToSelf = 1,
		RelativeToParent = 2,
	}
}
