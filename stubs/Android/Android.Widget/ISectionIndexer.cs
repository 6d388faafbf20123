// Stand-in for Mono.Android's Android.Widget.ISectionIndexer: the sections of a list, for its fast scroller.
using Android.Runtime;

namespace Android.Widget
{
	public partial interface ISectionIndexer : IJavaObject
	{
		int GetPositionForSection(int sectionIndex);

		int GetSectionForPosition(int position);

		Java.Lang.Object[] GetSections();
	}
}
