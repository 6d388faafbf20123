/*
 * Builds a view of type T for an application item. With no item or controller type it creates the
 * placeholder type. Otherwise the controller type's static PreInitializeWidget may replace the
 * item, and a type looked up by a fixed GUID is used when the item's content is locked. The view
 * comes from the type factory, falling back to the placeholder if that fails.
 */
using System;
using System.Reflection;

namespace Pelvedor
{
	internal class BaseUIManager<T> where T : new()
	{
		public Type Placeholder;

		#region Constructors and Destructors

		public BaseUIManager (Type placeholder)
		{
			this.Placeholder = placeholder;
		}

		#endregion

		#region Public Methods and Operators

		public T CreateView (ref ApplicationItem item)
		{
			if (item == null || null == item.ControllerType) {
				return (T)Activator.CreateInstance (this.Placeholder);
			}

			// A failure here is only logged, so creation goes on with the item as it was.
			try {
				var PreInitWidget = DataManager.GetMethod (item.ControllerType, "PreInitializeWidget",
					BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (PreInitWidget != null) {
					var result = PreInitWidget.Invoke (null, new object [] { item });
					// Only an ApplicationItem result replaces the item; because item is passed by
					// ref, the caller's variable also sees the replacement.
					if (result is ApplicationItem) {
						item = result as ApplicationItem;
					}
				}
			} catch (Exception ex) {
				Log.Error (ex);
			}

			var type = item.ControllerType;
			if (item.ContentLock != null && item.ContentLock.IsLocked) {
				type = DataManager.FindSollevanType (Guid.Parse ("48D93897-7781-4220-A10A-C75B8915673D"));
			}

			T newView;
			try {
				newView = DataManager.TypeFactory.CreateInstance<T> (type, true);
			} catch (TypeLoadException) {
				Log.Error ("Type not found.");
				newView = (T)Activator.CreateInstance (this.Placeholder);
			} catch (Exception ex) {
				Log.Error ("Error while creating view for '{0}' with controllertype '{1}' as a child of '{2}' with exception '{3}'",
					item.Widget,
					type.FullName,
					item.ParentID,
					ex);
				newView = (T)Activator.CreateInstance (this.Placeholder);
			}

			var newViewWithItem = newView as ISupportsApplicationItem;
			if (newViewWithItem != null) {
				newViewWithItem.ApplicationItem = item;
			}

			return newView;
		}

		#endregion
	}
}
