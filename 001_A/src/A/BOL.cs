/*
 * Reflection helpers that read the first custom attribute of a requested type from a type,
 * property, method or object, and test whether one type equals or derives from another.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace A
{
    internal static class BOL
    {
		#region Static Methods

		/// <summary>
		/// Looks only at attributes declared directly on the target, since inherit is passed as
		/// false.
		/// </summary>
		internal static T GetAttribute<T>(this Object value) where T : Attribute
		{
			Pelvedor.Guard.NotNull(OJK.N(38217), value);
			return GetAttribute<T>(value, false);
		}

		internal static T GetAttribute<T>(this Object value, Boolean inherit) where T : Attribute
		{
			Pelvedor.Guard.NotNull(OJK.N(38217), value);
			// Retrieve attribute by type specified from object instance.
			Object attribute = null;
			// Attempt different casting to retrieve custom attributes.
			var typeValue = (value as Type);
			var propertyValue = (value as PropertyInfo);
			var methodValue = (value as MethodInfo);
			if (typeValue != null)
			{
				attribute = typeValue.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
			}
			else if (propertyValue != null)
			{
				attribute = propertyValue.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
			}
			else if (methodValue != null)
			{
				attribute = methodValue.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
			}
			else
			{
				// Any other value, including other MemberInfo kinds such as FieldInfo, is
				// inspected through its runtime type's attributes rather than its own.
				attribute = value.GetType().GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
			}
			if (attribute != null)
				return ((T)attribute);
			return null;
		}

		/// <summary>
		/// True when type equals baseType or derives from it; implemented interfaces don't count,
		/// because IsSubclassOf ignores them.
		/// </summary>
		public static bool IsSameOrBaseOf(this Type baseType, Type type)
		{
			return (type.IsSubclassOf(baseType) || type == baseType);
		}

		#endregion
	}
}
