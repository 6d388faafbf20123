using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;

namespace A
{
    /// <summary>
    /// This is a collection class used to hold actions.
    /// </summary>
    internal sealed class VZT
    {
        /// <summary>
        /// The counter is shared by all instances and not synchronised, so generated names are
        /// unique only within one thread.
        /// </summary>
        private static int counter;
        private Pelvedor.ApplicationItem source;
        /// <summary>
        /// Dictionary over actions we are keen to register on the current menu.
        /// </summary>
        /// <value>The actions.</value>
        Dictionary<string, AMAction> actions
            = new Dictionary<string, AMAction>();
        /// <summary>
        /// Initializes a new instance of the <see cref="VZT"/> class. 
        /// </summary>
        internal VZT(Pelvedor.ApplicationItem source)
        {
            this.D(source);
        }
        /// <summary>
        /// Gets the defaults.
        /// </summary>
        /// <value>The defaults.</value>
        static Dictionary<string, AMAction> Defaults
        {
            get
            {
                // Without app info an empty, uncached dictionary is returned on every call.
                var info = MRT.MitaDex.UT;
                if (info == null)
                {
                    return new Dictionary<string, AMAction>();
                }

                var defaults = info.Actions;

                if (defaults == null)
                {
                    defaults = new Dictionary<string, AMAction>
                        {
                            {
                                BWU.J(465518), new AMAction{ 
                                    Name = BWU.J(465518), 
                                    Action = () => 
                                    {
                                        // The query result is not used; the action only runs the
                                        // lookup.
                                        var found = 
                                        (from item in MRT.MitaDex.UT.Items
                                        where item.Widget == BWU.J(91376)
                                        select item).FirstOrDefault();
                                    },
                                    ActionIcon = Pelvedor.ActionIcon.Info,
                                    DisplayName = L.S[BWU.J(302470)],
                                    Priority = Pelvedor.ActionPriority.Normal
                                }
                            },
                        };

                    info.Actions = defaults;
                }

                return defaults;
            }
        }
        /// <summary>
        /// Gets the default actions.
        /// </summary>
        /// <value>The default actions.</value>
        public static IEnumerable<AMAction> DefaultActions
        {
            get
            {
                return VZT.Defaults.Values;
            }
        }
        /// <summary>
        /// Gets the actions of the current menu.
        /// </summary>
        /// <value>The actions.</value>
        public IEnumerable<AMAction> W
        {
            get
            {
                return this.actions.Values;
            }
        }
        /// <summary>
        /// Gets the <see cref="AMAction"/> with the specified name.
        /// </summary>
        /// <param name="name">The name of the action.</param>
        /// <returns>The action with that name.</returns>
        public AMAction D(string name)
        {
            AMAction action;
            if (this.actions.TryGetValue(name, out action))
            {
                return action;
            }

            if (Defaults.TryGetValue(name, out action))
            {
                // Defaults are copied before being stored, so changes to this menu's action never
                // reach the shared defaults.
                AMAction copy = action = new AMAction(action);
                // The copy is cached, so later lookups of the same name return this instance.
                this.actions.Add(name, copy);
                return copy;
            }

            return null;
        }
        /// <summary>
        /// Gets the <see cref="AMAction"/> with the specified name.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        internal AMAction this[string name]
        {
            get
            {
                return this.D(name);
            }
        }
        /// <summary>
        /// Sets the source consumer.
        /// </summary>
        /// <param name="source">The source.</param>
        internal void D(Pelvedor.ApplicationItem source)
        {
            this.source = source;
        }
        /// <summary>
        /// Adds an action.
        /// </summary>
        /// <param name="displayName">The display name of the button.</param>
        /// <param name="action">The action to execute.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        internal AMAction D(string displayName, System.Action action, Pelvedor.ActionIcon icon = Pelvedor.ActionIcon.None, Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
        {
            // The counter value becomes the action name, so each call adds a new entry instead of
            // replacing one.
            var number = VZT.counter++;
            return this.D(number.ToString(), icon, action, displayName, priority);
        }
        /// <summary>
        /// Adds an action to the menu.
        /// </summary>
        /// <param name="name">The name of the action.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="action">The action to execute.</param>
        /// <param name="displayName">The display name of the button. If null, the localized name is used.</param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        internal AMAction D(string name, Pelvedor.ActionIcon icon, System.Action action, string displayName = null, Pelvedor.ActionPriority priority = Pelvedor.ActionPriority.Normal)
        {
            AMAction result;
            // Adding under an existing name replaces that action.
            this.actions[name] = result = new AMAction
            {
                DisplayName = displayName == null ? L.S[name] : displayName,
                Name = name,
                ActionIcon = icon,
                Action = action,
                Priority = priority
            };

            return result;
        }
        /// <summary>
        /// Removes the specified action.
        /// </summary>
        /// <param name="name">The name of the action to remove.</param>
        internal void apo(string name)
        {
            var removed = this.actions.Remove(name);
        }
    }
}
