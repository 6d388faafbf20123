/*
 * Keeps named AMAction entries for one ApplicationItem and falls back to a set of global actions
 * stored on UBL.MitaDex.QN. GetAction and the indexer check the local dictionary first. A global
 * hit is turned into a new AMAction and cached locally, so later lookups return that same
 * instance. AddAction either takes a name from the caller or draws a number from a counter shared
 * by all instances.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Linq;


namespace A
{
    
    internal sealed class ActionCollection
    {
        
        /// <summary>
        /// Static, so generated names keep rising across every collection: the first unnamed action
        /// gets "0", the next "1", and so on.
        /// </summary>
        private static int actionCounter;
        
        private Pelvedor.ApplicationItem item;
        
        private Dictionary<string, Pelvedor.AMAction> actions;

        internal ActionCollection(Pelvedor.ApplicationItem item)
        {
            this.actions = new Dictionary<string, Pelvedor.AMAction>();
            this.SetItem(item);
        }
        
        /// <summary>
        /// Returns a new, unsaved empty dictionary each time while QN is null. Otherwise, the first
        /// call that finds no stored actions builds the default set with the single "Informations"
        /// entry and stores it on QN, so later calls share that dictionary.
        /// </summary>
        private static Dictionary<string, Pelvedor.AMAction> GlobalActions
        {
            get
            {
                var installedApplicationInfo = UBL.MitaDex.QN;
                if (installedApplicationInfo == null)
                {
                    return new Dictionary<string, Pelvedor.AMAction>();
                }
                var actions = installedApplicationInfo.Actions;
                if (actions == null)
                {
                    actions = new Dictionary<string, Pelvedor.AMAction>
                    {
                        {
                            "Informations",
                            new Pelvedor.AMAction
                            {
                                Name = "Informations",
                                Action = delegate
                                {
                                    var mainMenu = UBL.MitaDex.QN.Items.FirstOrDefault((Pelvedor.ApplicationItem item) => item.Widget == "AccountPageSettingsMenu");
                                },
                                ActionIcon = ActionIcon.Info,
                                DisplayName = L.S["InfomationsActionText"],
                                Priority = ActionPriority.Normal
                            }
                        }
                    };
                    installedApplicationInfo.Actions = actions;
                }
                return actions;
            }
        }
        
        public static IEnumerable<Pelvedor.AMAction> AllGlobalActions
        {
            get
            {
                return GlobalActions.Values;
            }
        }
        
        public IEnumerable<Pelvedor.AMAction> Actions
        {
            get
            {
                return this.actions.Values;
            }
        }
        
        public Pelvedor.AMAction GetAction(string name)
        {
            if (this.actions.TryGetValue(name, out var result))
            {
                return result;
            }
            // Only reached on a local miss; TryGetValue has just failed, so Add cannot hit a
            // duplicate key here.
            if (ActionCollection.GlobalActions.TryGetValue(name, out result))
            {
                result = new Pelvedor.AMAction(result);
                this.actions.Add(name, result);
                return result;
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
        
        internal void SetItem(Pelvedor.ApplicationItem item)
        {
            this.item = item;
        }
        
        /// <summary>
        /// Names come from the shared counter, so each call adds a new entry rather than replacing
        /// one.
        /// </summary>
        internal Pelvedor.AMAction AddAction(string displayName, Action action, ActionIcon icon = ActionIcon.None, ActionPriority priority = ActionPriority.Normal)
        {
            string name = ActionCollection.actionCounter++.ToString();
            
            return this.AddAction(name, icon, action, displayName, priority);
        }
        
        /// <summary>
        /// When displayName is null, the name itself is used as the key into L.S for the display
        /// text. Assigning through the indexer replaces any existing action with the same name
        /// instead of throwing.
        /// </summary>
        internal Pelvedor.AMAction AddAction(string name, ActionIcon icon, Action action, string displayName = null, ActionPriority priority = ActionPriority.Normal)
        {
            Pelvedor.AMAction newAction = new Pelvedor.AMAction
            {
                DisplayName = (displayName ?? L.S[name]),
                Name = name,
                ActionIcon = icon,
                Action = action,
                Priority = priority
            };
            this.actions[name] = newAction;
            return newAction;
        }
        
        internal void RemoveAction(string name)
        {
            // Removing a name that is not present leaves the dictionary unchanged. After a cached
            // global action is removed, GetAction builds a fresh copy from the global set again.
            bool removed = this.actions.Remove(name);
        }
    }
}
