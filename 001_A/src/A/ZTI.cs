using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The type cache of IMI (a copy of <see cref="DataManager"/>): a <see cref="TypeRepository"/> under the
	/// names that the copy gives its members. The indexers are the repository's own; R(id) lists the types
	/// registered under an id, R(type, flags) and R(type, flags, name) read properties, R&lt;T&gt;(type, inject)
	/// creates an instance.
	/// </summary>
	internal sealed class ZTI
	{
		readonly TypeRepository repository = new TypeRepository();

		internal Type this[Guid id]
		{
			get { return repository[id]; }
		}

		internal List<MethodInfo> this[Type type, BindingFlags flags]
		{
			get { return repository[type, flags]; }
		}

		internal MethodInfo this[Type type, string name, BindingFlags flags]
		{
			get { return repository[type, name, flags]; }
		}

		internal List<Type> R(Guid id)
		{
			return repository.TypeCollection(id);
		}

		internal ReadOnlyCollection<PropertyInfo> R(Type type, BindingFlags flags)
		{
			return repository.GetPropertiesForType(type, flags);
		}

		internal PropertyInfo R(Type type, BindingFlags flags, string name)
		{
			return repository.GetPropertyWithName(type, flags, name);
		}

		internal T R<T>(Type type, bool enableDependencyInjection)
		{
			return repository.CreateInstance<T>(type, enableDependencyInjection);
		}
	}
}
