using System;
using Pelvedor;
using System.Collections.Generic;
using System.Linq;

namespace A {
    internal sealed class UUI
    {
        /// <summary>
        /// Shared by all instances, so generated names don't repeat between pages; an explicit name
        /// made of digits can still collide with one.
        /// </summary>
        private static int actionN;

        private readonly Dictionary<string, BC> _actions;

        private DPI item;

        internal UUI(DPI dPI)
        {
            this._actions = new Dictionary<string, BC>();

            this.SetItem(dPI);
        }

        static Dictionary<string, BC> GlobalActionMap
        {
            get
            {
                // With no VI a fresh empty map is returned each time and nothing is stored.
                var info = QGI.MitaDex.VI;
                if (info == null)
                {
                    return new Dictionary<string, BC>();
                }

                var actions = info.Actions;
                if (actions == null)
                {
                    actions = new Dictionary<string, BC>
                    {
                        {MBZ.I(4599), new BC {
                                Name = MBZ.I(4599),
                                Action =()=> {
                    var menu = QGI.MitaDex.VI.Items.FirstOrDefault(r => r.Widget == MBZ.I(111044));
                },
                                PI = ActionIcon.Info,
                                DisplayName = NZ.O[MBZ.I(111183)],
                                Priority = ActionPriority.Normal
                            } }
                    };
                    // Stored so later reads return this same map instead of rebuilding the
                    // default.
                    info.Actions = actions;
                }

                return actions;
            }
        }

        public static IEnumerable<BC> GlobalActions
        {
            get { return GlobalActionMap.Values; }
        }

        public IEnumerable<BC> Actions => this._actions.Values;

        public BC GetAction(string key)
        {
            if (this._actions.TryGetValue(key, out BC value))
            {
                return value;
            }
            if (UUI.GlobalActionMap.TryGetValue(key, out value))
            {
                // A new BC built from the global entry is cached locally, so later calls return
                // that instance rather than the global one.
                value = new BC(value);
                this._actions.Add(key, value);
                return value;
            }
            return null;
        }

        internal BC this[string key] => this.GetAction(key);

        internal void SetItem(DPI dPI)
        {
            this.item = dPI;
        }

        internal BC AddAction(string displayName, Action action, ActionIcon icon = ActionIcon.None, ActionPriority priority = ActionPriority.Normal)
        {
            var name = (actionN++).ToString();
            return this.AddAction(name, icon, action, displayName, priority);
        }

        internal BC AddAction(string name, ActionIcon icon, Action action, string displayName = null,
                   ActionPriority priority = ActionPriority.Normal)
        {
            var a = new BC
            {
                Name = name,
                PI = icon,
                Action = action,
                DisplayName = displayName ?? NZ.O[name],
                Priority = priority
            };

            // Assigning through the indexer replaces an action with the same name instead of
            // throwing.
            this._actions[name] = a;

            return a;
        }

        internal void RemoveAction(string name)
        {
            // A missing name is ignored; removing a copied global action lasts only until the next
            // GetAction for that key.
            var success = this._actions.Remove(name);
        }
    }
}
