// ONI is the name that copies of the framework (YoutubeVideoController, SpotifyTrackListController, Scripting's FOI,
// HUI, Method, WRIo, gazzo_) give to a web service of the app: the alias makes both names one class,
// Pelvedor.DataModel.AMWebservice, and the part below gives its factory the name that the copies call.
global using ONI = Pelvedor.DataModel.AMWebservice;

using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// BV makes a web service from its definitions for an application item, as
	/// <see cref="AMWebservice.FromDefinitionForApplicationItem"/> (VideoListController's Setup*Webservice call it so).
	/// </summary>
	internal partial class AMWebservice
	{
		internal static AMWebservice BV(ApplicationItem targetApplicationItemInstance, string name, string url, string inputDefinition, string outputDefinition, Guid primaryEntityId, Environment.DataProviderMethod type = Environment.DataProviderMethod.GET)
		{
			return FromDefinitionForApplicationItem(targetApplicationItemInstance, name, url, inputDefinition, outputDefinition, primaryEntityId, type);
		}
	}
}
