/*
 * Builds ZoomableVM renders for components, caching them by component Id, by wrapping a Gallery
 * created from the first component in the parent chain that is not client-only.
 */
using Pelvedor.CMS.Models;
using System;
using Pelvedor.Mobile.API.Models.CMS;
using Pelvedor.Mobile.API.Models.CMS.Components;
using Pelvedor.Mobile.UI.ComponentRender;
using Valvonix.Serialization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Pelvedor.CMS.Models
{
	[Factory("Foto", 3, "Pelvedor CMS")]
	[JsonSerializable(AllMembers = true)]
	sealed class ZoomableRenderFactory : RenderFactory<ZoomableVM>
	{
		public ZoomableRenderFactory() { }

		protected override string GetCacheKey(Component component)
		{
			return string.Format("LzxZoomableVM_{0}", component.Id);
		}

		protected override ZoomableVM newRender(Component component)
		{
			var parent = GetFirtsNonClientOnlyParent(component);
			return new ZoomableVM(Gallery.Create(parent, true, default(Guid?)));
		}

		/// <summary>
		/// recupère la première instance non dynamic
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		private Component GetFirtsNonClientOnlyParent(Component component)
		{
			// Walks up while the component is client-only and has a parent; any component without
			// a parent yields null, even one that is not client-only.
			if (!component.IsClientOnly || component.Parent == null) {
				return component.Parent == null ? null : component;
			}
			return GetFirtsNonClientOnlyParent(component.Parent);
		}
	}
}
