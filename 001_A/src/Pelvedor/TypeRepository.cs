/*
 * Maps GUIDs from ID attributes to types and caches reflection results (properties, fields,
 * methods and constructors) per type, binding flags and optional attribute or parameter filter.
 * The constructor reads the shared assembly type list and records one GUID entry per ID attribute
 * found. Each public Get* lookup builds a TypeSignature key and checks its dictionary; on a miss
 * the matching Register* method reflects over the type, filters the members, stores the result
 * under the same key and returns it. CreateInstance tries public constructors whose parameters the
 * service locator can resolve, largest first, then falls back to Activator. The static type list
 * is read at construction, so RegisterAssemblyTypes must run before a repository is created for
 * the added types to get GUID entries.
 */
namespace Pelvedor
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Reflection;

	sealed class TypeRepository
	{
		/// <summary>
		/// Returned when the key type is null, so callers can enumerate without a null check; the
		/// same list instance is handed to every such caller.
		/// </summary>
		static readonly List<System.Reflection.MethodInfo> emptyMethodList = new List<System.Reflection.MethodInfo>();
		static readonly List<System.Reflection.PropertyInfo> emptyPropertyList = new List<System.Reflection.PropertyInfo>();
		/// <summary>
		/// Null until AssemblyTypes is first read; RegisterAssemblyTypes replaces it with a widened
		/// list.
		/// </summary>
		static ReadOnlyCollection<System.Type> assemblyTypes;

		internal static ReadOnlyCollection<System.Type> AssemblyTypes
		{
			get
			{
				// The first read loads every type of the executing assembly.
				if (assemblyTypes == null)
				{
					assemblyTypes = new ReadOnlyCollection<System.Type>(Assembly.GetExecutingAssembly().GetTypes());
				}
				return assemblyTypes;
			}
		}

		/// <summary>
		/// Reads AssemblyTypes first so the executing assembly's types are loaded, then unions in
		/// the given assembly's types; Union drops types already present. Repositories already
		/// constructed keep their GUID entries, because RegisterTypes only runs in the constructor.
		/// </summary>
		internal static void RegisterAssemblyTypes(Assembly assembly)
		{
			var types = AssemblyTypes;
			// This local shadows the static field, which is why the assignment below names the
			// field through the class.
			var assemblyTypes = assembly.GetTypes();
			if (assemblyTypes is not null)
			{
				TypeRepository.assemblyTypes = new ReadOnlyCollection<System.Type>(types.Union(assemblyTypes).ToList());
			}
		}

		/// <summary>
		/// A list rather than a dictionary, so one GUID may map to several types; the GUID indexer
		/// returns the first match and TypeCollection returns all of them.
		/// </summary>
		List<KeyValuePair<System.Guid, System.Type>> repository;
		/// <summary>
		/// Per-GUID property lists filled lazily by the GUID and name indexer; the lookup is a
		/// linear scan.
		/// </summary>
		List<KeyValuePair<System.Guid, List<System.Reflection.PropertyInfo>>> appmachinePropertyMapping;
		/// <summary>
		/// Method lists keyed by type and binding flags together; the same type with other flags
		/// gets a separate entry.
		/// </summary>
		Dictionary<KeyValuePair<System.Type, System.Reflection.BindingFlags>, List<MethodInfo>> appmachineMethodMapping;
		/// <summary>
		/// The TypeSignature keys in this and the next three caches combine type, member kind and
		/// flags, plus attribute or parameter types when a filter applies.
		/// </summary>
		Dictionary<TypeSignature, ReadOnlyCollection<PropertyInfo>> propertyMapping;
		Dictionary<TypeSignature, ReadOnlyCollection<FieldInfo>> fieldMapping;
		Dictionary<TypeSignature, ReadOnlyCollection<ConstructorInfo>> constructorMapping;
		Dictionary<TypeSignature, ReadOnlyCollection<MethodInfo>> methodMapping;

		internal System.Type this[System.Guid id]
		{
			get
			{
				// When no entry matches, FirstOrDefault yields the default pair, and the Equals
				// check below turns that into a null result.
				var kvp = repository.FirstOrDefault(t => t.Key == id);
				return kvp.Equals(default(KeyValuePair<System.Guid, System.Type>)) ? null : kvp.Value;
			}
		}

		/// <summary>
		/// Looks up properties by GUID and case-insensitive name using the current culture. Once a
		/// list is cached for the id, a missing name returns null without reflecting again. An
		/// unknown id returns null and caches nothing.
		/// </summary>
		internal PropertyInfo this[System.Guid id, string propertyName]
		{
			get
			{
				var appmachineProperty = (PropertyInfo)null;
				var properties = (List<PropertyInfo>)null;
				// Per-id property cache; a cached list that lacks the requested name gives null.
				var kvppair = appmachinePropertyMapping.FirstOrDefault(t => t.Key == id);
				if (!kvppair.Equals(default(KeyValuePair<System.Guid, List<PropertyInfo>>)))
				{
					properties = kvppair.Value;
					if (properties is not null)
						appmachineProperty = properties.FirstOrDefault(prop => prop.Name.Equals(propertyName, System.StringComparison.CurrentCultureIgnoreCase));
					if (properties is not null)
						return appmachineProperty;
				}
				var type = this[id];
				if (type == default(System.Type))
					return null;
				// Reflects with DataManager.AllFields and caches the full list, so later names for
				// the same id are served from the cache.
				properties = type.GetProperties(DataManager.AllFields).ToList();
				appmachinePropertyMapping.Add(new KeyValuePair<System.Guid, List<PropertyInfo>>(id, properties));
				return properties.FirstOrDefault(prop => prop.Name.Equals(propertyName, System.StringComparison.CurrentCultureIgnoreCase));
			}
		}

		internal TypeRepository()
		{
			repository = new List<KeyValuePair<System.Guid, System.Type>>();
			appmachinePropertyMapping = new List<KeyValuePair<System.Guid, List<PropertyInfo>>>();
			propertyMapping = new Dictionary<TypeSignature, ReadOnlyCollection<PropertyInfo>>();
			fieldMapping = new Dictionary<TypeSignature, ReadOnlyCollection<FieldInfo>>();
			constructorMapping = new Dictionary<TypeSignature, ReadOnlyCollection<ConstructorInfo>>();
			methodMapping = new Dictionary<TypeSignature, ReadOnlyCollection<MethodInfo>>();
			appmachineMethodMapping = new Dictionary<KeyValuePair<System.Type, BindingFlags>, List<MethodInfo>>();
			// Runs after every cache exists, so GUID lookups work as soon as construction
			// finishes.
			RegisterTypes();
		}


		/// <summary>
		/// Generic wrappers over the non-generic CreateInstance; they only cast its result.
		/// </summary>
		internal TInstanceType CreateInstance<TInstanceType>(bool enableDependencyInjection)
		{
			return (TInstanceType)CreateInstance(typeof(TInstanceType), enableDependencyInjection);
		}

		internal TInstanceType CreateInstance<TInstanceType>(System.Type type, bool enableDependencyInjection)
		{
			return (TInstanceType)CreateInstance(type, enableDependencyInjection);
		}

		internal object CreateInstance(System.Type type, bool enableDependencyInjection)
		{
			Arg.NotNull(nameof(type), type);

			if (enableDependencyInjection)
			{
				// Public instance constructors with at least one parameter, most parameters first;
				// parameterless ones are left to the Activator fallback. Example: constructors (A,
				// B), (A) and () give candidates (A, B) then (A).
				var constructors = GetConstructors(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
					.Select(constructor => new { constructor, parameters = constructor.GetParameters() })
					.Where(a => a.parameters is not null && a.parameters.Count() > 0)
					.OrderByDescending(a => a.parameters.Count())
					.Select(a => new { a.constructor, parameterTypes = a.parameters.Select(parameter => parameter.ParameterType).ToArray() })
					.ToList();

				if (constructors.Count > 0)
				{
					foreach (var ctor in constructors)
					{
						// A constructor is skipped unless every one of its parameter types is
						// registered with the default service locator.
						if (Pelvedor.IoC.ServiceLocator.Default.AreAllTypesRegistered(ctor.parameterTypes))
						{
							try
							{
								var parameters = Pelvedor.IoC.ServiceLocator.Default.ResolveAll(ctor.parameterTypes).ToArray();
								// Invokes only when one value came back per parameter type;
								// otherwise the loop moves on to the next, smaller constructor.
								if (parameters.Length == ctor.parameterTypes.Length)
								{
									return ctor.constructor.Invoke(parameters);
								}
							}
							catch
							{
								//Fall back to parameterless ctor
							}
						}
					}
				}
			}
			try
			{
				// Needs a parameterless constructor; on failure the error is logged and null
				// returned, so callers must handle a null instance.
				return System.Activator.CreateInstance(type);
			}
			catch (System.Exception ex)
			{
				System.Log.Error("Failed to create instance for type: '{0}', reason: '{1}'", type.FullName, ex);
				return null;
			}
		}

		void RegisterTypes()
		{
			var sollevanTypeAttribute = typeof(System.AppmachineIDAttribute);
			var typesThatCanRegistered = from sollevanType in AssemblyTypes
										 where sollevanType.GetCustomAttributes(sollevanTypeAttribute, false).Count() > 0
										 select sollevanType;

			// Each ID attribute on a type adds its own entry, so a type carrying two ID attributes
			// is reachable under both GUIDs.
			foreach (var sollevanType in typesThatCanRegistered)
			{
				repository.AddRange(sollevanType.GetCustomAttributes(sollevanTypeAttribute, false).Select(attr => new KeyValuePair<System.Guid, System.Type>((attr as System.AppmachineIDAttribute).ID, sollevanType)));
			}
		}

		/// <summary>
		/// Reflects once per type and flags pair and returns the cached list itself, leaving out
		/// methods whose names start with "&lt;". A null key returns the shared empty list. This
		/// cache is read and filled under a lock on the dictionary.
		/// </summary>
		internal List<MethodInfo> this[System.Type key, BindingFlags flags]
		{
			get
			{
				if (key == null)
					return emptyMethodList;

				lock (appmachineMethodMapping)
				{
					var lookup = new KeyValuePair<System.Type, BindingFlags>(key, flags);

					if (appmachineMethodMapping.ContainsKey(lookup))
						return appmachineMethodMapping[lookup];

					var methods = key.GetMethods(flags).Where(method => !method.Name.StartsWith("<")).ToList();
					appmachineMethodMapping.Add(lookup, methods);

					return methods;
				}
			}
		}

		internal MethodInfo this[System.Type key, string name, BindingFlags flags]
		{
			get
			{
				// Case-insensitive, current-culture match; gives the first method with that name,
				// or null when none matches.
				return (from method in this[key, flags] where method.Name.Equals(name, System.StringComparison.CurrentCultureIgnoreCase) select method).FirstOrDefault();
			}
		}

		[System.Obsolete("Please use the GetPropertiesForType instead.")]
		internal List<PropertyInfo> this[System.Type key]
		{
			get
			{
				if (null == key)
					return emptyPropertyList;

				// Copies the cached read-only collection into a new list on each call.
				var lookup = GetPropertiesForType(key, DataManager.AllFields);
				if (lookup is not null)
				{
					return lookup.ToList();
				}

				return emptyPropertyList;
			}
		}

		[System.Obsolete("Please use GetPropertyWithName instead")]
		internal PropertyInfo this[System.Type key, string name]
		{
			get
			{
				return GetPropertyWithName(key, DataManager.AllFields, name);
			}
		}

		/// <summary>
		/// Returns every type registered under the GUID, or an empty list when none is.
		/// </summary>
		internal List<System.Type> TypeCollection(System.Guid id)
		{
			return (from kvp in repository where kvp.Key == id select kvp.Value).ToList();
		}

		internal PropertyInfo GetPropertyWithName(System.Type type, BindingFlags bindingFlags, string propertyName)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNullOrWhiteSpace(nameof(propertyName), propertyName);

			var properties = GetPropertiesForType(type, bindingFlags);

			if (properties is not null)
			{
				// Matches ordinally, ignoring case, unlike the current-culture comparison used by
				// the indexers.
				return properties.FirstOrDefault(property => (property.Name.Equals(propertyName, System.StringComparison.OrdinalIgnoreCase)));
			}

			return null;
		}

		internal ReadOnlyCollection<PropertyInfo> GetPropertiesForType(System.Type type, BindingFlags bindingFlags)
		{
			Arg.NotNull(nameof(type), type);

			var key = new TypeSignature(type, SignatureType.Properties, bindingFlags);
			if (propertyMapping.ContainsKey(key))
			{
				return propertyMapping[key];
			}

			// On a miss the register step reflects, stores and returns the collection.
			return RegisterPropertiesForType(type, bindingFlags);
		}

		ReadOnlyCollection<PropertyInfo> RegisterPropertiesForType(System.Type type, BindingFlags bindingFlags)
		{
			Arg.NotNull(nameof(type), type);

			var key = new TypeSignature(type, SignatureType.Properties, bindingFlags);

			var output = new ReadOnlyCollection<PropertyInfo>(type.GetProperties(bindingFlags).ToList());
			// Assigning through the indexer means a repeated registration replaces the entry
			// instead of throwing as Add would.
			propertyMapping[key] = output;
			return output;
		}

		internal ReadOnlyCollection<PropertyInfo> GetPropertiesDefiningAttribute(System.Type type, BindingFlags bindingFlags, System.Type attributeType)
		{
			return GetPropertiesDefiningAttributes(type, bindingFlags, attributeType);
		}

		internal ReadOnlyCollection<PropertyInfo> GetPropertiesDefiningAttributes(System.Type type, BindingFlags bindingFlags, params System.Type[] attributeTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(attributeTypes);

			// Adding the attribute types to the key keeps filtered lists apart from the unfiltered
			// list for the same type and flags.
			var key = new TypeSignature(type, SignatureType.Properties, bindingFlags).AddAttributes(attributeTypes);
			if (propertyMapping.ContainsKey(key))
			{
				return propertyMapping[key];
			}

			return RegisterPropertiesDefiningAttributes(type, bindingFlags, attributeTypes);
		}

		ReadOnlyCollection<PropertyInfo> RegisterPropertiesDefiningAttribute(System.Type type, BindingFlags bindingFlags, System.Type attributeType)
		{
			return RegisterPropertiesDefiningAttributes(type, bindingFlags, attributeType);
		}

		ReadOnlyCollection<PropertyInfo> RegisterPropertiesDefiningAttributes(System.Type type, BindingFlags bindingFlags, params System.Type[] attributeTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(attributeTypes);



			// The cache is checked again here as well, so calling the register step directly still
			// reuses an existing entry.
			var key = new TypeSignature(type, SignatureType.Properties, bindingFlags).AddAttributes(attributeTypes);
			if (propertyMapping.ContainsKey(key))
			{
				return propertyMapping[key];
			}


			var properties = type.GetProperties(bindingFlags).ToList();

			// Filters are applied one after another, so a property must carry every listed
			// attribute: with [A, B], a property marked only with A is dropped. An empty array
			// leaves all properties.
			foreach (var attributeType in attributeTypes)
			{
				properties = properties.Where(property => property.GetCustomAttributes(attributeType, false).Count() > 0).ToList();
			}

			var output = new ReadOnlyCollection<PropertyInfo>(properties);
			propertyMapping[key] = output;
			return output;
		}

		internal ReadOnlyCollection<FieldInfo> GetFieldsDefiningAttribute(System.Type type, BindingFlags bindingFlags, System.Type attributeType)
		{
			return GetFieldsDefiningAttributes(type, bindingFlags, attributeType);
		}

		internal ReadOnlyCollection<FieldInfo> GetFieldsDefiningAttributes(System.Type type, BindingFlags bindingFlags, params System.Type[] attributeTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(attributeTypes);

			var key = new TypeSignature(type, SignatureType.Fields, bindingFlags).AddAttributes(attributeTypes);
			if (fieldMapping.ContainsKey(key))
			{
				return fieldMapping[key];
			}

			return RegisterFieldsDefiningAttributes(type, bindingFlags, attributeTypes);
		}

		ReadOnlyCollection<FieldInfo> RegisterFieldsDefiningAttribute(System.Type type, BindingFlags bindingFlags, System.Type attributeType)
		{
			return RegisterFieldsDefiningAttributes(type, bindingFlags, attributeType);
		}

		/// <summary>
		/// Same cache-then-filter steps as for properties, with fields kept in their own cache.
		/// </summary>
		ReadOnlyCollection<FieldInfo> RegisterFieldsDefiningAttributes(System.Type type, BindingFlags bindingFlags, params System.Type[] attributeTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(attributeTypes);

			var key = new TypeSignature(type, SignatureType.Fields, bindingFlags).AddAttributes(attributeTypes);
			if (fieldMapping.ContainsKey(key))
			{
				return fieldMapping[key];
			}

			var fields = type.GetFields(bindingFlags).ToList();

			foreach (var attributeType in attributeTypes)
			{
				fields = fields.Where(field => field.GetCustomAttributes(attributeType, false).Count() > 0).ToList();
			}

			var output = new ReadOnlyCollection<FieldInfo>(fields);
			fieldMapping[key] = output;
			return output;
		}

		internal ReadOnlyCollection<MethodInfo> GetMethodsDefiningAttribute(System.Type type, BindingFlags bindingFlags, System.Type attributeType)
		{
			return GetMethodsDefiningAttributes(type, bindingFlags, attributeType);
		}

		/// <summary>
		/// Reuses the cached attribute filter, then keeps methods whose first TAttribute instance
		/// passes the constraint. The filtered result is not cached and is rebuilt on every call;
		/// an empty match returns the cached collection itself.
		/// </summary>
		internal ReadOnlyCollection<MethodInfo> GetMethodsDefiningAttributeWithConstraint<TAttribute>(System.Type type, BindingFlags bindingFlags, System.Func<TAttribute, bool> constraint)
			where TAttribute : System.Attribute
		{
			Arg.NotNull(nameof(constraint), constraint);
			var methods = GetMethodsDefiningAttribute(type, bindingFlags, typeof(TAttribute));

			if (methods.Count == 0)
			{
				return methods;
			}
			return new ReadOnlyCollection<MethodInfo>(methods.Where(method =>
			{
				var attr = method.FirstOrDefaultAttribute<TAttribute>();
				return attr is not null && constraint(attr);
			}).ToList());
		}

		internal ReadOnlyCollection<MethodInfo> GetMethodsDefiningAttributes(System.Type type, BindingFlags bindingFlags, params System.Type[] attributeTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(attributeTypes);

			var key = new TypeSignature(type, SignatureType.Methods, bindingFlags).AddAttributes(attributeTypes);
			if (methodMapping.ContainsKey(key))
			{
				return methodMapping[key];
			}

			return RegisterMethodsDefiningAttributes(type, bindingFlags, attributeTypes);
		}


		/// <summary>
		/// Same cache-then-filter steps as for properties; every attribute type must be present on
		/// a method for it to stay.
		/// </summary>
		ReadOnlyCollection<MethodInfo> RegisterMethodsDefiningAttributes(System.Type type, BindingFlags bindingFlags, System.Type[] attributeTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(attributeTypes);

			var key = new TypeSignature(type, SignatureType.Methods, bindingFlags).AddAttributes(attributeTypes);
			if (methodMapping.ContainsKey(key))
			{
				return methodMapping[key];
			}

			var methods = type.GetMethods(bindingFlags).ToList();

			foreach (var attributeType in attributeTypes)
			{
				methods = methods.Where(method => method.GetCustomAttributes(attributeType, false).Count() > 0).ToList();
			}

			var output = new ReadOnlyCollection<MethodInfo>(methods);
			methodMapping[key] = output;
			return output;
		}

		/// <summary>
		/// Returns all constructors for the flags and caches them under a key without parameter
		/// types.
		/// </summary>
		internal ReadOnlyCollection<ConstructorInfo> GetConstructors(System.Type type, BindingFlags bindingFlags)
		{
			Arg.NotNull(nameof(type), type);

			var key = new TypeSignature(type, SignatureType.Constructors, bindingFlags);

			if (constructorMapping.ContainsKey(key))
			{
				return constructorMapping[key];
			}

			return RegisterConstructors(type, bindingFlags);
		}

		internal ConstructorInfo GetConstructorWithParameters(System.Type type, BindingFlags bindingFlags, params System.Type[] parameterTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(parameterTypes);

			var key = new TypeSignature(type, SignatureType.Constructors, bindingFlags).AddParameters(parameterTypes);

			if (constructorMapping.ContainsKey(key))
			{
				var constructors = constructorMapping[key];
				// A parameter-keyed entry only ever holds the single matched constructor, so its
				// first element is the answer.
				return constructors is not null ? constructors.FirstOrDefault() : null;
			}
			return RegisterConstructorWithParameters(type, bindingFlags, parameterTypes);
		}

		/// <summary>
		/// Finds a constructor whose parameter types equal the requested ones exactly and in order;
		/// there is no assignability, so a requested (string) does not match a constructor taking
		/// (object). Only a hit is cached; a miss returns null and repeats the scan on the next
		/// call.
		/// </summary>
		ConstructorInfo RegisterConstructorWithParameters(System.Type type, BindingFlags bindingFlags, params System.Type[] parameterTypes)
		{
			Arg.NotNull(nameof(type), type);
			Arg.NotNull(parameterTypes);

			var key = new TypeSignature(type, SignatureType.Constructors, bindingFlags).AddParameters(parameterTypes);
			if (constructorMapping.ContainsKey(key))
			{
				return constructorMapping[key].FirstOrDefault();
			}

			// Only constructors with the same parameter count stay candidates, so the
			// position-by-position loop below compares complete lists.
			var matchingConstructors = GetConstructors(type, bindingFlags)
				.Select(constructor => new { constructor, parameters = constructor.GetParameters() })
				.Where(a => a.parameters.Count() == parameterTypes.Count())
				.Select(a => new { a.constructor, a.parameters });

			// we've got a list of candidate constructors, go through each one and
			// see if the params match.

			foreach (var match in matchingConstructors)
			{
				var allMatch = true;
				for (var i = 0; i < parameterTypes.Count() && i < match.parameters.Count(); i++)
				{
					if (!match.parameters[i].ParameterType.Equals(parameterTypes[i]))
					{
						allMatch = false;
						break;
					}
				}

				// bingo
				if (allMatch)
				{
					// Stores the match as a one-element collection under the parameter-aware key,
					// apart from the full constructor list.
					constructorMapping[key] = new ReadOnlyCollection<ConstructorInfo>(new List<ConstructorInfo>() { match.constructor });
					return match.constructor;
				}
			}

			return null;
		}

		ReadOnlyCollection<ConstructorInfo> RegisterConstructors(System.Type type, BindingFlags bindingFlags)
		{
			Arg.NotNull(nameof(type), type);

			var key = new TypeSignature(type, SignatureType.Constructors, bindingFlags);
			if (constructorMapping.ContainsKey(key))
			{
				return constructorMapping[key];
			}

			// Stored under the key without parameter types, shared by GetConstructors and the
			// dependency-injection search in CreateInstance.
			var output = new ReadOnlyCollection<ConstructorInfo>(type.GetConstructors(bindingFlags).ToList());
			constructorMapping[key] = output;
			return output;
		}
	}
}
