/*
 * Resolves script variable names to items of the application held in AppData.MitaDex.DreamApp,
 * preferring the instance found under the item of the associated activity. The activity is held
 * only weakly, and names that match no item, or that map to certain widget kinds, are passed on to
 * the parent scope.
 */
namespace A {
    using System;
    using System.Linq;
    using Pelvedor;
    using Pelvedor.Scripting;
    using Pelvedor.Scripting.Internals;

    internal sealed class ApplicationItemScope : Scope {
        private ApplicationInfo application;
        /// <summary>
        /// Weak reference keeps the scope from holding the activity alive; once it is collected,
        /// lookups use AppData.CurrentItem instead.
        /// </summary>
        private GenericWeakReference<LH> activityReference;

        public ApplicationItemScope(Scope parent, LH activity) : base(parent) {
            activityReference = new GenericWeakReference<LH>(activity);
            // Captured once, so a later change to DreamApp is not seen by this scope.
            application = AppData.MitaDex.DreamApp;
        }

        /// <summary>
        /// Each successful lookup builds a new symbol and does not store it in Symbols.
        /// </summary>
        public override VariableSymbol GetVariable(string name) {
            XGT activeItem;
            if (!activityReference.IsAlive || activityReference.TypedTarget == null) {
                activeItem = AppData.CurrentItem;
            }
            else {
                activeItem = activityReference.TypedTarget.ApplicationItem;
            }

            {
                XGT applicationItem = application.FindByVariableName(name, activeItem);
                if (applicationItem != null) {
                    if (string.Equals(applicationItem.WidgetId, BWU.J(20006), StringComparison.OrdinalIgnoreCase)) {
                        // For example, if the found item has Id 7, the first application item
                        // whose CustomBlockDefinition.Id is 7 becomes the candidate; if none
                        // exists, the name goes to the parent scope.
                        applicationItem = Enumerable.FirstOrDefault(application.Items, item => {
                                                                              if (item.CustomBlockDefinition != null) {
                                                                                  return item.CustomBlockDefinition.Id == applicationItem.Id;
                                                                              }

                                                                              return false;
                                                                          });
                        if (applicationItem != null) {
                            // A same-named item inside the active item's subtree wins over the
                            // application-level definition.
                            XGT childContextItem = FindByVariableName(applicationItem.VariableName, activeItem);
                            if (childContextItem != null) {
                                applicationItem = childContextItem;
                            }
                        }

                        if (applicationItem == null) {
                            return base.GetVariable(name);
                        }
                    }

                    if (string.Equals(applicationItem.WidgetId, BWU.J(24751), StringComparison.OrdinalIgnoreCase)) {
                        return base.GetVariable(name);
                    }

                    // The symbol is typed with the item's runtime type, not XGT.
                    VariableSymbol variableSymbol = new VariableSymbol(name, applicationItem.GetType());
                    variableSymbol.Value = applicationItem;
                    return variableSymbol;
                }
            }
            return base.GetVariable(name);
        }

        /// <summary>
        /// Depth-first search that checks a node before its children and returns the first exact,
        /// case-sensitive name match; a null parent yields null.
        /// </summary>
        private XGT FindByVariableName(string variableName, XGT parentItem) {
            if (parentItem == null) {
                return null;
            }

            if (parentItem.VariableName == variableName) {
                return parentItem;
            }

            foreach (XGT child in parentItem.Children) {
                XGT result = FindByVariableName(variableName, child);
                if (result != null) {
                    return result;
                }
            }

            return null;
        }
    }
}
