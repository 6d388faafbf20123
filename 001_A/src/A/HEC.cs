/*
 * Loads Typeface objects from assets and caches them by asset name, so each name is created once
 * and every later call returns that same Typeface; one lock guards both the lookup and the insert.
 */
using Android.Content.Res;
using Android.Graphics;
using System.Collections.Generic;

namespace A {
	static class HEC {
		static object objLock = new object();
		static Dictionary<string, Typeface> dicTypefaces = new Dictionary<string, Typeface>();

		internal static Typeface GetFont(AssetManager assetManager,string assetName)
		{
			Typeface typeFace;

			lock (objLock)
			{
			    if(!dicTypefaces.ContainsKey(assetName))
			    {
				    typeFace=Typeface.CreateFromAsset(assetManager, assetName);
				    dicTypefaces.Add(assetName, typeFace);
			    }
			    return dicTypefaces[assetName];
			}
		}
	}
}
