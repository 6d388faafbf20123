using Pelvedor;

namespace A
{
	/// <summary>
	/// A page that knows its list and current item, so that a pager can step to its siblings: the name
	/// that the copies of the framework in this folder give <see cref="IAMNextPrevious"/> (DPT is
	/// CurrentCollection, APT CurrentItem, PPT MakeSiblingApplicationItem).
	/// </summary>
	internal interface MJJ : IAMNextPrevious, LE
	{
		System.Collections.IList DPT { get; }

		object APT { get; }

		Pelvedor.ApplicationItem PPT(object item);

		System.Collections.IList IAMNextPrevious.CurrentCollection
		{
			get { return this.DPT; }
		}

		object IAMNextPrevious.CurrentItem
		{
			get { return this.APT; }
		}

		ApplicationItem IAMNextPrevious.MakeSiblingApplicationItem(object newCurrentItem)
		{
			return this.PPT(newCurrentItem);
		}
	}
}
