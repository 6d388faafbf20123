using Pelvedor;
using System;
using System.Linq;
using MitaDex;

namespace A
{
    /// <summary>
    /// Class for utility EXTENSION methods.
    /// </summary>
    internal static class THT
    {
        /// <summary>
        /// Sets an argument, for chaining.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="name">The name.</param>
        /// <param name="val">The val.</param>
        /// <returns></returns>
        internal static Pelvedor.ApplicationItem G(this Pelvedor.ApplicationItem controller, string name, object val)
        {
            // The controller is checked before Arguments is touched.
            Guard.NotNull(BWU.J(123166), controller);
            controller.Arguments[name] = val;
            return controller;
        }
        /// <summary>
        /// Retrieves the top-most parent.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <returns></returns>
        internal static Pelvedor.ApplicationItem G(this Pelvedor.ApplicationItem controller)
        {
            // Walks up past client-only controllers. This returns null if every ancestor is
            // client-only.
            if (controller != null && controller.IsClientOnly)
            {
                return THT.G(controller.Parent);
            }

            return controller;
        }
        /// <summary>
        /// if the filter accepts the controller --> set the argument.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="name">The name.</param>
        /// <param name="val">The val.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        internal static Pelvedor.ApplicationItem G(this Pelvedor.ApplicationItem controller, string name, object val, Func<Pelvedor.ApplicationItem, bool> filter)
        {
            // With no filter, or a filter that rejects the controller, nothing is set and the
            // controller is returned unchanged.
            if (filter != null)
            {
                if (filter(controller))
                {
                    return THT.G(controller, name, val);
                }
            }

            return controller;
        }
        /// <summary>
        /// Determines whether any parent matches the predicate.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns></returns>
        internal static bool G(this Pelvedor.ApplicationItem child, Func<Pelvedor.ApplicationItem, bool> predicate)
        {
            Guard.NotNull(BWU.J(123166), child);
            Guard.NotNull(BWU.J(465784), predicate);
            // The child itself is never tested, only its ancestors up to the root.
            if (child.Parent == null)
            {
                return false;
            }

            if (predicate(child.Parent))
            {
                return true;
            }

            return THT.G(child.Parent, predicate);
        }
        internal static bool apr(this Pelvedor.ApplicationItem item)
        {
            // A matching WidgetId, compared ignoring case, is enough. Otherwise the Widget is
            // compared exactly.
            if (!string.Equals(item.WidgetId, BWU.J(19349), StringComparison.OrdinalIgnoreCase))
                return string.Equals(item.Widget, BWU.J(91391), StringComparison.Ordinal);

            return true;
        }
        /// <summary>
        /// Determines if this item is the main menu.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if [is main] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool J(this Pelvedor.ApplicationItem item)
        {
            if (MRT.MitaDex.UT != null)
            {
                if (MRT.MitaDex.UT.MainMenu != null)
                {
                    // This is a reference comparison of the item against the main menu.
                    return MRT.MitaDex.UT.MainMenu == item;
                }
            }

            return false;
        }
        /// <summary>
        /// Adds the or update.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="name">The name.</param>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        internal static Pelvedor.ApplicationItem J(this Pelvedor.ApplicationItem controller, string name, object val)
        {
            Guard.NotNull(BWU.J(123166), controller);
            Guard.NotNullOrEmpty(BWU.J(138735), name);
            // The value is stored as text through Global.DBString.
            controller[name] = Global.DBString(val);
            return controller;
        }
        /// <summary>
        /// Adds the custom property.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="name">The name.</param>
        /// <param name="val">The value.</param>
        /// <param name="overwrite">if set to <c>true</c> [overwrite].</param>
        /// <returns></returns>
        internal static Pelvedor.ApplicationItem G(this Pelvedor.ApplicationItem controller, string name, object val, bool overwrite = false)
        {
            Guard.NotNull(BWU.J(123166), controller);
            Guard.NotNullOrEmpty(BWU.J(138735), name);

            // A missing property is always set. An existing one is replaced only when it is empty
            // and overwrite is true, so a non-empty value is never overwritten.
            if (!controller.CustomProperties.AllKeys.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                controller[name] = Global.DBString(val);
            }
            else
            {
                string current = controller[name];
                if (string.IsNullOrEmpty(current))
                {
                    if (overwrite)
                    {
                        controller[name] = Global.DBString(val);
                        return controller;
                    }
                }
            }

            return controller;
        }
        /// <summary>
        /// Determines whether [is child of] [the specified parent].
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        internal static bool G(this Pelvedor.ApplicationItem child, Pelvedor.ApplicationItem parent)
        {
            Guard.NotNull(BWU.J(465793), child);
            Guard.NotNull(BWU.J(165803), parent);
            if (child.Parent == null)
            {
                return false;
            }
            // Parents are matched by Id or by their ServerId, which catches parents that stand for
            // the given item.
            if (child.Parent.Id == parent.Id)
            {
                return true;
            }
            if (child.Parent.ServerId != null)
            {
                if (child.Parent.ServerId.Value == parent.Id)
                {
                    return true;
                }
            }

            // Recursion walks up the chain until the root, where Parent is null.
            return THT.G(child.Parent, parent);
        }
        internal static bool T(this Pelvedor.ApplicationItem item)
        {
            if (item == null)
            {
                return false;
            }

            // A lock on the item or any ancestor makes the item count as locked.
            if (item.ContentLock != null && item.ContentLock.IsUserBoundContentLock)
            {
                return true;
            }

            return THT.T(item.Parent);
        }
        internal static TValue G<TValue>(this Pelvedor.ApplicationItem item, string name, TValue defaultValue)
        {
            if (item == null || item.Arguments == null)
            {
                return defaultValue;
            }

            if (item.Arguments.ContainsKey(name))
            {
                // Booleans go through Global.DBBool so that stored text and other values convert, where a
                // direct cast would fail.
                if (typeof(TValue) == typeof(Boolean))
                {
                    return (TValue)(object)Global.DBBool(item.Arguments[name]);
                }
                try
                {
                    object argument = item.Arguments[name];
                    // This is an unboxing cast, so an int stored for a long TValue fails, gets
                    // logged and yields defaultValue.
                    TValue converted = (TValue)argument;
                    return converted;
                }
                catch
                {
                    PET logged = PET.O(BWU.J(465820));
                }
            }

            return defaultValue;
        }
        /// <summary>
        /// Normalize the given XGT to the canonical Id.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <returns></returns>
        internal static Guid aps(this Pelvedor.ApplicationItem controller)
        {
            Guard.NotNull(BWU.J(123166), controller);
            // The ServerId takes precedence, so items that carry one map to the same canonical Id.
            if (controller.ServerId != null)
            {
                return controller.ServerId.Value;
            }
            return controller.Id;
        }
    }
}
