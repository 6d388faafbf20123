/*
 * Keeps a static registry of action-bar actions keyed by integer id and turns it into Android menu
 * items. Every RegisterAction overload ends in the AMAction one, which reuses a matching entry or
 * assigns a new id and order. Icons loaded by URL arrive later and trigger Reload. Update builds
 * menu items from the registry, and OnActionSelected routes a tapped item to its action's OnClick.
 * Lookups by name or button type hash that string, which matches the ids derived from names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Provider;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Support.V4.View;
using Java.Lang;
using NineOldAndroids.View;
using Exception = System.Exception;
using Math = System.Math;
using NineOldAndroids.Animation;
using Android.Hardware;
using Android.Net;
using Android.Views.InputMethods;
using Android.Animation;
using Android.Webkit;
using Debug = System.Diagnostics.Debug;

namespace Pelvedor
{
	internal class ActionsController
	{
		/// <summary>
		/// The key is also the menu item id used by Update and OnActionSelected.
		/// </summary>
		static Dictionary<int, AMAction> _actions = new Dictionary<int, AMAction>();

		/// <summary>
		/// Update skips the Home id, so this action gets no menu item but is still reached by
		/// OnActionSelected when Home is tapped.
		/// </summary>
		internal static AMAction SetHomeAction(Action<AMAction> onClick)
		{
			var action = SetAction(global::Android.Resource.Id.Home, onClick);
			action.Scope = ActionScope.App;
			return action;
		}

		internal static AMAction SetAction(int menuItemId, Action<AMAction> onClick)
		{
			return _actions.UpdateOrCreate(menuItemId, a => { a.OnClick = onClick; }, () => new AMAction { Id = menuItemId, OnClick = onClick });
		}

		/// <summary>
		/// The name falls back to the title, so the by-name lookups find this action by its title
		/// string.
		/// </summary>
		internal static AMAction RegisterAction(string title, Action<AMAction> onClick, ActionScope scope = ActionScope.Screen, string name = null, ActionPosition position = ActionPosition.Auto)
		{
			return RegisterAction(title, string.Empty, onClick, scope, name ?? title, position);
		}

		internal static AMAction RegisterAction(string title, DWButtonType buttonType, Action<AMAction> onClick, ActionScope scope = ActionScope.Screen, string name = null, ActionPosition position = ActionPosition.Auto)
		{
			var url = Theme.GetCustomButtonImage(buttonType);
			return RegisterAction(title, url, onClick, scope, name ?? (buttonType.ToString()), position);
		}

		/// <summary>
		/// Returns before the icon exists; the DrawableCache callback assigns it later, to the
		/// reused action if one was found.
		/// </summary>
		internal static AMAction RegisterAction(string title, string iconUrl, Action<AMAction> onClick, ActionScope scope = ActionScope.Screen, string name = null, ActionPosition position = ActionPosition.Auto)
		{
			var action = RegisterAction(title, null as Drawable, onClick, scope, name, position);
			DrawableCache.LoadDrawable(null, iconUrl, d => HandleImageLoaded(action, d));
			return action;
		}

		internal static AMAction RegisterAction(string title, Drawable icon, Action<AMAction> onClick, ActionScope scope = ActionScope.Screen, string name = null, ActionPosition position = ActionPosition.Auto)
		{
			return RegisterAction(new AMAction { Name = name, Title = title, Icon = icon, OnClick = onClick, Scope = scope, Position = position });
		}

		internal static AMAction RegisterAction(string title, int iconResource, Action<AMAction> onClick, ActionScope scope = ActionScope.Screen, string name = null, ActionPosition position = ActionPosition.Auto)
		{
			return RegisterAction(new AMAction
			{
				Name = name,
				Title = title,
				IconResource = iconResource,
				OnClick = onClick,
				Scope = scope,
				Position = position,
				IconColor = ActionBarController.GetIconColor()
			});
		}

		/// <summary>
		/// Only a new action gets an id and order; for example, with two Screen actions registered,
		/// a new Screen action gets Order 2 and sorts after them in Update.
		/// </summary>
		internal static AMAction RegisterAction(AMAction action)
		{
			var result = FetchAction(action);
			if (result != null)
				return result;

			// Named actions use the name's hash code as id, which the by-name lookups rely on;
			// unnamed ones get the next free integer.
			if (action.Id == -1)
			{
				action.Id = action.Name.IsNullOrEmpty() ? GenerateId() : action.Name.GetHashCode();
			}
			if (action.Order == -1)
			{
				action.Order = _actions.Values.Count(ac => ac.Scope == action.Scope);
			}

			return _actions.AddAndReturn(action.Id, action);
		}

		private static void HandleImageLoaded(AMAction action, Drawable image)
		{
			action.Icon = image;
			if (image.CanColor())
			{
				action.IconColor = ActionBarController.GetIconColor();
			}
			Reload();
		}

		/// <summary>
		/// Matches by registered id, otherwise by equal Name, Title, Position and Scope. A match
		/// takes the new click handler and icon color and becomes visible again, so re-registering
		/// a hidden action shows it.
		/// </summary>
		private static AMAction FetchAction(AMAction action)
		{
			AMAction result = null;
			if (action.Id != -1 && _actions.ContainsKey(action.Id))
			{
				result = _actions[action.Id];
			}
			else
			{
				foreach (var availAction in _actions.Values)
				{
					if (availAction.Name == action.Name
						&& availAction.Title == action.Title
						&& availAction.Position == action.Position
						&& availAction.Scope == action.Scope)
					{
						result = availAction;
						break;
					}
				}
			}

			if (result != null)
			{
				result.OnClick = action.OnClick;
				result.Visible = true;
				result.IconColor = action.IconColor;
			}

			return result;
		}

		/// <summary>
		/// With ids 0 and 2 registered the count is 2, which is taken, so 3 is returned.
		/// </summary>
		private static int GenerateId()
		{
			var id = _actions.Count;
			while (_actions.ContainsKey(id)) id++;
			return id;
		}

		/// <summary>
		/// The group is the scope's numeric value and the order is Order, so items group by scope.
		/// Existing menu items are reused by id, and each action keeps one ActionItem that is
		/// refreshed with the current item.
		/// </summary>
		internal static void Update(IMenu menu)
		{
			foreach (var action in _actions.Values.OrderBy(a => a.Scope).ThenBy(a => a.Order))
			{
				if (action.Id == global::Android.Resource.Id.Home) continue;

				var item = menu.FindItem(action.Id) ?? menu.Add((int)action.Scope, action.Id, action.Order, action.Title);

				if (action.ActionItem == null) action.ActionItem = new Controls.ActionBar.ActionItem(item, action);
				else action.ActionItem.Update(item);
			}
		}

		/// <summary>
		/// True tells the caller the selection was handled.
		/// </summary>
		internal static bool OnActionSelected(IMenuItem item)
		{
			AMAction action;
			if (_actions.TryGetValue(item.ItemId, out action))
			{
				action.OnClick.Dispatch(action);
				return true;
			}
			return false;
		}

		internal static void Reload()
		{
			ActionBarController.ReloadActions();
		}

		/// <summary>
		/// Drops every action whose scope compares at or below the given one, not just that scope.
		/// </summary>
		internal static void LeaveScope(ActionScope scope)
		{
			_actions.RemoveAll(kv => kv.Value.Scope <= scope);
		}

		internal static AMAction GetAction(int id)
		{
			return _actions.GetOrDefault(id);
		}

		internal static AMAction GetAction(string name)
		{
			return GetAction(name.GetHashCode());
		}

		internal static AMAction GetAction(DWButtonType buttonType)
		{
			return GetAction(buttonType.ToString());
		}

		/// <summary>
		/// Returns true whenever the action exists; Reload runs only on an actual change with
		/// reload requested.
		/// </summary>
		internal static bool SetVisible(int actionId, bool visible, bool reload = false)
		{
			var action = GetAction(actionId);
			if (action != null && action.Visible != visible)
			{
				action.Visible = visible;
				if (reload) Reload();
				return true;
			}
			return action != null;
		}

		internal static bool SetVisible(string actionName, bool visible, bool reload = false)
		{
			return SetVisible(actionName.GetHashCode(), visible, reload);
		}

		internal static bool SetVisible(DWButtonType buttonType, bool visible, bool reload = false)
		{
			return SetVisible(buttonType.ToString(), visible, reload);
		}

		/// <summary>
		/// Unknown ids are ignored; the ActionItem is updated too once Update has created it.
		/// </summary>
		internal static void SetEnabled(int actionId, bool enabled = true)
		{
			GetAction(actionId).NotNull(a =>
			{
				a.Enabled = enabled;
				a.ActionItem.NotNull(i => i.SetEnabled(enabled));
			});
		}

		internal static void SetEnabled(string actionName, bool enabled = true)
		{
			SetEnabled(actionName.GetHashCode(), enabled);
		}

		internal static void SetEnabled(DWButtonType buttonType, bool enabled = true)
		{
			SetEnabled(buttonType.ToString(), enabled);
		}

		internal static AMAction RemoveAction(int id)
		{
			return _actions.RemoveAndReturn(id);
		}

		internal static AMAction RemoveAction(AMAction action)
		{
			return RemoveAction(action.Id);
		}

		internal static AMAction RemoveAction(string name)
		{
			return RemoveAction(name.GetHashCode());
		}

		internal static AMAction RemoveAction(DWButtonType buttonType)
		{
			return RemoveAction(buttonType.ToString());
		}

		internal static void RemoveAllActions(bool reload = false)
		{
			_actions.Clear();
			if (reload) Reload();
		}

		/// <summary>
		/// Hidden actions stay registered, so ShowAllActions or re-registering brings them back.
		/// </summary>
		internal static void HideAllActions(bool reload = false)
		{
			_actions.Values.ForEach(a => a.Visible = false);
			if (reload) Reload();
		}

		internal static void ShowAllActions(bool reload = false)
		{
			_actions.Values.ForEach(a => a.Visible = true);
			if (reload) Reload();
		}
	}
}
