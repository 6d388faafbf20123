// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
using System.Collections.Generic;

namespace Android.Views
{
	public abstract partial class ViewGroup : IViewParent
	{
		readonly List<View> children = new List<View>();

		public int ChildCount
		{
			get { return children.Count; }
		}

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public virtual void AddView(View child)
		{
			children.Add(child);
			child.Parent = this;
		}

		public virtual void RemoveView(View view)
		{
			if (children.Remove(view))
				view.Parent = null;
		}

		protected internal override View FindViewTraversal(int id)
		{
			if (id == Id)
				return this;
			foreach (View child in children)
			{
				View found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
