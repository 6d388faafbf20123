/*
 * CreateTrackModel turns an item into an AudioModelParser whose title is the caption and whose
 * stream URL has been validated; it returns null for a null item, a rejected URL or an exception
 * during validation. BuildTrackEntry adds a child of the given type with the same caption.
 */
using System;
using System.Collections.Generic;
namespace A
{
	internal static class MusicModelProcessor
{
	internal static Pelvedor.DWTrack CreateTrackModel(Pelvedor.ApplicationItem item)
	{
		if (item == null)
		{
			return null;
		}
		string streamUrl;
		try
		{
			if (!Pelvedor.Validation.TryParseUrl(item[WEB.U(111599)], out streamUrl, false, true))
			{
				ZWI.IU(WEB.U(566235), new object[]{ item[WEB.U(111599)] });
				return null;
			}
		}
		catch (Exception ex)
		{
			ZWI.IU(WEB.U(566322), new object[]{ ex.ToString() });
			return null;
		}
		AudioModelParser track = new AudioModelParser();
		track.Title = item.Caption;
		track.StreamUrl = streamUrl;

		return track;
	}
	
	internal static Pelvedor.ApplicationItem BuildTrackEntry(Pelvedor.ApplicationItem item, Type type)
	{
		return item.CreateChild(item.Caption, type, true, null, new KeyValuePair<string, string>[0]);
	}
}
}
