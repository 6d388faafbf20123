/*
 * Wraps a list content and lets a category content be attached through JU; MU reports that
 * category's name, or the wrapped Category text while none is attached.
 */
using Pelvedor;
using Pelvedor.DataModels;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class LRM : CMSListContent
	{
		private CMSListContent categoryContent;

		public LRM(CMSListContent D) : base(D)
		{
		}

	    public string MU
	    {
	        get
	        {
	            if (categoryContent != null)
	                return categoryContent.Name;
	            return this.Category;
	        }
	    }

        public CMSListContent CategoryContent { get {return categoryContent;} }

        public void JU(CMSListContent D)
	    {
	        categoryContent = D;
	    }
	}
}
