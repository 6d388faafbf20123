/*
 * Builds a list entry from a CMSListContent record by copying its id, order, image id and name.
 */
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	internal sealed class CmsListItem : AMObject
	{
		public CmsListItem()
		{
		}

		public CmsListItem(CMSListContent content)
			: this()
		{
			LoadFrom(content);
		}

		internal string Name { get; set; }

		internal string ImageUrl { get; set; }

		internal int Order { get; set; }

		private void LoadFrom(CMSListContent content)
		{
			Id = content.Id;
			Order = content.Order;
			// ImageUrl takes the raw ImageId value; no URL is built here.
			ImageUrl = content.ImageId;
			Name = content.Name;
		}
	}
}
