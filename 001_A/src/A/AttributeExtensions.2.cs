using System;
using System.Linq;
using System.Security.Cryptography;
using System.Reflection;

namespace A
{
	internal static class AttributeExtensions
	{
		/// <summary>
		/// Same lookup with inherited attributes excluded.
		/// </summary>
		internal static TAttribute GetAttribute<TAttribute> ( this object target ) where TAttribute : System.Attribute
		{
			YWR.R ( VYQ.Q ( 123067 ), target );
			return AttributeExtensions.GetAttribute<TAttribute> ( target, false );
		}

		internal static TAttribute GetAttribute<TAttribute> ( this object target, bool inherit ) where TAttribute : System.Attribute
		{
			YWR.R ( VYQ.Q ( 123067 ), target );
			object attribute = null;
			System.Type type = target as System.Type;
			if ( type != null )
			{
				attribute = type.GetCustomAttributes ( typeof ( TAttribute ), inherit ).FirstOrDefault ( );
			}
			else
			{
				System.Reflection.PropertyInfo property = target as System.Reflection.PropertyInfo;
				if ( property != null )
				{
					attribute = property.GetCustomAttributes ( typeof ( TAttribute ), inherit ).FirstOrDefault ( );
				}
				else
				{
					System.Reflection.MethodInfo method = target as System.Reflection.MethodInfo;
					if ( method != null )
					{
						attribute = method.GetCustomAttributes ( typeof ( TAttribute ), inherit ).FirstOrDefault ( );
					}
					else
					{
						// Any other object is looked up through its runtime type, so attributes on
						// a field or parameter object itself are not read.
						attribute = target.GetType ( ).GetCustomAttributes ( typeof ( TAttribute ), inherit ).FirstOrDefault ( );
					}
				}
			}
			if ( attribute != null )
			{
				return ( TAttribute ) attribute;
			}
			// Returns null when no attribute of that kind is found.
			return default ( TAttribute );
		}

		/// <summary>
		/// Argument order is reversed from the name: the receiver is the base, so
		/// typeof(Base).IsSameOrSubclassOf(typeof(Derived)) is true. IsSubclassOf is false for
		/// equal types, hence the equality fallback.
		/// </summary>
		public static bool IsSameOrSubclassOf ( this System.Type baseType, System.Type type )
		{
			if ( type.IsSubclassOf ( baseType ) )
			{
				return true;
			}
			return type == baseType;
		}
	}
}
