/*
 * Four string-keyed calls; SJW defaults its flag to false and its int to 1000, and QJW returns its
 * string through a Task.
 */
using Pelvedor;
using Android.Graphics.Drawables;
using Com.Nostra13.Universalimageloader.Core;
using Com.Nostra13.Universalimageloader.Core.Display;
using Java.Lang;
using Java.Util;
namespace A
{
	internal interface LFE
    {
		void KJW(string I,string W = null);
		string SJW(string I, bool W=false, int V = 1000);
		System.Threading.Tasks.Task<string> QJW(string I);
		void RJW(string I);
	}
}
