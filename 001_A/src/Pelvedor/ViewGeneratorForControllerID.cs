/*
 * Creates a view container of type T for an application item. Without an item or a controller
 * type, it instantiates the fallback ViewContainerType. Otherwise it lets the controller type swap
 * the item through an optional static overrideBoltsForItem method and switches to a lock
 * controller type when the item's content lock asks the user. It then requests an instance from
 * TypeRegistry.Factory and falls back to ViewContainerType if that fails. A result that is an
 * ApplicationItemController receives the final item.
 */
using Android.Runtime;
using System;
using System.Reflection;

namespace Pelvedor
{
    class ViewGeneratorForControllerID<T> where T :new()
    { 
        public Type ViewContainerType;

        public ViewGeneratorForControllerID(System.Type viewContainerType)
           { ViewContainerType = viewContainerType; }

        /// <summary>
        /// item is passed by ref so the caller sees any item returned by overrideBoltsForItem.
        /// </summary>
        public T makeViewContainerForControllerId(ref ApplicationItem item)
        {
            if (item == null || null == item.ControllerType)
            {
                return (T)Activator.CreateInstance(this.ViewContainerType);
            }

            try
            {
                // If finding or invoking the override fails, the exception is logged and the
                // original item is kept. A return value that is not an ApplicationItem is ignored.
                var overrideMethod = TypeRegistry.FindMethod(item.ControllerType, "overrideBoltsForItem", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                if (overrideMethod != null)
                {
                    var swapped = overrideMethod.Invoke(null, new object[] { item });

                    if (swapped is ApplicationItem)
                    {
                        item = swapped as ApplicationItem;
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.Error(ex);
            }


            System.Type viewControllerType = item.ControllerType;

            // locked items get the lock view controller, is more elegant / semantic to do this here.
            if (item.ContentLock != null)
            {
                if (item.ContentLock.WillAskFromUser)
                {
                    viewControllerType = TypeRegistry.FindType(Guid.Parse("37DF6BE0-9A37-4C7B-862E-EDEF0C946106"));
                }
            }
            T requestedObject = default(T);

            try
            {
                // A TypeLoadException and any other exception both fall back to a plain
                // ViewContainerType instance, cast to T.
                requestedObject = TypeRegistry.Factory.GetItem<T>(viewControllerType, true);
            }
            catch (System.TypeLoadException)
            {
                AppLog.Error("Using missing view controller type for missing type id ");
                requestedObject = (T)Activator.CreateInstance(this.ViewContainerType);
            }
            catch (Exception ex)
            {
                AppLog.Error("makeViewController({0})({1}) view controller for type: {2} failed: using generic view controller for {3}", item.Widget, viewControllerType.FullName, item.ParentID, ex);
                requestedObject = (T)Activator.CreateInstance(this.ViewContainerType);
            }

            // Only controllers are given the item; any other T is returned as created.
            var ViewControllerRenderer = requestedObject as ApplicationItemController;
            if (ViewControllerRenderer != null)
            {
                ViewControllerRenderer.ApplicationItem = item;
            }

            return requestedObject;
        }
    }
}
