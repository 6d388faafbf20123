using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Finds what a class shows to scripts: properties and accessor methods marked with
	/// ScriptProperty, and methods marked with ScriptMethod (under its name, else the method's own).
	/// Names are matched ignoring case. Widget accessors and methods are static and take the
	/// application item as their first argument, which is not one of the script's arguments.
	/// </summary>
	internal static class ScriptReflection
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

		static bool SameName(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The static getter (setter false) or setter (true) that a widget gives for the script
		/// property.
		/// </summary>
		internal static MethodInfo FindScriptProp(this Type type, string name, bool setter)
		{
			if (type == null || string.IsNullOrEmpty(name))
				return null;
			return type.GetMethods(All).FirstOrDefault(method =>
				method.GetCustomAttributes(typeof(ScriptPropertyAttribute), true)
					.Cast<ScriptPropertyAttribute>()
					.Any(attribute => attribute.Setter == setter && SameName(attribute.Name, name)));
		}

		/// <summary>
		/// The C# property that is the script property of that name.
		/// </summary>
		internal static PropertyInfo FindScriptProperty(this Type type, string name)
		{
			if (type == null || string.IsNullOrEmpty(name))
				return null;
			return type.GetProperties(All).FirstOrDefault(property =>
				property.GetCustomAttributes(typeof(ScriptPropertyAttribute), true)
					.Cast<ScriptPropertyAttribute>()
					.Any(attribute => SameName(attribute.Name, name)));
		}

		/// <summary>
		/// The script method of that name whose parameters take arguments of the types (null: an
		/// argument of unknown type). With exact every type must be the parameter's own type; without,
		/// an argument that the parameter can hold or that converts to it (numbers, text) will do.
		/// </summary>
		internal static MethodInfo FindScriptMethod(this Type type, string name, List<Type> types, bool exact)
		{
			if (type == null || string.IsNullOrEmpty(name))
				return null;
			var arguments = types ?? new List<Type>();
			foreach (var method in type.GetMethods(All))
			{
				var attribute = method.GetCustomAttributes(typeof(ScriptMethodAttribute), true).Cast<ScriptMethodAttribute>().FirstOrDefault();
				if (attribute == null || !SameName(attribute.Name ?? method.Name, name))
					continue;
				if (Matches(ScriptParameters(method), arguments, exact))
					return method;
			}
			return null;
		}

		static ParameterInfo[] ScriptParameters(MethodInfo method)
		{
			var parameters = method.GetParameters();
			if (method.IsStatic && parameters.Length > 0 && parameters[0].ParameterType.IsAssignableFrom(typeof(ApplicationItem)))
				return parameters.Skip(1).ToArray();
			return parameters;
		}

		static bool Matches(ParameterInfo[] parameters, List<Type> arguments, bool exact)
		{
			if (parameters.Length != arguments.Count)
				return false;
			for (int i = 0; i < parameters.Length; i++)
			{
				var parameter = parameters[i].ParameterType;
				var argument = arguments[i];
				if (exact)
				{
					if (argument != parameter)
						return false;
				}
				else if (argument == null)
				{
					if (parameter.IsValueType && Nullable.GetUnderlyingType(parameter) == null)
						return false;
				}
				else if (!parameter.IsAssignableFrom(argument) && !(Converts(argument) && Converts(parameter)))
					return false;
			}
			return true;
		}

		static bool Converts(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
		}
	}
}
