using System;
using System.Linq;

using static AppData.MitaDex;
using Pelvedor.DataModel;

namespace Pelvedor
{
	partial class DesignerManager
	{
		public ApplicationItem CreateItem(string name, string widget, Guid? parentId)
		{
			// Exact lookup: an unknown widget name throws KeyNotFoundException.
			var definition = Definitions[widget];
			var item = new ApplicationItem
			{
				Id = Guid.NewGuid(),
				Caption =  name != null ? name : definition.DisplayName,
				Widget = definition.Name,
				ParentID = parentId,
				IsClientOnly = false,
				Parent = (parentId.HasValue ? DreamApp.FindById(parentId.Value) : null),
				Image = definition.ImageId,
				WidgetId = definition.Id.ToString()
			};
			if (DreamApp != null)
			{
				var imageId = Guid.Empty;
				// Only an image id that parses as a non-empty Guid is registered with the app.
				if (Guid.TryParse((item.Image ?? string.Empty), out imageId) && Guid.Empty != imageId)
				{
					if (DreamApp.PelveDorImages == null)
						DreamApp.PelveDorImages = new System.Collections.Generic.List<ImageMetaData>();
					DreamApp.PelveDorImages.Add(new ImageMetaData { Id = imageId, CanChangeColor = true });
				}
			}
			// Required properties get DefaultValue even when it is null, so their key is always
			// present on the new item.
			foreach (var prop in definition.Properties.Where(itm => itm.IsRequired || itm.HasDefaultValue).Where(itm => itm.IsVisualHint == false))
			{
				item[prop.Name] = prop.DefaultValue;
			}
			return item;
		}
	}
}
