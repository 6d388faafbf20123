/*
 * Marks NewsListing with YUH("News"), keeps UH false, and holds the fallback DateFormat.
 */
namespace A
{
	[YUH("News")]
	sealed partial class NewsListing : KV<Pelvedor.CMSListContent, Android.Widget.LinearLayout, LK<Pelvedor.CMSListContent>>
	{
		internal override bool UH
		{
			get
			{
				return false;
			}
		}

		public string DateFormat = YWC.H(201802);
	}
}
