/*
 * Looks up custom attributes through reflection on types, properties, methods or any other object,
 * and tests class inheritance between two types. Both GetAttribute overloads check the element for
 * null first. The one-argument overload delegates with inherit set to false. The two-argument
 * overload picks what to reflect on from the element's runtime kind.
 */
using System;
using System.Linq;
using System.Reflection;

namespace A
{
    internal static partial class AttributeExtensions
    {
        internal static TAttribute GetAttribute<TAttribute>(this object element) where TAttribute : Attribute
        {
            Pelvedor.Guard.NotNull("element not null", element);

            return GetAttribute<TAttribute>(element, false);
        }

        internal static TAttribute GetAttribute<TAttribute>(this object element, bool inherit) where TAttribute : Attribute
        {
            Pelvedor.Guard.NotNull("element not null", element);
            object attr = null;

            // The element is tested as a Type, then a PropertyInfo, then a MethodInfo, and
            // anything else falls back to its runtime type. So passing a PropertyInfo reads that
            // property's attributes, not those on the PropertyInfo class itself.
            var type = element as Type;

            if (type != null)
            {
                attr = type.GetCustomAttributes(typeof(TAttribute), inherit).FirstOrDefault();
            }
            else
            {
                var prop = element as PropertyInfo;

                if (prop != null)
                {
                    attr = prop.GetCustomAttributes(typeof(TAttribute), inherit).FirstOrDefault();
                }
                else
                {
                    var methd = element as MethodInfo;

                    if (methd != null)
                    {
                        attr = methd.GetCustomAttributes(typeof(TAttribute), inherit).FirstOrDefault();
                    }
                    else
                    {
                        attr = element.GetType().GetCustomAttributes(typeof(TAttribute), inherit).FirstOrDefault();
                    }
                }
            }

            // Only the first matching attribute is returned even when several are applied, and
            // when none is found the result is null.
            if (attr != null)
            {
                return (TAttribute)attr;
            }
         
            return default(TAttribute);
        }
        /// <summary>
        /// Query the type to see if the candidate type is the same type or inherits from it
        /// </summary>
        /// <param name="baseType">The type being queried, i.e. Car</param>
        /// <param name="candidateType">The candidate type, i.e. BMW</param>
        /// <returns>True if candidateType is baseType or inherits baseType</returns>
        public static bool IsSameOrBaseTypeOf(this Type baseType, Type candidateType)
        {
            // IsSubclassOf covers class inheritance only, so an implemented interface gives false.
            // For example, typeof(object) tested against typeof(string) gives true.
            return candidateType.IsSubclassOf(baseType) || candidateType == baseType;
        }
    }
}
