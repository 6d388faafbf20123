using System;
using Android.Content;

namespace Pelvedor
{
	/// <summary>UIManager's members under the names the copies in A/ call them (HX).</summary>
	internal static partial class UIManager
	{
		/// <summary>The back handlers (OnBackPressedAction).</summary>
		internal static event Func<bool> I
		{
			add { OnBackPressedAction += value; }
			remove { OnBackPressedAction -= value; }
		}

		/// <summary>The intent that opens an item's screen (CreateIntent).</summary>
		internal static Intent QJ(Context context, ApplicationItem item)
		{
			return CreateIntent(context, item);
		}

		/// <summary>Navigates to the item of the given id (NavigateTo).</summary>
		internal static void SJ(Guid destination, bool force, bool forceAndRebuild)
		{
			NavigateTo(destination, force, forceAndRebuild);
		}

		/// <summary>Closes the item's screen (Pop).</summary>
		internal static void SJ(ApplicationItem child)
		{
			Pop(child);
		}

		/// <summary>Posts the action to the UI thread (Post).</summary>
		internal static void SJ(Action action)
		{
			Post(action);
		}

		/// <summary>Navigates to a destination given as text (NavigateTo).</summary>
		internal static void vs(string destination)
		{
			NavigateTo(destination);
		}

		/// <summary>The screen of an item (GetReference).</summary>
		internal static WidgetBase vk(ApplicationItem item)
		{
			return GetReference(item);
		}

		/// <summary>The screen fragment made for an item (CreateForm).</summary>
		internal static global::Android.Support.V4.App.Fragment vo(ApplicationItem item)
		{
			return CreateForm(item);
		}
	}
}
