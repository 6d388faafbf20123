/*
 * Declares read-only bool, string and int properties, plus BT, which maps a string to an object.
 */
using Android;
using Android.Content;
using Android.Graphics;

namespace A
{
	interface IOT
	{
		bool H { get; }
		
		string Q { get; }
		
		int TT { get; }
		
		int CT { get; }
		
		string FT { get; }
		
		object BT(string T);
	}
}
