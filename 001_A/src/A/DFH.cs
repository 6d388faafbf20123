/*
 * Generic interface with one read-write OGH<H> property, AXT, typed by H.
 */
using Android.Renderscripts;
using System.Runtime.CompilerServices;

namespace A
{
	internal interface DFH<H>
	{
		OGH<H> AXT {
			get;
			set;
		}


	}
}
