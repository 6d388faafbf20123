/*
 * Extension helpers for GPL items: chaining setters for arguments and custom properties, walks up
 * the Parent chain, and identity checks. Ancestor walks compare both a parent's Id and its OT.
 * GetSourceId likewise returns OT when present and otherwise Id.
 */
using Pelvedor;
using Pelvedor.DataModel;
using System;
using System.Linq;

namespace A
{
    internal static class ItemExtensions
	{
        /// <summary>
        /// Overwrites any existing argument of the same name and returns the item for chaining.
        /// </summary>
        internal static GPL SetArgument(this GPL item, string name, object value)
		{
			PEL.Q("Item", item);
			item.Arguments[name] = value;
			return item;
		}
       
        /// <summary>
        /// Climbs parents while they are client-only and returns the first that is not; if the
        /// chain runs out, the call on a null parent returns null.
        /// </summary>
        internal static GPL SkipClientOnly(this GPL item)
		{
			if (item != null && item.IsClientOnly)
			{
				return item.Parent.SkipClientOnly();
			}

			return item;
		}
		
		internal static GPL SetArgumentIf(this GPL item, string name, object value, Func<GPL, bool> condition)
		{
			if (condition != null && condition(item))
			{
				return item.SetArgument(name, value);
			}
			return item;
		}
       
        /// <summary>
        /// Tests parents only, never the item itself, and stops with false at the root.
        /// </summary>
        internal static bool HasAncestor(this GPL item, Func<GPL, bool> predicate)
		{
			PEL.Q("Item", item);
			PEL.Q("Alias", predicate);
			if (item.Parent == null)
			{
				return false;
			}
			if (predicate(item.Parent))
			{
				return true;
			}
			return item.Parent.HasAncestor(predicate);
		}
        
        internal static bool IsAnonymousOrRegisterButton(this GPL item)
		{
			// WidgetId is compared ignoring case, Widget with exact case.
			return string.Equals(item.WidgetId, "AnonymousButton", StringComparison.OrdinalIgnoreCase) || string.Equals(item.Widget, "StripeRegisterButton");
		}
		
		internal static bool IsMainMenu(this GPL item)
		{
			// Matches by reference, not by Id.
			return UBL.MitaDex.QN != null && UBL.MitaDex.QN.MainMenu != null && (object)UBL.MitaDex.QN.MainMenu == (object)item;
		}
		
		internal static GPL SetProperty(this GPL item, string property, object value)
		{
			PEL.Q("Item", item);
			PEL.N("property", property);

			item[property] = BN.aeo(value);
			return item;
		}
		
		/// <summary>
		/// The key check ignores case. With overwriteEmpty, an existing but empty value is replaced
		/// too; without it, any present key is left alone.
		/// </summary>
		internal static GPL SetPropertyIfMissing(this GPL item, string property, object value, bool overwriteEmpty = false)
		{
			PEL.Q("Item", item);
			PEL.N("property", property);
			
			if (!item.CustomProperties.AllKeys.Contains(property, StringComparer.OrdinalIgnoreCase))
			{
				item[property] = BN.aeo(value);
			}
			else if (string.IsNullOrEmpty(item[property]) && overwriteEmpty)
			{
				item[property] = BN.aeo(value);
			}
			return item;
		}

		/// <summary>
		/// The item itself is not compared; a parent matches when its Id or its OT equals
		/// target.Id.
		/// </summary>
		internal static bool IsDescendantOf(this GPL item, GPL target)
		{
			PEL.Q("source", item);
			PEL.Q("target", target);
			if (item.Parent == null)
			{
				return false;
			}
			if (item.Parent.Id == target.Id)
			{
				return true;
			}
			if (item.Parent.OT.HasValue)
			{
				if (item.Parent.OT.Value == target.Id)
				{
					return true;
				}
			}
			return item.Parent.IsDescendantOf(target);
		}
		
		internal static bool IsContentLocked(this GPL item)
		{
			// True if the item or any ancestor has a ContentLock with bj_ set; the walk ends with
			// false once it passes the root.
			return item != null && ((item.ContentLock != null && item.ContentLock.bj_) || item.Parent.IsContentLocked());
		}
		
		/// <summary>
		/// A missing name, a null item or null Arguments gives defaultValue. A bool goes through
		/// BN.W, and other types use an unboxing cast. So a stored int read as long throws, is
		/// logged, and returns defaultValue.
		/// </summary>
		internal static TValue GetArgument<TValue>(this GPL item, string name, TValue defaultValue)
		{
			if (item == null || item.Arguments == null)
			{
				return defaultValue;
			}
			if (item.Arguments.ContainsKey(name))
			{
				if (typeof(TValue) == typeof(bool))
				{
					return (TValue)((object)BN.W(item.Arguments[name]));
				}
				try
				{
					return (TValue)((object)item.Arguments[name]);
				}
				catch
				{
					YK.U("Unable to get Argument value", Array.Empty<object>());
				}
			}
			return defaultValue;
		}
		
		internal static Guid GetSourceId(this GPL item)
		{
			PEL.Q("Item", item);
			if (item.OT.HasValue)
			{
				return item.OT.Value;
			}
			return item.Id;
		}
    }
}
