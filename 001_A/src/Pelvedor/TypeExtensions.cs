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
      /// <summary>
    /// True when type is baseType, derives from it or implements it; false for a null type.
    /// </summary>
    internal static bool Extends(this Type type, Type baseType)
    {
      return type != null && baseType != null && baseType.IsAssignableFrom(type);
    }

    /// <summary>
    /// An instance through the parameterless constructor (public or not), as T.
    /// </summary>
    internal static T CreateInstance<T>(this Type type)
    {
      return (T)Activator.CreateInstance(type, true);
    }

    /// <summary>
    /// An instance through the constructor that takes one argument of the given type.
    /// </summary>
    internal static T CreateInstance<T>(this Type type, Type argumentType, object argument)
    {
      return type.CreateInstance<T>(new[] { argumentType }, new[] { argument });
    }

    /// <summary>
    /// An instance through the constructor (public or not) whose parameters are the given types;
    /// MissingMethodException when the type has no such constructor.
    /// </summary>
    internal static T CreateInstance<T>(this Type type, Type[] argumentTypes, object[] arguments)
    {
      var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null);
      if (constructor == null)
      {
        throw new MissingMethodException(type.FullName, ".ctor(" + string.Join(", ", argumentTypes.Select(t => t.Name)) + ")");
      }
      return (T)constructor.Invoke(arguments);
    }
  }
}
