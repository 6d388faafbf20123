// Stand-in for Mono.Android's Android.Views.Animations.TranslateAnimation: moves a view by the distances given,
// in pixels or as parts of the view's or its parent's size (resolved when the animation starts).
namespace Android.Views.Animations
{
	public partial class TranslateAnimation : Animation
	{
		readonly Dimension fromXType, toXType, fromYType, toYType;
		readonly float fromXValue, toXValue, fromYValue, toYValue;

		public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
			: this(Dimension.Absolute, fromXDelta, Dimension.Absolute, toXDelta, Dimension.Absolute, fromYDelta, Dimension.Absolute, toYDelta)
		{
		}

		public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue)
		{
			this.fromXType = fromXType;
			this.fromXValue = fromXValue;
			this.toXType = toXType;
			this.toXValue = toXValue;
			this.fromYType = fromYType;
			this.fromYValue = fromYValue;
			this.toYType = toYType;
			this.toYValue = toYValue;
		}

		public float FromXDelta { get; private set; }
		public float ToXDelta { get; private set; }
		public float FromYDelta { get; private set; }
		public float ToYDelta { get; private set; }

		public override void Initialize(int width, int height, int parentWidth, int parentHeight)
		{
			FromXDelta = ResolveSize(fromXType, fromXValue, width, parentWidth);
			ToXDelta = ResolveSize(toXType, toXValue, width, parentWidth);
			FromYDelta = ResolveSize(fromYType, fromYValue, height, parentHeight);
			ToYDelta = ResolveSize(toYType, toYValue, height, parentHeight);
		}
	}
}
