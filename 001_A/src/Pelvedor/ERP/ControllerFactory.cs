/*
 * Builds a controller of type T0 for an application descriptor, resolving the concrete type by
 * reflection and falling back to FallbackType whenever no type is given or instantiation throws. A
 * public static OnBeforeCreateApplication method found on the controller type may first replace
 * the descriptor, and a test-app content lock swaps in a different controller type before the
 * locator creates the instance.
 */
using System;
using Pelvedor.Applications;
using Pelvedor.Framework;

namespace Pelvedor.ERP
{
    internal sealed class ControllerFactory<T0> where T0 : new()
    {
        public Type FallbackType;

        public ControllerFactory(Type fallbackType)
        {
            FallbackType = fallbackType;
        }

        /// <summary>
        /// Create a native application.
        /// </summary>
        /// <returns>An instance of the requested type.</returns>
        /// <param name="application">The application for which to resolve a native equivalent.</param>
        /// <typeparam name="T0">The kind of controller to create.</typeparam>
        public T0 Create(ref ApplicationDescriptor application)
        {
            // A null descriptor or missing controller type returns the fallback directly, skipping
            // the hook and widget binding; the cast requires FallbackType to be assignable to T0.
            if (application == null || null == application.ControllerType) return (T0) Activator.CreateInstance(FallbackType);

            try
            {
                var hook = App.FindMethod(application.ControllerType, "OnBeforeCreateApplication", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
                if (hook != null)
                {
                    var result = hook.Invoke(null, new object[]
                    {
                        application
                    });

                    // Any other hook result, including null, keeps the original descriptor; since
                    // the parameter is ref, a replacement also reaches the caller.
                    if (result is ApplicationDescriptor)
                    { // direct mapping: only accept when set, and when type is okay
                        application = result as ApplicationDescriptor;
                    }
                }
            }
            catch (Exception e)
            {
                XLogger.Debug(e);
            }
            
            Type controllertype = application.ControllerType;
            if (application.ContentLock != null)
            {
                if (application.ContentLock.IsTestApp == true)
                    controllertype = App.CreateGodType(Guid.Parse(Constants.TEST_APP_CONTROLLER_ID));
            }

           T0 controller = default(T0);

           try
            {
                // Both failure branches below yield a fallback instance, so Create returns a
                // controller even when the requested type cannot be built.
                controller = App.Locator.Create<T0>(controllertype, true);
            }
            catch (TypeLoadException)
            {
                XLogger.Debug("Could not instantiate the requested type, falling back to default");
                controller = (T0) Activator.CreateInstance(FallbackType);
            }
            catch (Exception e)
            {
                XLogger.Debug(
                    "Could not instantiate {0} on behalf of {1}({2}), falling back to default [{3}]",
                    application.Widget,
                    controllertype.FullName,
                    application.ParentID,
                    e);
                controller = (T0)Activator.CreateInstance(FallbackType);
            }

            // Only ApplicationWidget controllers get the descriptor, which may be the hook's
            // replacement.
            var widget = controller as ApplicationWidget;
            if (widget != null) widget.ApplicationItem = application;

            return controller;
        }
    }
}
