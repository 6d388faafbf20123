/*
 * Extends IAMUpdateable with untyped items, a selection, and building an Android View per item.
 */
using System.Collections;
using Pelvedor.StaticResources;

namespace Pelvedor
{
	internal interface IListSource : IAMUpdateable
	{
		System.Collections.IList Items
		{
			get;
		}

		object SelectedItem
		{
			get;
		}

		global::Android.Views.View CreateView(object item);
	}
}
