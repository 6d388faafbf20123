/*
 * Builds the message-center group, whose request text carries a number stored for one menu item
 * and whose response writes a new number back under the same key. CreateGroup gives
 * MessageViewModel a lambda that builds the request text when it is asked for, plus a post-process
 * handler that reads the result table. Both look up the application item whose Id equals this
 * container's ApplicationItem.ReferenceId, so ApplicationItem must be set, with a reference id,
 * before either runs.
 */
using System;
using System.Data;
using System.Linq;

namespace Pelvedor
{
	[SortHelper("Messages")]
	internal sealed class MessageCenterViewModel : GroupSelectorViewModel<IMessageViewModel>, IApplicationItemContainer
	{
		private readonly IApplicationService applicationService;
		private ApplicationItem applicationItem;

		public MessageCenterViewModel()
		{
			this.applicationService = ServiceLocator.Instance.Resolve<IApplicationService>();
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
			const string SectionFormat = "[MessageCenterViewModel.SectionFormat]";
			// Every item gets the same group name; the item argument is not used.
			return SectionFormat;
		}

		protected override IMessageViewModel CreateGroup(ApplicationItem item)
		{
			return new MessageViewModel(() =>
			{
				ApplicationItem menu = this.applicationService.Application.Items.FirstOrDefault(this.IsApplicationItem);

				// The request text is empty when the referenced item is gone and also when no
				// persist manager resolves for the application id.
				if (menu == null)
				{
					Logger.Warning("Couldn't load previous MessageCenter id because the element was no longer in the application anymore");
					return string.Empty;
				}

				IPersistManager manager = ServiceLocator.Instance.Resolve<IPersistManager>(this.applicationService.Application.Id);
				if (manager != null)
				{
					// The stored value is converted to ulong and placed unquoted in the JSON text
					// as unixTime; the application user fills the quoted user-name field.
					ulong value = ValueConverter.ToUInt64(manager.GetValue("MessageCenterId:dd0fb335-d30c-48a0-8b9e-8df71906d2f9", 0, menu));
					return string.Format("{{\"Webservice\": \"JsonEnglishMessages\", \"ApplicationUserName\": \"{1}\", \"unixTime\": {2} }}", this.applicationService.Application.Id, this.applicationService.Application.ApplicationUser, value);
				}

				return string.Empty;
			}, "MessageCenterIdResult", "Widgets/Messages/Definitions/MessageWebserviceBuild1Input.xml")
			{
				// The handler runs with the response DataSet, so the stored number is replaced
				// only after a response arrives.
				PostProcessDataSetHandler = StaticPostProcessDataSetHandler
			};
		}

		private void StaticPostProcessDataSetHandler(MessageViewModel messageModel, DataSet dataSet)
		{
			ArgumentGuard.NotNull("messageModel", messageModel);
			ArgumentGuard.NotNull("dataSet", dataSet);

			// A response without the result table leaves the stored value unchanged.
			if (!dataSet.Tables.Contains("MessageCenterIdResult"))
				return;

			ApplicationItem currentMenu = this.applicationService.Application.Items.FirstOrDefault(this.IsCurrentMenu);

			if (currentMenu == null)
			{
				Logger.Warning("Couldn't load previous MessageCenter id because the element was no longer in the application anymore");
				return;
			}

			DataTable dataTable = dataSet.Tables["MessageCenterIdResult"];
			// Only the first row is read, and an empty table leaves the stored value as it was.
			if (dataTable.Rows.Count > 0)
			{
				ulong value = ValueConverter.ToUInt64(ValueConverter.GetValue(dataTable.Rows[0], "messageCenterIdentifier"));

				IPersistManager manager = ServiceLocator.Instance.Resolve<IPersistManager>(this.applicationService.Application.Id);
				manager.SetValue("MessageCenterId:dd0fb335-d30c-48a0-8b9e-8df71906d2f9", value, currentMenu);
			}
		}

		private bool IsApplicationItem(ApplicationItem value)
		{
			// ReferenceId is nullable, and reading Value throws when it has none, as does a null
			// ApplicationItem; the exception passes out through FirstOrDefault instead of giving
			// null.
			return value.Id == this.ApplicationItem.ReferenceId.Value;
		}

		private bool IsCurrentMenu(ApplicationItem value)
		{
			return value.Id == this.ApplicationItem.ReferenceId.Value;
		}
	}
}
