/*
 * Extension helpers for XGT items, Android views, fragments and drawables. Item state is kept as
 * strings in the item's indexer, and flags are written with bool.ToString. A selection can also be
 * placed in item.Arguments. GetSelection falls back to GetSelectedListContent, which uses
 * GetCmsList to find the list. The ShowIn overloads all lead into AndroidExtensions.DisplayAt,
 * using the view's id from GenerateId as the container. The setters return the item so calls can
 * be chained.
 */
using System;
using System.Linq;
using Pelvedor;
using Pelvedor.Controls;
using Android.Views;
using Android.Graphics.Drawables;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentActivity = Android.Support.V4.App.FragmentActivity;
using MitaDex;

namespace A
{
	static class ApplicationItemExtension
	{
		/// <summary>
		/// Resolves JAT from the service locator and adds the item to SJ.Items only if it is not
		/// already there, so repeated calls add it once. A null SJ makes the call a no-op.
		/// </summary>
		internal static XGT AddToApplication(this XGT item)
		{
			JAT service = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
			ApplicationInfo info = service.SJ;
			if (info != null)
				if (!info.Items.Contains(item))
					info.Items.Add(item);

			return item;
		}

		internal static XGT SetEnabled(this XGT item, bool enabled = true)
		{
			// A null item is ignored. The value is stored as "True" or "False", which IsEnabled
			// reads back through Global.DBBool.
			if (item != null)
				item[BWU.J(136312)] = enabled.ToString();

			return item;
		}

		internal static bool IsEnabled(this XGT item)
		{
			return Global.DBBool(item[BWU.J(136312)]);
		}

		internal static XGT SetSelection(this XGT item, object selection)
		{
			item.Arguments[BWU.J(136339)] = selection;
			return item;
		}

		internal static object GetSelection(this XGT item)
		{
			// A value set by SetSelection wins. Only when none is stored does the code fall back
			// to the selected list content.
			var selection = THT.G<object>(item, BWU.J(136339), null);
			if (selection == null)
				selection = item.GetSelectedListContent();
			return selection;
		}

		internal static CMSListContent GetSelectedListContent(this XGT item)
		{
			var list = GetCmsList(item);
			if (list == null)
				return null;

			// The key includes the list name, so each list keeps its own selected id on the same
			// item.
			var key = string.Format(BWU.J(104044), list.Name);
			var selectedId = THT.G<Guid>(item, key, Guid.Empty);
			// When no id is stored the result is MRT.WJ. An id that matches no entry in the list
			// leads to a PET.TJ call and a null result.
			if (selectedId == Guid.Empty)
				return MRT.WJ;

			var content = list.FirstOrDefault(c => c.Id == selectedId);
			if (content == null)
				PET.TJ(BWU.J(136368));

			return content;
		}

		internal static CJT GetCmsList(this XGT item)
		{
			VGT cmsData = MRT.MitaDex.UT.CmsData;
			if (cmsData == null)
				return null;

			var listId = THT.G<Guid>(item, BWU.J(103976), Guid.Empty);
			// cmsData is locked only for the lookup by id. If the id is empty or not in cmsData,
			// the code falls through to EIT.Q after the lock is released.
			lock (cmsData)
			{
				if (listId != Guid.Empty)
					if (cmsData.ContainsKey(listId))
						return cmsData[listId];
			}

			return EIT.Q(item, true, null);
		}

		internal static string GetPrimaryValue(this XGT item)
		{
			// A ContentLock with ch_ set gives an empty string, which callers can tell apart from
			// the null returned when no source has a value.
			if (item.ContentLock != null)
				if (item.ContentLock.ch_)
					return string.Empty;

			string value = string.Empty;
			// Sources are tried in order: item.DP.H, then the item's own property, then the item
			// returned by VST.RJ. The first non-empty value wins.
			if (!string.IsNullOrEmpty(item.DP.H[BWU.J(136437)]))
				value = item.DP.H[BWU.J(136437)];
			else if (!string.IsNullOrEmpty(item[BWU.J(136437)]))
				value = item[BWU.J(136437)];
			else
			{
				var parent = VST.RJ(item);
				if (parent != null && !string.IsNullOrEmpty(parent[BWU.J(136437)]))
					value = parent[BWU.J(136437)];
				else
					return null;
			}

			return value;
		}

		internal static string GetSecondaryValue(this XGT item)
		{
			// Uses the same order and the same empty-versus-null rule as GetPrimaryValue, for a
			// different key.
			if (item.ContentLock != null)
				if (item.ContentLock.ch_)
					return string.Empty;

			string value = string.Empty;
			if (!string.IsNullOrEmpty(item.DP.H[BWU.J(136454)]))
				value = item.DP.H[BWU.J(136454)];
			else if (!string.IsNullOrEmpty(item[BWU.J(136454)]))
				value = item[BWU.J(136454)];
			else
			{
				var parent = VST.RJ(item);
				if (parent != null && !string.IsNullOrEmpty(parent[BWU.J(136454)]))
					value = parent[BWU.J(136454)];
				else
					return null;
			}
			return value;
		}

		internal static bool GetStoredFlag(this XGT item)
		{
			// A missing value is written back as "False" on first read. Later reads go through
			// Convert.ToBoolean, which throws FormatException if the stored text is not a boolean.
			if (string.IsNullOrEmpty(item[BWU.J(136477)]))
			{
				item[BWU.J(136477)] = false.ToString();

				return false;
			}

			return Convert.ToBoolean(item[BWU.J(136477)]);
		}

		internal static void SetStoredFlag(this XGT item, bool value)
		{
			item[BWU.J(136477)] = value.ToString();
		}

		internal static void SetContinue(this XGT item, bool value = true)
		{
			item[BWU.J(136524)] = value.ToString();
		}

		internal static bool GetContinue(this XGT item)
		{
			return Global.DBBool(item[BWU.J(136524)]);
		}


		public static TFragment ShowIn<TFragment>(this View view, Fragment parent, TFragment fragment, int enterAnimation = -1, int exitAnimation = -1, bool addToBackStack = false, string tag = null, FragmentActivity activity = null) where TFragment : Fragment
		{
			// Places the fragment under the parent fragment, using the id generated for the view
			// as the container.
			return AndroidExtensions.DisplayAt<TFragment>(fragment, parent, AndroidExtensions.GenerateId(view, false).Id, enterAnimation, exitAnimation, addToBackStack, tag);
		}

		public static TFragment ShowIn<TFragment>(this View view, TFragment fragment, int enterAnimation = -1, int exitAnimation = -1, bool addToBackStack = false, string tag = null, FragmentActivity activity = null) where TFragment : Fragment
		{
			// Without an explicit activity, the view's own Context is used when it is a
			// FragmentActivity.
			return ShowIn<TFragment>(fragment, AndroidExtensions.GenerateId(view, false).Id, enterAnimation, exitAnimation, addToBackStack, tag, activity ?? view.Context as FragmentActivity);
		}

		public static TFragment ShowIn<TFragment>(this TFragment fragment, View view, int enterAnimation = -1, int exitAnimation = -1, bool addToBackStack = false, string tag = null) where TFragment : Fragment
		{
			return ShowIn<TFragment>(fragment, AndroidExtensions.GenerateId(view, false).Id, enterAnimation, exitAnimation, addToBackStack, tag, view.Context as FragmentActivity);
		}

		public static TFragment ShowIn<TFragment>(this TFragment fragment, int containerId, int enterAnimation = -1, int exitAnimation = -1, bool addToBackStack = false, string tag = null, FragmentActivity activity = null) where TFragment : Fragment
		{
			// Falls back to QP.IU.W when no activity is passed. It throws if neither is a
			// FragmentActivity, because the fragment manager is taken from that host.
			var host = activity ?? QP.IU.W as FragmentActivity;
			if (host == null)
				throw new Exception(BWU.J(136547));
			return AndroidExtensions.DisplayAt<TFragment>(fragment, containerId, host.SupportFragmentManager, enterAnimation, exitAnimation, addToBackStack, tag);
		}


		#region Stylesheet API

		internal static bool IsColorized(this Drawable drawable)
		{
			return HCJ.C(drawable);
		}

		internal static Drawable Colorize(this Drawable drawable, string color)
		{
			return HCJ.C(drawable, color);
		}

		internal static TDrawable ApplyStyle<TDrawable>(this TDrawable drawable, Style style) where TDrawable : Drawable
		{
			// The drawable comes back unchanged when style.N returns false for the key or
			// CanColorize is false. Otherwise the style value under that key is passed to
			// AndroidExtensions.H.
			if (!style.N(BWU.J(102296), true) || !CanColorize(drawable))
				return drawable;

			return AndroidExtensions.H<TDrawable>(drawable, style.H[BWU.J(102296)], false);
		}

		internal static bool CanColorize(this Drawable drawable)
		{
			// Only DWBitmapDrawable instances are checked, by their ImageID. Any other drawable
			// counts as colorizable.
			var bitmap = drawable as DWBitmapDrawable;
			if (bitmap != null)
				return QP.IU.W.C(bitmap.ImageID);
			return true;
		}

		#endregion

	}
}
