/*
 * Builds message groups for a folder selector: each group gets a fixed description and fixed input
 * and response definitions. Its name comes from the item's id, and the application item assigned
 * to the selector is kept for the container interface.
 */
namespace Pelvedor
{
	[SortHelper("MessagesCategories")]
	internal sealed class GroupSelectorFolderViewModel : GroupSelectorViewModel<IMessageViewModel>, IApplicationItemContainer
	{
		private ApplicationItem applicationItem;

		public GroupSelectorFolderViewModel()
		{
		}

		public ApplicationItem ApplicationItem
		{
			get
			{
				return this.applicationItem;
			}
			set
			{
				this.applicationItem = value;
			}
		}

		protected override string GetGroupName(ApplicationItem item)
		{
			const string sectionFormat = "[GroupSelectorFolderViewModel.DescriptionSectionFormat]";
			// The "N" format writes the Guid as 32 hex digits with no hyphens, and that text is
			// put into the section format.
			return string.Format(sectionFormat, item.Id.ToString("N"));
		}

		protected override IMessageViewModel CreateGroup(ApplicationItem item)
		{
			return new MessageViewModel(this.GetDescription, "[GroupSelectorFolderViewModel.InputDefinition]", "[GroupSelectorFolderViewModel.ResponseDefinition]");
		}

		private string GetDescription()
		{
			return "[GroupSelectorFolderViewModel.DescriptionBody]";
		}
	}
}
