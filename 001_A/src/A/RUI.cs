/*
 * Extension methods on Pelvedor.ApplicationItem that set arguments and properties, walk the parent
 * chain and read values back. The setters return the same item, so calls can be chained.
 * HasAncestor, IsDescendantOf, IsLocked and WithoutClientOnly recurse through Parent. Most methods
 * check their arguments with BHI.Q or Guard first.
 */
using Pelvedor;
using System;
using System.Linq;

namespace A
{
    internal static partial class RUI
    {
        internal static Pelvedor.ApplicationItem SetArgument(this Pelvedor.ApplicationItem dPI, string key, object value)
        {
            BHI.Q(MBZ.I(38096), dPI);

            // The indexer overwrites an existing key; arguments keep the object as is, unlike
            // properties, which are converted to strings.
            dPI.Arguments[key] = value;

            return dPI;
        }

        internal static Pelvedor.ApplicationItem WithoutClientOnly(this Pelvedor.ApplicationItem dPI)
        {
            // Climbs until it reaches an item that is not client-only; when a client-only item has
            // no parent, the recursive call gets null and returns null.
            if(dPI != null && dPI.IsClientOnly)
            {
                return dPI.Parent.WithoutClientOnly();
            }

            return dPI;
        }

        internal static Pelvedor.ApplicationItem SetArgument(this Pelvedor.ApplicationItem dPI, string key, object value, Func<Pelvedor.ApplicationItem, bool> condition)
        {
            // A null condition counts as false and leaves the item unchanged; the condition is
            // called without a null check on dPI.
            if(condition != null && condition(dPI))
            {
                return SetArgument(dPI, key, value);
            }

            return dPI;
        }

        internal static bool HasAncestor(this Pelvedor.ApplicationItem dPI, Func<Pelvedor.ApplicationItem, bool> predicate)
        {
            BHI.Q(MBZ.I(38096), dPI);
            BHI.Q(MBZ.I(111480), predicate);

            // Only strict ancestors are tested, starting from the parent, so the item itself never
            // matches; reaching the root gives false.
            if(dPI.Parent == null)
            {
                return false;
            }

            if(predicate(dPI.Parent))
            {
                return true;
            }

            return dPI.Parent.HasAncestor(predicate);
        }

        /// <summary>
        /// WidgetId is compared ignoring case, while Widget uses an ordinal, case-sensitive
        /// comparison.
        /// </summary>
        internal static bool IsSpecialWidget(this Pelvedor.ApplicationItem dPI)
            => string.Equals(dPI.WidgetId, MBZ.I(111489), StringComparison.OrdinalIgnoreCase) ||
               string.Equals(dPI.Widget, MBZ.I(66511));

        /// <summary>
        /// Matches by reference identity only, so a different instance with the same Id is not the
        /// main menu.
        /// </summary>
        internal static bool IsMainMenu(this Pelvedor.ApplicationItem dPI)
            => QGI.MitaDex.VI != null && QGI.MitaDex.VI.MainMenu != null &&
               ReferenceEquals(QGI.MitaDex.VI.MainMenu, dPI);

        internal static Pelvedor.ApplicationItem SetProperty(this Pelvedor.ApplicationItem dPI, string key, object value)
        {
            BHI.Q(MBZ.I(38096), dPI);
            Guard.NotNullOrEmpty(MBZ.I(50360), key);

            dPI[key] = global::MitaDex.Global.DBString(value);

            return dPI;
        }

        /// <summary>
        /// A missing key (compared ignoring case) is always set; an existing key is only
        /// overwritten when its value is null or empty and overrideWhenEmpty is true, so an
        /// existing "" with the default false stays "".
        /// </summary>
        internal static Pelvedor.ApplicationItem SetDefaultProperty(this Pelvedor.ApplicationItem dPI, string key, object value, bool overrideWhenEmpty = false)
        {
            BHI.Q(MBZ.I(38096), dPI);
            Guard.NotNullOrEmpty(MBZ.I(50360), key);

            if(dPI.CustomProperties.AllKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
            {
                if(string.IsNullOrEmpty(dPI[key]) && overrideWhenEmpty)
                {
                    dPI[key] = global::MitaDex.Global.DBString(value);
                }
            }
            else
            {
                dPI[key] = global::MitaDex.Global.DBString(value);
            }

            return dPI;
        }

        internal static bool IsDescendantOf(this Pelvedor.ApplicationItem dPI, Pelvedor.ApplicationItem ancestor)
        {
            BHI.Q(MBZ.I(111562), dPI);
            BHI.Q(MBZ.I(70457), ancestor);

            if(dPI.Parent == null)
            {
                return false;
            }

            // A parent matches on its Id or on its XE value, but always against ancestor.Id, never
            // ancestor.XE.
            if(dPI.Parent.Id == ancestor.Id)
            {
                return true;
            }

            if(dPI.Parent.XE.HasValue && dPI.Parent.XE.Value == ancestor.Id)
            {
                return true;
            }

            return dPI.Parent.IsDescendantOf(ancestor);
        }

        internal static bool IsLocked(this Pelvedor.ApplicationItem dPI)
        {
            if(dPI == null)
            {
                return false;
            }

            // The item counts as locked if it or any ancestor has a locked ContentLock; the
            // recursion ends at a null parent, which returns false.
            if(dPI.ContentLock!=null)
            {
                if(dPI.ContentLock.IsLocked)
                {
                    return true;
                }
            }

            return dPI.Parent.IsLocked();
        }

        internal static T GetArgument<T>(this Pelvedor.ApplicationItem dPI, string key, T defaultValue)
        {
            if(dPI == null || dPI.Arguments == null)
            {
                return defaultValue;
            }

            if(dPI.Arguments.ContainsKey(key))
            {
                // Booleans go through DBBool so stored strings or numbers are accepted; other
                // types need a direct cast.
                if (typeof(T) == typeof(bool))
                {
                    return (T)(object)global::MitaDex.Global.DBBool(dPI.Arguments[key]);
                }

                try
                {
                    // The cast unboxes exactly, so an int stored where T is long fails, is logged,
                    // and the default value is returned.
                    return (T)dPI.Arguments[key];
                }
                catch
                {
                    CZ logEntry = CZ.J(MBZ.I(111589));
                }
            }

            return defaultValue;
        }

        internal static Guid GetEffectiveId(this Pelvedor.ApplicationItem dPI)
        {
            BHI.Q(MBZ.I(38096), dPI);

            // Prefers XE over Id, the same preference IsDescendantOf applies when it checks a
            // parent.
            if(dPI.XE.HasValue)
            {
                return dPI.XE.Value;
            }

            return dPI.Id;
        }
    }
}
