/*
 * Declares a read-only string OutputPath and a settable string Url.
 */
using Pelvedor.Services;
using Android;
using Android.Content;
using Android.Graphics;

namespace A
{
	interface EGT
	{
		string OutputPath { get; }
		
		string Url { get; set; }
	}
}
