using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// How scripts read, write and call the objects they reach, and how their operators work on
	/// values. Members are found ignoring case: first what an IScriptableProperties object gives,
	/// then what a class marks with ScriptProperty/ScriptMethod, then its public members (and, for
	/// a command library, the members its exposure level allows), then a string indexer.
	/// </summary>
	internal static class ScriptValues
	{
		const BindingFlags Instance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy;
		const BindingFlags PublicInstance = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

		#region Evaluation helpers

		/// <summary>
		/// Evaluates the expression and hands its value on once it has completed.
		/// </summary>
		internal static void Evaluate(Expression expression, Scope scope, Action<object> done)
		{
			EventHandler<ResultEventArgs> handler = null;
			handler = (sender, e) =>
			{
				expression.EvaluationCompleted -= handler;
				done(e.Result);
			};
			expression.EvaluationCompleted += handler;
			expression.Evaluate(scope);
		}

		/// <summary>
		/// Evaluates the expressions one after another, as each may complete later.
		/// </summary>
		internal static void EvaluateAll(IList<Expression> expressions, Scope scope, Action<List<object>> done)
		{
			var values = new List<object>();
			Action next = null;
			next = () =>
			{
				if (expressions == null || values.Count == expressions.Count)
				{
					done(values);
					return;
				}
				Evaluate(expressions[values.Count], scope, value =>
				{
					values.Add(value);
					next();
				});
			};
			next();
		}

		#endregion

		#region Members

		internal static object GetVariable(Scope scope, string name)
		{
			var symbol = scope != null ? scope.GetVariable(name) : null;
			if (symbol == null)
				throw new ScriptExecuteException(string.Format("Unknown variable '{0}'", name));
			return symbol.Value;
		}

		/// <summary>
		/// Follows the fields from the value: each field is a member of the value before it.
		/// </summary>
		internal static object GetPath(object value, IEnumerable<string> fields)
		{
			if (fields != null)
				foreach (var field in fields)
					value = GetMember(value, field);
			return value;
		}

		internal static object GetMember(object target, string name)
		{
			if (target == null)
				throw new ScriptExecuteException(string.Format("Cannot read '{0}' of nothing", name));

			var scriptable = target as IScriptableProperties;
			if (scriptable != null && scriptable.GetPropertyType(name) != null)
				return scriptable.GetProperty(name);

			var type = target.GetType();
			var getter = Usable(ScriptType(target).FindScriptProp(name, false), target) ?? Usable(type.FindScriptProp(name, false), target);
			if (getter != null)
				return getter.Invoke(getter.IsStatic ? null : target, getter.IsStatic ? new[] { target } : new object[0]);

			var property = type.FindScriptProperty(name) ?? PublicProperty(type, name);
			if (property != null && property.GetIndexParameters().Length == 0 && property.CanRead)
				return property.GetValue(target, null);

			var field = type.GetField(name, PublicInstance);
			if (field != null)
				return field.GetValue(target);

			var dictionary = target as IDictionary;
			if (dictionary != null)
				return dictionary.Contains(name) ? dictionary[name] : null;

			var indexer = StringIndexer(type);
			if (indexer != null)
				return indexer.GetValue(target, new object[] { name });

			throw new ScriptExecuteException(string.Format("'{0}' has no member '{1}'", type.Name, name));
		}

		internal static void SetMember(object target, string name, object value)
		{
			if (target == null)
				throw new ScriptExecuteException(string.Format("Cannot set '{0}' of nothing", name));

			var scriptable = target as IScriptableProperties;
			if (scriptable != null && scriptable.GetPropertyType(name) != null)
			{
				scriptable.SetProperty(name, value);
				return;
			}

			var type = target.GetType();
			var setter = Usable(ScriptType(target).FindScriptProp(name, true), target) ?? Usable(type.FindScriptProp(name, true), target);
			if (setter != null)
			{
				var parameters = setter.GetParameters();
				var valueType = parameters[parameters.Length - 1].ParameterType;
				setter.Invoke(setter.IsStatic ? null : target, setter.IsStatic ? new[] { target, ConvertTo(value, valueType) } : new[] { ConvertTo(value, valueType) });
				return;
			}

			var property = type.FindScriptProperty(name) ?? PublicProperty(type, name);
			if (property != null && property.GetIndexParameters().Length == 0 && property.CanWrite)
			{
				property.SetValue(target, ConvertTo(value, property.PropertyType), null);
				return;
			}

			var field = type.GetField(name, PublicInstance);
			if (field != null)
			{
				field.SetValue(target, ConvertTo(value, field.FieldType));
				return;
			}

			var dictionary = target as IDictionary;
			if (dictionary != null)
			{
				dictionary[name] = value;
				return;
			}

			var indexer = StringIndexer(type);
			if (indexer != null && indexer.CanWrite)
			{
				indexer.SetValue(target, ConvertTo(value, indexer.PropertyType), new object[] { name });
				return;
			}

			throw new ScriptExecuteException(string.Format("'{0}' has no member '{1}' to set", type.Name, name));
		}

		/// <summary>
		/// The class that gives an object's script members: for an application item the widget
		/// class that shows it (its static accessors take the item), else the object's own class.
		/// </summary>
		static Type ScriptType(object target)
		{
			var item = target as ApplicationItem;
			if (item != null && item.ControllerType != null)
				return item.ControllerType;
			return target.GetType();
		}

		/// <summary>
		/// The method when it can be called for the target: a static one, or one of the target's
		/// own class.
		/// </summary>
		static MethodInfo Usable(MethodInfo method, object target)
		{
			if (method == null)
				return null;
			if (method.IsStatic || method.DeclaringType.IsInstanceOfType(target))
				return method;
			return null;
		}

		/// <summary>
		/// The public property of that name; where a class hides an inherited one ("new"), the
		/// most derived.
		/// </summary>
		static PropertyInfo PublicProperty(Type type, string name)
		{
			for (var current = type; current != null; current = current.BaseType)
			{
				var property = current.GetProperty(name, PublicInstance | BindingFlags.DeclaredOnly);
				if (property != null)
					return property;
			}
			return null;
		}

		static PropertyInfo StringIndexer(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(p => p.GetIndexParameters().Length == 1 && p.GetIndexParameters()[0].ParameterType == typeof(string));
		}

		/// <summary>
		/// Calls the method of that name on the target with the arguments. done gets the result:
		/// at once, or for a method marked CompletedEvent when its library raises that event.
		/// </summary>
		internal static void Invoke(object target, string name, List<object> arguments, Action<object> done)
		{
			if (target == null)
				throw new ScriptExecuteException(string.Format("Cannot call '{0}' on nothing", name));

			var type = target.GetType();
			var types = arguments.Select(a => a != null ? a.GetType() : null).ToList();
			MethodInfo method = null;
			var scriptable = target as IScriptableProperties;
			if (scriptable != null)
				method = scriptable.GetMethod(name, types);
			var scriptType = ScriptType(target);
			method = method ?? Usable(scriptType.FindScriptMethod(name, types, true), target) ?? Usable(scriptType.FindScriptMethod(name, types, false), target)
				?? Usable(type.FindScriptMethod(name, types, true), target) ?? Usable(type.FindScriptMethod(name, types, false), target) ?? FindMethod(target, name, types);
			if (method == null)
				throw new ScriptExecuteException(string.Format("'{0}' has no method '{1}' taking {2} argument(s)", type.Name, name, arguments.Count));

			var parameters = method.GetParameters();
			var values = new List<object>();
			int offset = 0;
			if (method.IsStatic && parameters.Length == arguments.Count + 1)
			{
				values.Add(target);
				offset = 1;
			}
			for (int i = 0; i < arguments.Count; i++)
				values.Add(ConvertTo(arguments[i], parameters[i + offset].ParameterType));

			var completed = method.GetCustomAttributes(typeof(CompletedEventAttribute), true).Cast<CompletedEventAttribute>().FirstOrDefault();
			var completedEvent = completed != null ? type.GetEvent(completed.EventName, Instance) : null;
			if (completedEvent != null)
			{
				Delegate handler = null;
				Action<object> finish = result =>
				{
					completedEvent.GetRemoveMethod(true).Invoke(target, new object[] { handler });
					done(result);
				};
				handler = CompletionHandler(completedEvent.EventHandlerType, finish);
				completedEvent.GetAddMethod(true).Invoke(target, new object[] { handler });
				Call(method, target, values);
				return;
			}

			done(Call(method, target, values));
		}

		static object Call(MethodInfo method, object target, List<object> values)
		{
			try
			{
				return method.Invoke(method.IsStatic ? null : target, values.ToArray());
			}
			catch (TargetInvocationException ex)
			{
				throw new ScriptExecuteException(string.Format("'{0}' failed: {1}", method.Name, ex.InnerException != null ? ex.InnerException.Message : ex.Message), ex.InnerException ?? ex);
			}
		}

		/// <summary>
		/// A handler of the event's type that passes the event's result (if its arguments carry
		/// one) to finish.
		/// </summary>
		static Delegate CompletionHandler(Type handlerType, Action<object> finish)
		{
			if (handlerType == typeof(EventHandler<ResultEventArgs>))
				return new EventHandler<ResultEventArgs>((s, e) => finish(e != null ? e.Result : null));
			if (handlerType == typeof(EventHandler))
				return new EventHandler((s, e) => finish(null));
			EventHandler<EventArgs> plain = (s, e) => finish(e is ResultEventArgs ? ((ResultEventArgs)e).Result : null);
			return Delegate.CreateDelegate(handlerType, plain.Target, plain.Method);
		}

		/// <summary>
		/// A method of that name and arity that scripts may call: public ones, and for a command
		/// library also the non-public ones its exposure level allows; DWPublic and PelvedorMethod
		/// methods always.
		/// </summary>
		static MethodInfo FindMethod(object target, string name, List<Type> types)
		{
			var library = target as ICommandMethodLibrary;
			var level = library != null ? library.LevelOfExposure : ExposureLevel.Public;
			var candidates = target.GetType().GetMethods(Instance)
				.Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == types.Count && !m.IsSpecialName)
				.Where(m => m.IsDefined(typeof(DWPublicAttribute), true) || m.IsDefined(typeof(PelvedorMethodAttribute), true)
					|| (m.IsPublic && level != ExposureLevel.NonPublic) || (!m.IsPublic && level != ExposureLevel.Public))
				.ToList();
			return candidates.FirstOrDefault(m => Fits(m, types, true)) ?? candidates.FirstOrDefault(m => Fits(m, types, false));
		}

		static bool Fits(MethodInfo method, List<Type> types, bool exact)
		{
			var parameters = method.GetParameters();
			for (int i = 0; i < parameters.Length; i++)
			{
				var parameter = parameters[i].ParameterType;
				if (types[i] == null)
				{
					if (parameter.IsValueType && Nullable.GetUnderlyingType(parameter) == null)
						return false;
				}
				else if (exact ? !parameter.IsAssignableFrom(types[i]) : !CanConvert(types[i], parameter))
					return false;
			}
			return true;
		}

		static bool CanConvert(Type from, Type to)
		{
			if (to.IsAssignableFrom(from))
				return true;
			to = Nullable.GetUnderlyingType(to) ?? to;
			return to == typeof(string) || to.IsPrimitive || to == typeof(decimal) || to == typeof(DateTime) || to == typeof(Guid) || to.IsEnum;
		}

		#endregion

		#region Values

		/// <summary>
		/// The value as the given type: text and numbers convert both ways (invariant culture),
		/// text converts to a Guid, DateTime or enum.
		/// </summary>
		internal static object ConvertTo(object value, Type type)
		{
			if (type == null || type == typeof(object) || type.IsByRef)
				return value;
			if (value == null)
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			var target = Nullable.GetUnderlyingType(type) ?? type;
			try
			{
				if (target == typeof(string))
					return ControlProxy.ToText(value);
				if (target == typeof(bool))
					return IsTrue(value);
				if (target == typeof(Guid))
					return new Guid(value.ToString());
				if (target.IsEnum)
					return Enum.Parse(target, value.ToString(), true);
				if (target == typeof(DateTime) && value is string)
					return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
			{
				throw new ScriptExecuteException(string.Format("Cannot use '{0}' as {1}", value, target.Name), ex);
			}
		}

		/// <summary>
		/// true, a non-zero number, the text "true" or "1"; everything else is false.
		/// </summary>
		internal static bool IsTrue(object value)
		{
			if (value == null)
				return false;
			if (value is bool)
				return (bool)value;
			double number;
			if (TryNumber(value, out number))
				return number != 0;
			var text = value.ToString().Trim();
			return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
		}

		static bool TryNumber(object value, out double number)
		{
			number = 0;
			if (value == null || value is bool)
				return false;
			if (value is string)
				return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			if (value is IConvertible && (value.GetType().IsPrimitive || value is decimal))
			{
				number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			return false;
		}

		static object Number(double value)
		{
			if (value == Math.Floor(value) && Math.Abs(value) < int.MaxValue)
				return (int)value;
			return value;
		}

		/// <summary>
		/// Applies a binary operator. + adds numbers and joins anything else as text; == and !=
		/// compare numbers by value and other values by their text.
		/// </summary>
		internal static object Apply(ExpressionType type, object left, object right)
		{
			double a, b;
			bool numbers = TryNumber(left, out a) & TryNumber(right, out b);
			switch (type)
			{
				case ExpressionType.Add:
					if (numbers && !(left is string) && !(right is string))
						return Number(a + b);
					return ControlProxy.ToText(left) + ControlProxy.ToText(right);
				case ExpressionType.Subtract:
					return Number(NumberOf(left, a, numbers) - NumberOf(right, b, numbers));
				case ExpressionType.Multiply:
					return Number(NumberOf(left, a, numbers) * NumberOf(right, b, numbers));
				case ExpressionType.Divide:
					return NumberOf(left, a, numbers) / NumberOf(right, b, numbers);
				case ExpressionType.AndAlso:
					return IsTrue(left) && IsTrue(right);
				case ExpressionType.Equals:
					return AreEqual(left, right);
				case ExpressionType.NotEquals:
					return !AreEqual(left, right);
			}
			throw new ScriptExecuteException(string.Format("Unknown operator {0}", type));
		}

		static double NumberOf(object value, double number, bool numbers)
		{
			if (!numbers)
				throw new ScriptExecuteException(string.Format("'{0}' is not a number", value));
			return number;
		}

		internal static bool AreEqual(object left, object right)
		{
			if (left == null || right == null)
				return left == null && right == null || string.IsNullOrEmpty(ControlProxy.ToText(left ?? right));
			double a, b;
			if (TryNumber(left, out a) && TryNumber(right, out b))
				return a == b;
			if (left is bool || right is bool)
				return IsTrue(left) == IsTrue(right);
			return Equals(left, right) || string.Equals(ControlProxy.ToText(left), ControlProxy.ToText(right), StringComparison.Ordinal);
		}

		#endregion
	}
}
