using Pelvedor.Resources;
using Xunit;

namespace Tests.PelvedorResources
{
	public class ResourceLoaderTests
	{
		[Fact]
		public void UnknownNameThrowsResourceNotFound()
		{
			var error = Assert.Throws<ResourceNotFoundException>(() => ResourceLoader.GetEmbeddedResourceAsString("Templates.NoSuchTemplate.xml"));
			Assert.Contains("Templates.NoSuchTemplate.xml", error.Message);
		}
	}
}
