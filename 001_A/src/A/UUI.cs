/*
 * Keeps a per-item set of named actions that falls back to a global map held on QGI.MitaDex.VI.
 * GetAction looks in the local dictionary first and otherwise copies a global entry into it. When
 * VI has no actions, the global map is created with one default entry and stored back on VI; when
 * VI itself is null, each read returns a new empty dictionary. Unnamed actions get names from a
 * static counter shared by every instance.
 */
using System;
using Pelvedor;
using System.Collections.Generic;
using System.Linq;

namespace A {
    internal sealed class UUI
    {
        /// <summary>
        /// Post-incremented for each unnamed action, so generated names run "0", "1", "2" across
        /// all instances.
        /// </summary>
        private static int actionN;

        private readonly Dictionary<string, AMAction> _actions;

        private Pelvedor.ApplicationItem item;

        internal UUI(Pelvedor.ApplicationItem dPI)
        {
            this._actions = new Dictionary<string, AMAction>();

            this.SetItem(dPI);
        }

        static Dictionary<string, AMAction> GlobalActionMap
        {
            get
            {
                var info = QGI.MitaDex.VI;
                if (info == null)
                {
                    return new Dictionary<string, AMAction>();
                }

                var actions = info.Actions;
                if (actions == null)
                {
                    actions = new Dictionary<string, AMAction>
                    {
                        {MBZ.I(4599), new AMAction {
                                Name = MBZ.I(4599),
                                Action =()=> {
                    var menu = QGI.MitaDex.VI.Items.FirstOrDefault(r => r.Widget == MBZ.I(111044));
                },
                                ActionIcon = ActionIcon.Info,
                                DisplayName = System.L.S[MBZ.I(111183)],
                                Priority = ActionPriority.Normal
                            } }
                    };
                    // Storing the map back on VI makes later reads return the same dictionary
                    // instead of rebuilding it.
                    info.Actions = actions;
                }

                return actions;
            }
        }

        public static IEnumerable<AMAction> GlobalActions
        {
            get { return GlobalActionMap.Values; }
        }

        public IEnumerable<AMAction> Actions => this._actions.Values;

        public AMAction GetAction(string key)
        {
            // A local action hides a global action with the same key.
            if (this._actions.TryGetValue(key, out AMAction value))
            {
                return value;
            }
            if (UUI.GlobalActionMap.TryGetValue(key, out value))
            {
                // A new AMAction built from the global entry is cached locally, so later calls return
                // that instance rather than the global one.
                value = new AMAction(value);
                // Add cannot collide here because the local lookup above just failed.
                this._actions.Add(key, value);
                return value;
            }
            return null;
        }

        /// <summary>
        /// Behaves exactly like GetAction, including caching a copy of a global action.
        /// </summary>
        internal AMAction this[string key] => this.GetAction(key);

        internal void SetItem(Pelvedor.ApplicationItem dPI)
        {
            this.item = dPI;
        }

        internal AMAction AddAction(string displayName, Action action, ActionIcon icon = ActionIcon.None, ActionPriority priority = ActionPriority.Normal)
        {
            var name = (actionN++).ToString();
            return this.AddAction(name, icon, action, displayName, priority);
        }

        internal AMAction AddAction(string name, ActionIcon icon, Action action, string displayName = null,
                   ActionPriority priority = ActionPriority.Normal)
        {
            // Without a display name, the name is looked up through System.L.S.
            var a = new AMAction
            {
                Name = name,
                ActionIcon = icon,
                Action = action,
                DisplayName = displayName ?? System.L.S[name],
                Priority = priority
            };

            // Assigning through the indexer replaces an existing action with the same name instead
            // of throwing.
            this._actions[name] = a;

            return a;
        }

        internal void RemoveAction(string name)
        {
            // A name that is not present is ignored; removing a cached global copy means the next
            // GetAction makes a fresh copy.
            var success = this._actions.Remove(name);
        }
    }
}
