using System;
using System.Linq;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Utilities;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Views;
using MitaDex;

namespace Pelvedor
{
	internal static class PelvedorAndroidExtensions
	{
		internal static ApplicationItem AppendToApp(this ApplicationItem item)
		{
			// The item is added only once; with no current application it is returned unchanged
			// and nothing is added.
			var app = ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication;
			if (app != null && !app.Items.Contains(item))
				app.Items.Add(item);
			return item;
		}

		internal static ApplicationItem SetSibling(this ApplicationItem item, bool isSibling = true)
		{
			// A null item is passed through untouched so the call can be chained.
			if (item != null)
				item["IsSiblingItem"] = isSibling.ToString();
			return item;
		}

		internal static bool IsSibling(this ApplicationItem item)
		{
			return Global.DBBool(item["IsSiblingItem"]);
		}

		internal static ApplicationItem SetSelectedObject(this ApplicationItem item, Object obj)
		{
			item.Arguments["selectedObject"] = obj;
			return item;
		}

		/// <summary>
		/// An explicitly stored selection wins; only when it is missing or null does this fall back
		/// to the active entry of the active content list.
		/// </summary>
		internal static object GetSelectedObject(this ApplicationItem item)
		{
			//No direct selection - so lets check for the activeitem now
			return item.GetArgument<object>("selectedObject", null)
				   ?? GetActiveCMSListContentItem(item);
		}

		internal static CMSListContent GetActiveCMSListContentItem(this ApplicationItem item)
		{
			var cmsList = GetActiveCMSList(item);
			if (cmsList == null)
				return null;
			// The argument key is scoped by list name, e.g. a list named "News" reads
			// "News.ActiveItemId", so each list keeps its own active entry on the same item.
			var selectedObjectArgumentName = string.Format("{0}.ActiveItemId", cmsList.Name);
			var activeCMSListItemId = item.GetArgument(selectedObjectArgumentName, Guid.Empty);

			// Guid.Empty means no entry was navigated to for this list, so the startup selection
			// is used instead of a lookup.
			if (activeCMSListItemId == Guid.Empty)
			{
				//Returning the Item selected on app startup (But not navigated to)
				return AppData.CurrentCMSListItem;
			}

			var cmsListContent = cmsList.FirstOrDefault(i => i.Id == activeCMSListItemId);

			if (cmsListContent == null)
				Log.Info("ActiveCMSListContentItem not found");
			return cmsListContent;
		}

		internal static CMSList GetActiveCMSList(this ApplicationItem item)
		{
			var data = AppData.MitaDex.DreamApp.CmsData;
			if (data == null) return null;
			var listId = item.GetArgument("datalist.activelist", Guid.Empty);
			// CmsData is locked while checking and reading, so the ContainsKey test and the
			// indexer see the same contents.
			lock (data)
			{
				if (listId != Guid.Empty && data.ContainsKey(listId))
					return data[listId];
			}

			// Reached when no active list id is set or the id is not in CmsData; the lookup then
			// falls back to DataManager.
			return DataManager.GetCMSList(item, true);
		}

		internal static String GetTopImageUrl(this ApplicationItem item)
		{
			// A locked item shows no top image: an empty string here, as opposed to null when no
			// source has a value.
			if (item.ContentLock != null && item.ContentLock.IsLocked)
				return String.Empty;

			string result;

			// Lookup order is item style, then the item's own setting, then the menu styling
			// widget; the first non-empty value wins.
			if (!String.IsNullOrEmpty(item.Style.Images["TopImage"]))
			{
				result = item.Style.Images["TopImage"];
			}
			else if (!String.IsNullOrEmpty(item["TopImage"]))
			{
				result = item["TopImage"];
			}
			else
			{
				var menuLayoutStylingData = MenuLayoutData.GetMenuStylingWidget(item);
				if (menuLayoutStylingData != null && !string.IsNullOrEmpty(menuLayoutStylingData["TopImage"]))
				{
					result = menuLayoutStylingData["TopImage"];
				}
				else
					return null;
			}

			return result;
		}

		internal static string GetTopImageClickUrl(this ApplicationItem item)
		{
			// Same precedence and lock rule as GetTopImageUrl, so the image and its click target
			// come from the same level.
			if (item.ContentLock != null && item.ContentLock.IsLocked)
				return String.Empty;
			string result;
			if (!string.IsNullOrEmpty(item.Style.Images["TopImageUrl"]))
			{
				result = item.Style.Images["TopImageUrl"];
			}
			else if (!string.IsNullOrEmpty(item["TopImageUrl"]))
			{
				result = item["TopImageUrl"];
			}
			else
			{
				var menuLayoutStylingData = MenuLayoutData.GetMenuStylingWidget(item);
				if (menuLayoutStylingData != null && !string.IsNullOrEmpty(menuLayoutStylingData["TopImageUrl"]))
				{
					result = menuLayoutStylingData["TopImageUrl"];
				}
				else
					return null;
			}
			return result;
		}

		/// <summary>
		/// Custom Extension to indicate Style settings for Widgets and MultiItems
		/// Indicates that widget should be shown like a simple item background
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		internal static bool GetSimpleBackgroundStyling(this ApplicationItem item)
		{
			// A missing value is written back as "False" so later reads find a stored setting
			// instead of an empty one.
			if (String.IsNullOrEmpty(item["SimpleBackgroundStyling"]))
			{
				item["SimpleBackgroundStyling"] = false.ToString();
				return false;
			}
			// Convert.ToBoolean throws FormatException for text other than "True" or "False", in
			// any letter case.
			return Convert.ToBoolean(item["SimpleBackgroundStyling"]);
		}

		internal static void SetSimpleBackgroundStyling(this ApplicationItem item, bool value)
		{
			item["SimpleBackgroundStyling"] = value.ToString();
		}

		internal static void Invalidate(this ApplicationItem item, bool value = true)
		{
			item["invalidated"] = value.ToString();
		}

		internal static bool IsInvalid(this ApplicationItem item)
		{
			return Global.DBBool(item["invalidated"]);
		}

		#region AndroidExtensions


		/// <summary>Displays the fragment in a container derived from this view.</summary>
		/// <param name="fragment">The fragment.</param>
		/// <param name="view">
		/// Required to dirve the fragment's view (<see cref="Android.Views.View"/>).
		/// <para>&#160;</para>
		/// This view is used to 'generate' an Id, which is used as the container of the fragment.
		/// If it does not already have a valid Id (not equal to -1) it will create a new Id,
		/// and assign it to <paramref name="view"/>'s Id property.
		/// </param>
		/// <param name="parent">The parent fragment.</param>
		public static TFragment AddFragment<TFragment>(this View view, global::Android.Support.V4.App.Fragment parent, TFragment fragment, int animationIn = -1,
		int animationOut = -1, bool addToBackStack = false, string tag = null, FragmentActivity context = null)
		where TFragment : global::Android.Support.V4.App.Fragment
		{
			// GenerateId gives the view an Id when it lacks a valid one, so the view itself
			// becomes the fragment's container.
			var id = view.GenerateId().Id;
			return fragment.DisplayAt(parent, id, animationIn, animationOut, addToBackStack, tag);
		}

		/// <summary>Displays the fragment in a container derived from this view.</summary>
		/// <param name="fragment">The fragment.</param>
		/// <param name="view">
		/// Required to dirve the fragment's view (<see cref="Android.Views.View"/>).
		/// <para>&#160;</para>
		/// This view is used to 'generate' an Id, which is used as the container of the fragment.
		/// If it does not already have a valid Id (not equal to -1) it will create a new Id,
		/// and assign it to <paramref name="view"/>'s Id property.
		/// </param>
		public static TFragment AddFragment<TFragment>(this View view, TFragment fragment, int animationIn = -1,
		int animationOut = -1, bool addToBackStack = false, string tag = null, FragmentActivity context = null)
		where TFragment : global::Android.Support.V4.App.Fragment
		{
			var id = view.GenerateId().Id;
			// With no context given, the view's own Context is used, and only if it is a
			// FragmentActivity.
			return fragment.DisplayAt(id, animationIn, animationOut, addToBackStack, tag, context ?? view.Context as FragmentActivity);
		}


		/// <summary>
		/// Convenience method which displays the fragment in the given container view.
		/// </summary>
		public static TFragment DisplayAt<TFragment>(this TFragment fragment, global::Android.Views.View container,
		int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null) where TFragment : global::Android.Support.V4.App.Fragment
		{
			return fragment.DisplayAt(container.GenerateId().Id, animationIn, animationOut, addToBackStack, tag,
								  container.Context as FragmentActivity);
		}

		/// <summary>
		/// Convenience method which displays the fragment in the container with the given int-Id
		/// </summary>
		/// <param name="containerId">Container identifier.</param>
		/// <param name="context">
		/// Passing null -> is will look up Runtime.ApplicationInstance.CurrentActivity as FragmentActivity
		/// </param>
		public static TFragment DisplayAt<TFragment>(this TFragment fragment, int containerId,
		int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null,
		FragmentActivity context = null)
		where TFragment : global::Android.Support.V4.App.Fragment
		{
			// Fails fast when there is neither a given activity nor a current FragmentActivity,
			// because a support fragment manager is needed.
			var curActivity = context ?? Runtime.ApplicationInstance.CurrentActivity as FragmentActivity;
			if (curActivity == null)
				throw new System.Exception("Runtime.ApplicationInstance.CurrentActivity is Null or not a FragmentActivity");
			return fragment.DisplayAt(containerId, curActivity.SupportFragmentManager, animationIn, animationOut,
								  addToBackStack, tag);
		}

		#endregion AndroidExtensions

		internal static bool IsResource(this Drawable drawable)
		{
			return ImageHandler.IsResource(drawable);
		}

		internal static Drawable RegisterAsResource(this Drawable drawable, string key)
		{
			return ImageHandler.RegisterResource(drawable, key);
		}

		internal static TDrawable SetColor<TDrawable>(this TDrawable image, Style style) where TDrawable : Drawable
		{
			// The image is returned untouched when the style has no ControlBackgroundColor or the
			// image cannot be tinted.
			if (!style.HasColor("ControlBackgroundColor", true) || !image.CanColor())
				return image;
			return image.SetColor(style.Colors["ControlBackgroundColor"]);
		}

		// Tells the drawable cache that the view uses the drawable, so it is kept while the view lives.
		internal static Drawable Register(this Drawable drawable, View view)
		{
			DrawableCache.RegisterDrawable(drawable, view);
			return drawable;
		}

		internal static Drawable MakeColoredIcon(this Drawable image, int color)
		{
			return ImageHandler.MakeColoredIcon(image, color);
		}

		internal static bool CanColor(this Drawable image)
		{
			// Drawables other than DWBitmapDrawable are always treated as tintable;
			// DWBitmapDrawable asks the image cache by its ImageID.
			return !(image is DWBitmapDrawable) || Runtime.ApplicationInstance.AppImageCache.CanColorImage((image as DWBitmapDrawable).ImageID);
		}
	}
}
