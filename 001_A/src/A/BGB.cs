/*
 * Creates a view model of type T0 for an application item, preferring the controller type the item
 * names and falling back to a new instance of the type given to the constructor.
 */
using System;
using System.Reflection;
using System.Security;

namespace A
{
  internal sealed class BGB<T0> where T0 : new()
  {
    public Type C;

    public BGB(Type viewModelType)
    {
      this.C = viewModelType;
    }

    /// <summary>
    /// With no item or no controller type, returns a new instance of C at once. Otherwise the item
    /// may be swapped for the one returned by the controller's static GetBindingControllerType, and
    /// any failure there is only logged.
    /// </summary>
    public T0 Z(ref Pelvedor.ApplicationItem item)
    {
      if (item == null || null == item.ControllerType)
      {
        return (T0) Activator.CreateInstance(this.C);
      }

      try
      {
        MethodInfo methodInfo = VXB.U(item.ControllerType, "GetBindingControllerType",
          BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        if (methodInfo != null)
        {
          object result = methodInfo.Invoke(null, new object[] { item });
          if (result is Pelvedor.ApplicationItem)
          {
            item = result as Pelvedor.ApplicationItem;
          }
        }
      }
      catch (Exception ex)
      {
        PJB.W(ex);
      }
      Type type2 = item.ControllerType;

      if (item.ContentLock != null)
      {
        // When the item's content lock reports cg_, the controller type is replaced by the type
        // VXB.U resolves from the fixed GUID.
        if (item.ContentLock.cg_)
          type2 = VXB.U(Guid.Parse("8AB291D6-26E5-41f9-BE47-E7101C3A725B"));
      }

      T0 t2 = default(T0);
      try
      {
        // A load failure of any kind is logged and replaced by a new instance of C.
        t2 = VXB.cs_.BC<T0>(type2, true);
      }
      catch (TypeLoadException)
      {
        PJB.W("LoadViewModeled", new object[0]);
        t2 = (T0) Activator.CreateInstance(this.C);
      }
      catch (Exception ex3)
      {
        PJB.W("MVVM_ViewModelLoadFailure", new object[]
        {
          item.Widget,
          type2.FullName,
          item.ParentID,
          ex3
        });
        t2 = (T0) Activator.CreateInstance(this.C);
      }

      // Only results that are WD get the item attached, which may be the replaced one.
      WD wD = (object) t2 as WD;
      if (wD != null)
      {
        wD.ApplicationItem = item;
      }

      return t2;
    }
  }
}
