using Android.Views;

namespace Pelvedor.Components.Animation.Transition
{
	/// <summary>
	/// The state of one scroll frame of a pager, handed to an ITransition: the page on the left
	/// (position) and on the right (position + 1), the pager itself, the direction of the swipe
	/// and how far it has gone (0..1 and in pixels).
	/// </summary>
	internal class TransitionInfo
	{
		public ViewGroup Left { get; set; }

		public ViewGroup Right { get; set; }

		public ViewGroup Container { get; set; }

		public TransitionDirection Direction { get; set; }

		public float PositionOffset { get; set; }

		public int PositionOffsetPixels { get; set; }
	}
}
