/*
 * Builds an audio stream track from an item's uri property and creates a player child item with
 * the parent's caption.
 */
using System;
using Foundation;
using ZXing.Common;

namespace Pelvedor {
	static class RDHelper {
		
		internal static DWTrack CreateStreamAudioTrack(ApplicationItem item) {	   
			if(item == null) {
				return null;
			}
			
			string uri;
			try {
				// An invalid uri, or an exception while parsing it, is logged and gives null
				// instead of a track.
				if(!Validation.TryParseUrl(item["uri"], out uri, false, true)) {
					System.Log.Info("Value for property uri is invalid. Url: {0}", item["uri"]);
					return null;
				}
			}
			catch(Exception e) {
				System.Log.Info("Invalid audio stream url: {0}", e.ToString());
				return null;
			}
			return new RDTrack { 
				Title = item.Caption,
				StreamUrl = uri
			};
		}

		internal static ApplicationItem CreatePlayerChild(ApplicationItem parent, Type controllerType) {
			return parent.CreateChild(parent.Caption, controllerType, true);
		}
	}
}
