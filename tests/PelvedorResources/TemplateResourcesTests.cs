using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Pelvedor.Resources;
using Xunit;

namespace Tests.PelvedorResources
{
	public class TemplateResourcesTests
	{
		// Every template that TemplateResources names is embedded under a manifest name that the
		// loader strips down to "Templates.<file>", and is a layout with a container at its root.
		[Fact]
		public void EveryNamedTemplateLoadsAsALayout()
		{
			var properties = typeof(TemplateResources).GetProperties(BindingFlags.Public | BindingFlags.Static);
			Assert.NotEmpty(properties);
			foreach (var property in properties)
			{
				var xml = (string)property.GetValue(null);
				Assert.Equal("container", XElement.Parse(xml).Name.LocalName);
			}
		}

		[Fact]
		public void NamesThatDifferInCaseFindTheSameTemplate()
		{
			Assert.Equal(ResourceLoader.GetEmbeddedResourceAsString("Templates.PeopleListItem.xml"),
				ResourceLoader.GetEmbeddedResourceAsString("TEMPLATES.peoplelistitem.XML"));
		}

		[Fact]
		public void SecondReadComesFromTheCache()
		{
			var first = TemplateResources.PoiListItem;
			Assert.Same(first, TemplateResources.PoiListItem);
			Assert.NotSame(first, ResourceLoader.GetEmbeddedResourceAsString("Templates.PoiListItem.xml"));
		}
	}
}
