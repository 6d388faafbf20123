/*
 * Keeps per-widget action lists that fall back to one application-wide action table, and adds
 * null-tolerant invoke helpers for delegates. WidgetActions looks a name up in its own dictionary
 * first. On a miss it copies the entry from the shared table held on the application info from
 * CEI.MitaDex.GI, and it creates that table, holding a single default info action, when none is
 * stored yet. The static fields hold cached delegates and the id counter, so every instance shares
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal sealed class WidgetActions
    {
        /// <summary>
        /// Shared by all instances. Each unnamed AddAction takes the current value and then moves
        /// it on, so generated names run "0", "1", "2" across all widgets.
        /// </summary>
        private static int nextActionId;
        private Pelvedor.ApplicationItem widget;
        /// <summary>
        /// Local overrides and cached copies of shared actions, keyed by action name.
        /// </summary>
        private Dictionary<string, Pelvedor.AMAction> actions;
        /// <summary>
        /// Filled on first use so the info action's delegate is created once and then reused.
        /// </summary>
        private static Action infoActionHandler;
        private static Func<Pelvedor.ApplicationItem, bool> targetWidgetPredicate;
        internal WidgetActions(Pelvedor.ApplicationItem widget)
        {
            this.actions = new Dictionary<string, Pelvedor.AMAction>();
            this.SetWidget(widget);
        }
        private static Dictionary<string, Pelvedor.AMAction> SharedActionMap
        {
            get
            {
                Pelvedor.ApplicationInfo applicationInfo = CEI.MitaDex.GI;
                // With no application info, a fresh empty map is returned on each read and never
                // stored, so shared lookups find nothing.
                if (applicationInfo == null)
                {
                    return new Dictionary<string, Pelvedor.AMAction>();
                }

                Dictionary<string, Pelvedor.AMAction> dictionary = applicationInfo.Actions;
                // The default table is built once and stored back on the application info, so
                // later reads and every widget see the same dictionary.
                if (dictionary == null)
                {
                    dictionary = new Dictionary<string, Pelvedor.AMAction>
                    {
                        {
                            UXG.I(464689), 
                            new Pelvedor.AMAction
                            {
                                Name = UXG.I(464689),
                                Action = WidgetActions.infoActionHandler ?? (WidgetActions.infoActionHandler = new Action(WidgetActions.HandleInfoAction)),
                                ActionIcon = Pelvedor.ActionIcon.Info,
                                DisplayName = System.L.S[UXG.I(301650)],
                                Priority = Pelvedor.ActionPriority.Normal
                            }
                        }

                    };
                    applicationInfo.Actions = dictionary;
                }

                return dictionary;
            }
        }
        public static IEnumerable<Pelvedor.AMAction> SharedActions
        {
            get
            {
                return SharedActionMap.Values;
            }
        }
        public IEnumerable<Pelvedor.AMAction> Actions
        {
            get
            {
                return this.actions.Values;
            }
        }
        /// <summary>
        /// Local actions take priority. A shared action is copied through new Pelvedor.AMAction on first use and
        /// cached locally, so edits to it do not reach the shared table.
        /// </summary>
        public Pelvedor.AMAction GetAction(string name)
        {
            Pelvedor.AMAction qN;
            if (this.actions.TryGetValue(name, out qN))
            {
                return qN;
            }
            // The copy goes into the local map, so the next lookup of this name returns it from
            // the first branch and Add never meets a duplicate key.
            if (SharedActionMap.TryGetValue(name, out qN))
            {
                qN = new Pelvedor.AMAction(qN);
                this.actions.Add(name, qN);
                return qN;
            }
            return null;
        }
        internal Pelvedor.AMAction this[string name]
        {
            get
            {
                return this.GetAction(name);
            }
        }
        internal void SetWidget(Pelvedor.ApplicationItem widget)
        {
            this.widget = widget;
        }
        internal Pelvedor.AMAction AddAction(string displayName, Action action, Pelvedor.ActionIcon icon = Pelvedor.ActionIcon.None, Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
        {
            // Post-increment uses the value before the step: with the counter at 5, this action is
            // named "5" and the next one gets "6".
            int num = WidgetActions.nextActionId++;
            return this.AddAction(num.ToString(), icon, action, displayName, priority);
        }
        internal Pelvedor.AMAction AddAction(string name, Pelvedor.ActionIcon icon, Action action, string displayName = null, Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
        {
            Dictionary<string, Pelvedor.AMAction> target = this.actions;
            string key = name;
            Pelvedor.AMAction value;
            // The indexer replaces an existing action of the same name instead of throwing, so
            // adding an existing name swaps it.
            target[key] = (value = new Pelvedor.AMAction
            {
                DisplayName = (displayName) ?? System.L.S[name],
                Name = name,
                ActionIcon = icon,
                Action = action,
                Priority = priority
            });
            return value;
        }
        /// <summary>
        /// Only the local entry is removed. A name that also exists in the shared table is copied
        /// in again on the next GetAction.
        /// </summary>
        internal void RemoveAction(string name)
        {
            this.actions.Remove(name);
        }
        private static void HandleInfoAction()
        {
            Pelvedor.ApplicationItem targetWidget = CEI.MitaDex.GI.Items.FirstOrDefault(WidgetActions.targetWidgetPredicate ?? (WidgetActions.targetWidgetPredicate = new Func<Pelvedor.ApplicationItem, bool>(WidgetActions.IsTargetWidget)));
        }
        private static bool IsTargetWidget(Pelvedor.ApplicationItem candidate)
        {
            return candidate.Widget == UXG.I(91097);
        }
    }
    internal static class EventHandlerExtensions
    {
        internal static void SafeInvoke(this EventHandler handler, object sender, EventArgs args)
        {
            // The delegate is copied to a local before the null check, so the delegate that gets
            // invoked is the one that was checked.
            EventHandler current;
            if ((current = handler) != null)
            {
                current(sender, args);
            }
        }
        internal static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                // Any exception from the action is caught and logged together with the action, so
                // the caller never sees it.
                try
                {
                    action();
                }
                catch
                {
                    GMI logEntry = GMI.IJ(UXG.I(464698), new object[]
                    {
                        action
                    });
                }
            }
        }
    }
}
