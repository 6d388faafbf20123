using System;
using System.Linq;
using System.Reflection;

namespace Pelvedor
{
  internal static class TypeExtensions
  {
    /// <summary>
    /// Inherited attributes are not searched; returns null when none is found.
    /// </summary>
    internal static TAttribute FirstOrDefaultAttribute<TAttribute>(this object instance) where TAttribute : Attribute
    {
      Arg.NotNull("instance", instance);

      return FirstOrDefaultAttribute<TAttribute>(instance, false);
    }

    internal static TAttribute FirstOrDefaultAttribute<TAttribute>(this object instance, bool inherit) where TAttribute : Attribute
    {
      Arg.NotNull("instance", instance);

      object attribute = null;

      // A Type, PropertyInfo or MethodInfo is searched directly; any other object is searched
      // through its runtime type, so passing a FieldInfo reads attributes of the FieldInfo class.
      var type = instance as Type;
      if (type != null)
      {
        attribute = type.GetCustomAttributes(typeof (TAttribute), inherit).FirstOrDefault();
      }
      else
      {
        var property = instance as PropertyInfo;
        if (property != null)
        {
          attribute = property.GetCustomAttributes(typeof (TAttribute), inherit).FirstOrDefault();
        }
        else
        {
          var method = instance as MethodInfo;
          if (method != null)
          {
            attribute = method.GetCustomAttributes(typeof (TAttribute), inherit).FirstOrDefault();
          }
          else
          {
            attribute = instance.GetType().GetCustomAttributes(typeof (TAttribute), inherit).FirstOrDefault();
          }          
        }
      }

      if (attribute != null) return (TAttribute)attribute;
      return null;
    }

    /// <summary>
    /// True when potentialDescendant equals currentType or derives from it; IsSubclassOf alone is
    /// false for equal types and does not cover interfaces.
    /// </summary>
    public static bool IsSameOrSubclass(this Type currentType, Type potentialDescendant)
    {
      return
        potentialDescendant.IsSubclassOf(currentType)
        || potentialDescendant == currentType;
    }
  }
}
