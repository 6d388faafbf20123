/*
 * Builds a widget of WidgetType for a DPI item. A null item, or one without a controller type,
 * gets an instance of appWidgetType. Otherwise a static initializer on the controller type may
 * first replace the caller's item through the ref parameter. The widget type is then chosen, with
 * locked content forcing a fixed type, and created. Any creation failure falls back to
 * appWidgetType, and a resulting VCI receives the final item.
 */
using System;
using Pelvedor;
using System.Reflection;

namespace A
{
    internal sealed class IUI<WidgetType> where WidgetType : new()
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="defaultType">The type created when no controller type can be used.</param>
        public IUI(Type defaultType)
            =>this.appWidgetType = defaultType;

        /// <summary>
        /// This is the fallback type on every failure path, so it must be assignable to WidgetType,
        /// or the casts below throw InvalidCastException.
        /// </summary>
        public Type appWidgetType;

        /// <summary>
        /// This factory method instantiates the specific widget type and assigns the DPI to the
        /// new instance.
        /// </summary>
        /// <param name="item">The item to create the widget for.</param>
        /// <returns></returns>
        public WidgetType Create(ref DPI item)
        {
            // The early return means nothing below runs with a null item.
            if (item == null || default(Type) == item.ControllerType) return (WidgetType) Activator.CreateInstance(this.appWidgetType);
          
            try
            {
                // Static members are searched whether public or not; any error here is logged
                // through CZ.H and swallowed, so creation continues with the unchanged item.
                var initializer = IMI.U(item.ControllerType, MBZ.I(22225), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                if (initializer != null)
                {
                    object result = initializer.Invoke(null, new object[] { item });

                    if (result is DPI)
                    {
                        // Because item is passed by ref, the caller also sees this replacement.
                        item = result as DPI;
                    }
                }
            }
            catch (Exception ex)
            {
                CZ.H(ex);
            }

            // This is read after the initializer so that a replacement item's controller type is
            // used.
            Type type = item.ControllerType;

            if (item.ContentLock!=null)
            {

                if (item.ContentLock.IsLocked)
                {
                    // Locked content overrides the controller type with a type resolved from a
                    // fixed Guid.
                    type = IMI.U(Guid.Parse(MBZ.I(108812)));
                }
                
            }

            var resultType = default(WidgetType);

            try
            {
                
                resultType = IMI.as_.R<WidgetType>(type, true);
            }
            catch (TypeLoadException)
            {
                // A type that cannot be loaded is logged and the widget falls back to
                // appWidgetType.
                var exs =CZ.H(MBZ.I(108885));
                resultType = (WidgetType)Activator.CreateInstance(this.appWidgetType);
            }
            catch (Exception ex)
            {
                var exs = CZ.H(MBZ.I(108916), item.Widget, type.FullName, item.ParentID, ex);
                resultType = (WidgetType)Activator.CreateInstance(this.appWidgetType);
            }
            // Only view controllers are told which item they show; other widget types are returned
            // as created.
            if (resultType is VCI viewController)
            {
                viewController.ApplicationItem = item;
            }

            return resultType;
        }
    }
}
