/*
 * Creates a controller for an application item, falling back to DefaultType when the item has no
 * controller type or creation fails. The item may first be swapped by the controller type's static
 * resolve method. Locked content is redirected to a fixed controller type, and the final item is
 * attached to any ItemController result.
 */
using System;
using System.Reflection;

namespace Pelvedor
{
	internal sealed class ControllerFactory<T> where T : new()
	{
		public Type DefaultType;

		public ControllerFactory (Type defaultType)
		{
			DefaultType = defaultType;
		}

		/// <summary>
		/// item is passed by ref so the caller receives any replacement item returned by the
		/// resolve method.
		/// </summary>
		public T CreateController (ref ApplicationItem item)
		{
			// A null item or a missing controller type yields a bare DefaultType instance with no
			// ApplicationItem assigned.
			if (item == null || item.ControllerType == null)
				return (T)Activator.CreateInstance (DefaultType);

			try {
				MethodInfo resolveMethod = TypeRegistry.GetMethod (item.ControllerType, CommonConstants.MethodName_ResolveItem, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

				if (resolveMethod != null) {
					object resolved = resolveMethod.Invoke (null, new object[] { item });

					// A null or non-ApplicationItem result is ignored and the original item is
					// kept; lookup or invoke failures are only logged.
					if (resolved is ApplicationItem)
						item = resolved as ApplicationItem;
				}
			} catch (Exception ex) {
				Logging.Error (ex);
			}

			Type controllerType = item.ControllerType;

			// A locked item gets the controller registered under the locked-content ID instead of
			// its own type.
			if (item.ContentLock != null) {
				if (item.ContentLock.IsLocked)
					controllerType = TypeRegistry.GetTypeById (Guid.Parse (CommonConstants.ControllerId_LockedContent));
			}

			T result = default(T);

			try {
				result = TypeRegistry.Current.CreateInstance<T> (controllerType, true);
			} catch (TypeLoadException) {
				Logging.Error ("Controller type could not be loaded, using the default controller");
				result = (T)Activator.CreateInstance (DefaultType);
			} catch (Exception ex) {
				Logging.Error ("Could not create controller for widget {0} of type {1} (parent {2}): {3}", item.Widget, controllerType.FullName, item.ParentID, ex);
				result = (T)Activator.CreateInstance (DefaultType);
			}

			// result is converted through object because T is unconstrained.
			ItemController controller = (object)result as ItemController;

			if (controller != null)
				controller.ApplicationItem = item;

			return result;
		}
	}
}
