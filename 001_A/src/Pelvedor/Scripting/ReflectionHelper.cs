using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// The names under which other versions of the scriptable classes ask ScriptReflection what a
	/// class shows to scripts: with a flag, the static getter or setter of a script property;
	/// with a name only, the C# property; with argument types, the script method.
	/// </summary>
	internal static class ReflectionHelper
	{
		internal static MethodInfo Q(Type type, string name, bool setter)
		{
			return type.FindScriptProp(name, setter);
		}

		internal static PropertyInfo Q(Type type, string name)
		{
			return type.FindScriptProperty(name);
		}

		internal static MethodInfo Q(Type type, string name, List<Type> types, bool exact)
		{
			return type.FindScriptMethod(name, types, exact);
		}

		internal static MethodInfo D(Type type, string name, bool setter)
		{
			return type.FindScriptProp(name, setter);
		}

		internal static PropertyInfo D(Type type, string name)
		{
			return type.FindScriptProperty(name);
		}

		internal static MethodInfo D(Type type, string name, List<Type> types, bool exact)
		{
			return type.FindScriptMethod(name, types, exact);
		}

		internal static MethodInfo U(Type type, string name, bool setter)
		{
			return type.FindScriptProp(name, setter);
		}

		internal static PropertyInfo U(Type type, string name)
		{
			return type.FindScriptProperty(name);
		}

		internal static MethodInfo U(Type type, string name, List<Type> types, bool exact)
		{
			return type.FindScriptMethod(name, types, exact);
		}
	}
}
