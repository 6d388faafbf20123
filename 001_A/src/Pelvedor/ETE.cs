/*
 * Builds a controller of type T0 for an application item. The controller type's static
 * CustomSettings method may first replace the item, and locked content switches to a type looked
 * up by a fixed Guid. A null item, a null ControllerType, or any load or conversion failure yields
 * an instance of the fallback type instead.
 */
using System;
using System.Reflection;

namespace Pelvedor
{
	internal sealed class ETE<T0> where T0 : new()
	{
		public Type I;

		public ETE(Type fallbackType)
		{
			this.I = fallbackType;
		}

		/// <summary>
		/// The item is passed by ref so that a replacement returned by CustomSettings reaches the
		/// caller and is also the item handed to the controller.
		/// </summary>
		public T0 W(ref Pelvedor.ApplicationItem item)
		{
			if (item != null && null != item.ControllerType)
			{
				try
				{
					MethodInfo methodInfo = DataManager.TypeFactory[item.ControllerType, "CustomSettings", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic];
					if (methodInfo != null)
					{
						object obj = methodInfo.Invoke(null, new object[]
						{
							item
						});
						if (obj is Pelvedor.ApplicationItem)
						{
							item = (obj as Pelvedor.ApplicationItem);
						}
					}
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
				Type type = item.ControllerType;
				if (item.ContentLock != null && item.ContentLock.IsLocked)
				{
					type = DataManager.TypeFactory[Guid.Parse("9222223c-a7e0-417b-9306-e843f59b47a7")];
				}
				T0 t;
				try
				{
					t = DataManager.TypeFactory.CreateInstance<T0>(type, true);
				}
				catch (TypeLoadException)
				{
					Log.Error("Import controller path for dynamic loading. This will only happen in the designer.", new object[0]);
					t = (T0)Activator.CreateInstance(this.I);
				}
				catch (Exception ex2)
				{
					Log.Error("{0} Type conversion exception. Controller needs conversion to {1}", new object[]
					{
						item.Widget,
						type.FullName,
						item.ParentID,
						ex2
					});
					t = (T0)Activator.CreateInstance(this.I);
				}
				// The cast goes through object because T0 is only constrained to new(), so it
				// cannot be cast to the interface directly.
				ISupportsApplicationItem controller = (object)t as ISupportsApplicationItem;
				if (controller != null)
				{
					controller.ApplicationItem = item;
				}
				return t;
			}
			return (T0)Activator.CreateInstance(this.I);
		}
	}
}
