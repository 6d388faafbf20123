/*
 * Builds a new ApplicationItem from the widget definition registered under the given name and
 * links it to its parent when a parent id is given. It records the widget's image in the loaded
 * app's image list. It then seeds the item with values for properties that are required or have a
 * default and are not visual hints.
 */
using System;
using System.Linq;

using Pelvedor.DataModel;

namespace Pelvedor
{
	partial class DesignerManager
	{
		public ApplicationItem CreateItem(string name, string widget, Guid? parentId)
		{
			// Definitions ignores case, but an unknown name throws KeyNotFoundException here
			// rather than falling back to WidgetDefinition.Unknown.
			var definition = Definitions[widget];
			var item = new ApplicationItem
			{
				Id = Guid.NewGuid(),
				Caption =  name != null ? name : definition.DisplayName,
				Widget = definition.Name,
				ParentID = parentId,
				IsClientOnly = false,
				Parent = (parentId.HasValue ? AppData.MitaDex.DreamApp.FindById(parentId.Value) : null),
				Image = definition.ImageId,
				WidgetId = definition.Id.ToString()
			};
			if (AppData.MitaDex.DreamApp != null)
			{
				var imageId = Guid.Empty;
				if (Guid.TryParse((item.Image ?? string.Empty), out imageId) && Guid.Empty != imageId)
				{
					if (AppData.MitaDex.DreamApp.PelveDorImages == null)
						AppData.MitaDex.DreamApp.PelveDorImages = new System.Collections.Generic.List<ImageMetaData>();
					AppData.MitaDex.DreamApp.PelveDorImages.Add(new ImageMetaData { Id = imageId, CanChangeColor = true });
				}
			}
			foreach (var prop in definition.Properties.Where(itm => itm.IsRequired || itm.HasDefaultValue).Where(itm => itm.IsVisualHint == false))
			{
				item[prop.Name] = prop.DefaultValue;
			}
			return item;
		}
	}
}
