using System;
using PreserveAttribute = Pelvedor.PreserveAttribute;

namespace AM
{
	[WidgetType("Voting")]
	[Preserve(AllMembers = true)]
	internal sealed class VotingWidget : BaseWidget<InfoModel>
	{
		public VotingWidget()
		{
		}

		/// <summary>
		/// The activity tag is made per item by inserting the item's Id into ActivityTagFormat.
		/// </summary>
		protected override string ActivityTag(ApplicationItem item)
		{
			return string.Format(ActivityTagFormat, item.Id);
		}

		/// <summary>
		/// Returns the info model implementation for the VotingWidget
		/// </summary>
		/// <param name="applicationItem"></param>
		/// <returns></returns>
		protected override InfoModel CreateModel(ApplicationItem applicationItem)
		{
			// The model is tied to this device's installation id, and the third argument is passed
			// as true.
			return new CmsInfoModel(applicationItem, new Guid?(Providers.Device.InstallationId), true);
		}
	}
}
