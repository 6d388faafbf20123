/*
 * Keeps a per-instance, case-insensitive set of named actions for an application item, backed by a
 * shared set of built-in actions stored on the current app. Lookups search the instance set first,
 * then the shared set. A hit in the shared set is turned into a new AMAction and cached in the
 * instance set, so the next lookup for that name returns that same object. Actions registered
 * without a name get a numeric name from a counter shared by every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    internal class ActionList
    {
        /// <summary>
        /// Shared by all ActionList instances, so generated names are unique across lists: the
        /// first call yields "0", the next "1", and so on.
        /// </summary>
        private static int IdCounter;
        private ApplicationItem context;
        /// <summary>
        /// Built lazily and stored on the app's Actions, so the shared set is created once per app;
        /// when no app is loaded, a new empty dictionary is returned on every call and nothing is
        /// stored.
        /// </summary>
        private static Dictionary<string, AMAction> staticActions
        {
            get
            {
                var app = AppData.MitaDex.DreamApp;
                if (app == null) return new Dictionary<string, AMAction>();
                var sa = app.Actions;
                return sa ?? (app.Actions = new Dictionary<string, AMAction>(StringComparer.OrdinalIgnoreCase)
                {
                    {"info", new AMAction()
                        {
                            Name="info",
                            Action=()=>
                            {
                                var widget=AppData.MitaDex.DreamApp.Items.FirstOrDefault(i=>i.Widget=="AppInfo");
                            },
                            ActionIcon = ActionIcon.Info,
                            DisplayName = L.S["Information"],
                            Priority=ActionPriority.Normal
                        }
                    }
                });
            }
        }

        /// <summary>
        /// This is for showing info feedback.
        /// </summary>
        public static IEnumerable<AMAction> StaticActions { get { return staticActions.Values; } }

        private Dictionary<string, AMAction> actions = new Dictionary<string, AMAction>(StringComparer.OrdinalIgnoreCase);

        public IEnumerable<AMAction> Actions { get { return actions.Values; } }

        /// <summary>
        /// Finds the action with the provided name.
        /// </summary>
        /// <returns>The by name.</returns>
        /// <param name="name">Name.</param>
        public AMAction FindByName(string name)
        {
            AMAction action;
            // Instance entries are checked first, so an action registered under a built-in name
            // (ignoring case) hides the built-in one.
            if(actions.TryGetValue(name, out action))
            {
                return action;
            }
            if (staticActions.TryGetValue(name, out action))
            {
                // The instance set gets its own AMAction built from the shared one, cached under
                // the requested name so repeated lookups end in the first branch.
                action = new AMAction(action);
                actions.Add(name, action);
                return action;
            }
            // Null when neither the instance set nor the shared set knows the name.
            return null;
        }

        /// <summary>
        /// Indexer for the actionlist. Shorthand for FindByName.
        /// </summary>
        /// <param name="key">Name</param>
        /// <returns></returns>
        internal AMAction this[string key] { get { return FindByName(key); } }

        internal ActionList(ApplicationItem context)
        {
            UpdateAppItem(context);
        }

        internal void UpdateAppItem(ApplicationItem context)
        {
            this.context = context;
        }
        
        /// <summary>
        /// Adds an action to the list. The name will be automatically generated from a counter.
        /// </summary>
        /// <param name="execution">Execution.</param>
        /// <param name="priority">Priority.</param>
        /// <param name="icon">Icon.</param>
        internal AMAction RegisterAction(string displayName, Action execution, ActionIcon icon = ActionIcon.None, ActionPriority priority = ActionPriority.Normal)
        {
            // Post-increment: the value read before incrementing becomes the name.
            var id = IdCounter++;
            return RegisterAction(id.ToString(), icon, execution, displayName, priority);
        }

        /// <summary>
        /// Adds an action to the list.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="execution">Execution.</param>
        /// <param name="priority">Priority.</param>
        internal AMAction RegisterAction(string name, ActionIcon icon, Action execution, string displayName = null, ActionPriority priority = ActionPriority.Normal)
        {
            // Indexer assignment replaces any existing action with the same name instead of
            // throwing; with no display name, the localized string for the name is used.
            var action = actions[name] = new AMAction { DisplayName = displayName ?? L.S[name], Name = name, ActionIcon = icon, Action = execution, Priority = priority };
            return action;
        }

        internal void RemoveAction(string name)
        {
            // Removing an unknown name does nothing; a removed built-in copy comes back on the
            // next FindByName, because the shared set still holds it.
            actions.Remove(name);
        }
    }

}
