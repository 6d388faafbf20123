/*
 * Cycles through view groups by index. Move defaults to a null view and a step of -1.
 */
using System.Collections.Generic;
using Android.Views;

namespace A
{
	internal interface IViewCarousel
	{
		int ViewCount { get; }
		int CurrentIndex { get; set; }
		
		ViewGroup Move(ViewGroup v = null, int forwardBackward = -1);
		ViewGroup ViewAt(int index);
		ViewGroup RelativeToCurrent(int steps);
		List<ViewGroup> GetNeighbors(int clear);
	}
}
