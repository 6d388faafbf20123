using System;
using Pelvedor.Resources;

namespace Examples.Templates
{
	// Prints the template named on the command line (default "MenuCard.xml"), then shows what an
	// unknown name gives.
	static class Program
	{
		static int Main(string[] args)
		{
			string name = args.Length > 0 ? args[0] : "MenuCard.xml";
			Console.WriteLine("Templates.{0}:", name);
			try
			{
				Console.WriteLine(ResourceLoader.GetEmbeddedResourceAsString("Templates." + name));
			}
			catch (ResourceNotFoundException ex)
			{
				Console.WriteLine("error: {0}", ex.Message);
				return 1;
			}

			Console.WriteLine("Templates.NoSuchTemplate.xml:");
			try
			{
				ResourceLoader.GetEmbeddedResourceAsString("Templates.NoSuchTemplate.xml");
			}
			catch (ResourceNotFoundException ex)
			{
				Console.WriteLine("error: {0}", ex.Message);
			}
			return 0;
		}
	}
}
