/*
 * Checks whether the argument type is the receiver type itself or a class derived from it.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Reflection;

namespace A
{
	internal static partial class AttributeExtensions
	{


		public static bool IsSameOrSubclassOf ( this System.Type baseType, System.Type type )
		{
			if ( type.IsSubclassOf ( baseType ) )
			{
				return true;
			}
			// IsSubclassOf returns false for identical types, so equality is checked separately.
			return type == baseType;
		}
	}
}
