// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
namespace Android.Views
{
	public partial class View
	{
		public const int NoId = -1;

		public virtual int Id { get; set; } = NoId;

		public IViewParent Parent { get; internal set; }

		public virtual ViewStates Visibility { get; set; }

		public virtual bool Enabled { get; set; } = true;

		public int Width { get; internal set; }

		public int Height { get; internal set; }

		public virtual float Alpha { get; set; } = 1f;

		public virtual float ScaleX { get; set; } = 1f;

		public virtual float ScaleY { get; set; } = 1f;

		public virtual float TranslationX { get; set; }

		public virtual float TranslationY { get; set; }

		public virtual float Rotation { get; set; }

		public virtual float RotationX { get; set; }

		public virtual float RotationY { get; set; }

		public virtual float PivotX { get; set; }

		public virtual float PivotY { get; set; }

		public virtual int ScrollY { get; set; }

		public View FindViewById(int id)
		{
			return FindViewTraversal(id);
		}

		protected internal virtual View FindViewTraversal(int id)
		{
			return id == Id ? this : null;
		}

		public virtual bool CanScrollVertically(int direction)
		{
			return direction < 0 && ScrollY > 0;
		}
	}
}
