/*
 * Finds and selects shortcuts into CMS lists: it looks lists up by id, reads their fields and
 * table info, and returns foreign-key shortcuts that point at a list or sit inside one. It also
 * holds an active list and a selected shortcut, with a ShortcutSelected event carrying
 * item-changed args. Every generic member requires T to derive from AMObject.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.App;
using Android.Graphics;
using Android.Hardware;
using Android.Hardware.Camera2;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Java.Interop;
using Java.Lang;
using Java.Nio;
using Java.Text;
using Java.Util;
using String = System.String;
using Console = System.Console;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using Math = System.Math;
using StringBuilder = System.Text.StringBuilder;
using Pelvedor.DataModel;
using Pelvedor;
using Pelvedor.Services;

namespace A
{
	internal interface IShortcutService
	{
		CMSListContent SelectedShortcut { get; }
		
		event EventHandler<CMSListContentItemChangedEventArgs> ShortcutSelected;
		
		/// <summary>
		/// Returns a mutable List, unlike the lookups below, which hand back ReadOnlyCollection
		/// wrappers callers cannot change through.
		/// </summary>
		List<CMSListContent> GetMainShortcuts(AMForeignKey shortcut, CMSListContent parent);
		Pelvedor.CMSList FindListById(Guid id);
		List<Pelvedor.DataModel.AMDataField> GetListItems<T>(CMSList<T> list) where T: AMObject;
		AMDataTable GetListInfo<T>(CMSList<T> list) where T: AMObject;
		
		/// <summary>
		/// The result is object, so callers cast to the type the tag holds.
		/// </summary>
		object GetShortcutTagValue(string tag, CMSListContent shortcut);
		
		bool GetFavoritesViewVisibilityStatus(object r);
		
		/// <summary>
		/// Each lookup has an untyped BHS overload and a generic CMSList<T> overload constrained to
		/// AMObject. Keep both overloads in step when changing one.
		/// </summary>
		ReadOnlyCollection<AMForeignKey> FindShortcutByListIds(Pelvedor.CMSList list);
		ReadOnlyCollection<AMForeignKey> FindShortcutByListIds<T>(CMSList<T> list) where T: AMObject;
		ReadOnlyCollection<AMForeignKey> FindShortcutsInList(Pelvedor.CMSList list);
		ReadOnlyCollection<AMForeignKey> FindShortcutsInList<T>(CMSList<T> list) where T: AMObject;
		/// <summary>
		/// Has only the untyped overload, with no generic CMSList&lt;T&gt; form.
		/// </summary>
		void SetActiveList(Pelvedor.CMSList list);
		void SetSelectedShortcut(CMSListContent shortcut);
	}
}
