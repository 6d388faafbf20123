/*
 * Keeps registrations of services in two maps keyed by service type and tag: objects that have
 * already been built, and the type to build. RegisterInstance fills both maps as a singleton.
 * RegisterType fills only the type map and drops any cached object when it replaces a
 * registration. Resolve returns a cached object if there is one; otherwise it builds one from the
 * type registration and caches it when the registration is a singleton. One lock per locator
 * guards both maps, and Default is a shared locator created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.IoC
{
	internal partial class ServiceLocator : IServiceLocator
	{
		/// <summary>
		/// Built objects. RegisterInstance fills this map, and so does Resolve for singletons.
		/// </summary>
		private readonly Dictionary<ServiceInfo, RegisteredServiceInstanceInfo> registeredInstances = new Dictionary<ServiceInfo, RegisteredServiceInstanceInfo>();
		/// <summary>
		/// Every registration, including instance ones. Each key in registeredInstances is also in
		/// this map, so Resolve can index it directly once IsTypeRegistered has passed.
		/// </summary>
		private readonly Dictionary<ServiceInfo, RegisteredServiceTypeInfo> registeredTypes = new Dictionary<ServiceInfo, RegisteredServiceTypeInfo>();

		static readonly object synchronizedSingleton = new Object();

		static ServiceLocator defaultInstance;
		/// <summary>
		/// Created on first access under the static lock; every later access returns that same
		/// locator.
		/// </summary>
		internal static ServiceLocator Default
		{
			get
			{
				lock (ServiceLocator.synchronizedSingleton)
				{
					if (defaultInstance == null)
						defaultInstance = new ServiceLocator();
					return defaultInstance;
				}
			}
		}

		/// <summary>The one locator, under the name that some callers use (Default).</summary>
		internal static ServiceLocator Current
		{
			get { return Default; }
		}

		/// <summary>
		/// When true, objects are built by DataManager.TypeFactory.CreateInstance; when false, by
		/// Activator.CreateInstance, which needs a public parameterless constructor.
		/// </summary>
		public bool EnableDependencyInjection { get; set; }

		/// <summary>
		/// A C# lock can be re-entered by the thread that holds it, so methods that call
		/// IsTypeRegistered or Resolve while holding this lock do not deadlock.
		/// </summary>
		private readonly object synchronizationToken;

		public ServiceLocator()
		{
			synchronizationToken = new object();
			EnableDependencyInjection = true;
		}

		/// <summary>
		/// Checks only untagged registrations and stops at the first missing type; an empty array
		/// gives true.
		/// </summary>
		public bool AreAllTypesRegistered(params Type[] types)
		{
			Arg.NotNull(types);

			lock (synchronizationToken)
			{
				foreach (var type in types)
				{
					if (!IsTypeRegistered(type))
					{
						return false;
					}
				}

				return true;
			}
		}

		/// <summary>IsTypeRegistered under the name that some callers use.</summary>
		public bool IsRegistered(Type serviceType)
		{
			return IsTypeRegistered(serviceType);
		}

		public bool IsTypeRegistered(Type serviceType)
		{
			return IsTypeRegistered(serviceType, null);
		}

		public bool IsTypeRegistered(Type serviceType, object tag)
		{
			Arg.NotNull("serviceType", serviceType);

			var serviceInfo = new ServiceInfo(serviceType, tag);

			lock (synchronizationToken)
			{
				if (registeredInstances.ContainsKey(serviceInfo))
				{
					return true;
				}

				if (registeredTypes.ContainsKey(serviceInfo))
				{
					return true;
				}
			}

			return false;
		}

		public bool IsTypeRegisteredAsSingleton(Type serviceType)
		{
			return IsTypeRegisteredAsSingleton(serviceType, null);
		}

		/// <summary>
		/// The instance map is checked first. Its entries always come from RegisterInstance, so a
		/// hit there reports Singleton.
		/// </summary>
		public bool IsTypeRegisteredAsSingleton(Type serviceType, object tag)
		{
			var serviceInfo = new ServiceInfo(serviceType, tag);

			lock (synchronizationToken)
			{
				if (registeredInstances.ContainsKey(serviceInfo))
				{
					var registeredServiceInstanceInfo = registeredInstances[serviceInfo];
					if (registeredServiceInstanceInfo != null)
					{
						return registeredServiceInstanceInfo.RegistrationType == RegistrationType.Singleton;
					}
				}

				if (registeredTypes.ContainsKey(serviceInfo))
				{
					var registeredServiceTypeInfo = registeredTypes[serviceInfo];
					if (registeredServiceTypeInfo != null)
					{
						return registeredServiceTypeInfo.RegistrationType == RegistrationType.Singleton;
					}
				}
			}

			return false;
		}

		public void RegisterInstance<TService>(TService instance, object tag)
		{
			Arg.NotNull("instance", instance);

			RegisterInstance(typeof(TService), instance, tag);
		}

		public void RegisterInstance(Type serviceType, object instance, object tag)
		{
			RegisterInstance(serviceType, instance, tag, this);
		}

		/// <summary>
		/// Replaces any earlier registration with the same type and tag in both maps, whatever
		/// registerIfAlreadyRegistered would say for RegisterType. The type record uses the
		/// instance's runtime type rather than serviceType.
		/// </summary>
		public void RegisterInstance(Type serviceType, object instance, object tag, object originalContainer)
		{
			Arg.NotNull("serviceType", serviceType);
			Arg.NotNull("instance", instance);
			Arg.NotNull("originalContainer", originalContainer);

			var instanceType = instance.GetType();
			var registeredServiceTypeInfo = new RegisteredServiceTypeInfo(serviceType, instanceType, tag, RegistrationType.Singleton, originalContainer);

			lock (synchronizationToken)
			{
				var serviceInfo = new ServiceInfo(serviceType, tag);
				registeredInstances[serviceInfo] = new RegisteredServiceInstanceInfo(serviceType, instance, RegistrationType.Singleton, tag, originalContainer);

				registeredTypes[serviceInfo] = registeredServiceTypeInfo;
			}
		}

		public void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType)
			where TServiceImplementationType : TServiceType
		{
			RegisterType<TServiceType, TServiceImplementationType>(tag, registrationType, false);
		}

		public void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType, bool registerIfAlreadyRegistered)
			where TServiceImplementationType : TServiceType
		{
			RegisterType(typeof(TServiceType), typeof(TServiceImplementationType), tag, registrationType, registerIfAlreadyRegistered, this);
		}

		public void RegisterType(Type serviceType, Type serviceImplementationType, object tag, RegistrationType registrationType)
		{
			RegisterType(serviceType, serviceImplementationType, tag, registrationType, false, this);
		}

		public void RegisterType(Type serviceType, Type serviceImplementationType, object tag, RegistrationType registrationType, bool registerIfAlreadyRegistered, object originalContainer)
		{
			Arg.NotNull("serviceType", serviceType);
			Arg.NotNull("serviceImplementationType", serviceImplementationType);

			var serviceInfo = new ServiceInfo(serviceType, tag);

			lock (synchronizationToken)
			{
				// An existing registration is kept unchanged unless replacing is asked for. On
				// replace, the cached object is dropped, so the next Resolve builds the new type.
				// Example: a singleton of A is cached, then a replace with B removes A, and the
				// next Resolve creates a B.
				if (IsTypeRegistered(serviceType, tag))
				{
					if (!registerIfAlreadyRegistered)
					{
						return;
					}

					if (registeredInstances.ContainsKey(serviceInfo))
					{
						registeredInstances.Remove(serviceInfo);
					}
				}

				registeredTypes[serviceInfo] = new RegisteredServiceTypeInfo(serviceType, serviceImplementationType, tag, registrationType, originalContainer);
			}
		}

		public void RegisterByServiceRegistrationAttribute()
		{
			RegisterByServiceRegistrationAttribute(TypeRepository.AssemblyTypes);
		}

		public void RegisterByServiceRegistrationAttribute(IEnumerable<Type> types)
		{
			lock (synchronizationToken)
			{
				// Only types with a ServiceRegistrationAttribute are registered, each with replace
				// set to true, so for the same service type and tag the last type in the list
				// wins.
				var list = types.Select(type => new {type, attr = type.FirstOrDefaultAttribute<ServiceRegistrationAttribute>() })
					.Where(a => a.attr != null)
					.Select(a => new {a.type, AttributeInstance = a.attr})
					.ToList();

				foreach (var item in list)
				{
					RegisterType(item.AttributeInstance.ServiceType, item.type, item.AttributeInstance.Tag, item.AttributeInstance.RegistrationType, true, this);
				}
			}
		}

		public void RemoveInstance(Type serviceType)
		{
			RemoveInstance(serviceType, null);
		}

		/// <summary>
		/// Only the cached object is removed and the type registration stays, so the next Resolve
		/// builds a new object of the registered implementing type.
		/// </summary>
		public void RemoveInstance(Type serviceType, object tag)
		{
			Arg.NotNull("serviceType", serviceType);

			lock (synchronizationToken)
			{
				var serviceInfo = new ServiceInfo(serviceType, tag);
				if (registeredInstances.ContainsKey(serviceInfo))
				{
					registeredInstances.Remove(serviceInfo);
				}
			}
		}

		public TService Resolve<TService>()
		{
			return (TService)Resolve(typeof(TService));
		}

		public TService Resolve<TService>(object tag)
		{
			return (TService)Resolve(typeof(TService), tag);
		}

		public object Resolve(Type serviceType)
		{
			return Resolve(serviceType, null);
		}

		/// <summary>
		/// An unregistered type gives null after a trace message, not an exception. The type record
		/// is copied out under the lock so that the object can be built after the lock is released.
		/// </summary>
		public object Resolve(Type serviceType, object tag)
		{
			Arg.NotNull("serviceType", serviceType);

			RegisteredServiceTypeInfo registeredServiceTypeInfo = null;

			lock (synchronizationToken)
			{
				if (!IsTypeRegistered(serviceType, tag))
				{
					Log.Trace("Type {0} not registered", serviceType.Name);
					return null;
				}

				var serviceInfo = new ServiceInfo(serviceType, tag);
				if (registeredInstances.ContainsKey(serviceInfo))
				{
					var registeredService = registeredInstances[serviceInfo];
					if (registeredService != null)
					{
						return registeredService.ImplementingInstance;
					}
				}

				registeredServiceTypeInfo = registeredTypes[serviceInfo];
			}

			// Only registrations made through this locator are built; any other originalContainer
			// ends in NotSupportedException.
			if (registeredServiceTypeInfo.OriginalContainer.Equals(this))
			{
				// Built outside the lock. For a singleton registration the first object cached wins,
				// so every caller gets the same instance.
				var newInstance = CreateServiceInstance(registeredServiceTypeInfo.ImplementingType);

				// A transient registration is never cached, so each Resolve builds a new object.
				// When another thread caches a singleton first, the object built here is dropped
				// and the cached one is returned.
				if (newInstance != null && IsTypeRegisteredAsSingleton(serviceType, tag))
				{
					lock (synchronizationToken)
					{
						RegisteredServiceInstanceInfo existing;
						if (registeredInstances.TryGetValue(new ServiceInfo(serviceType, tag), out existing) && existing != null)
						{
							return existing.ImplementingInstance;
						}
						RegisterInstance(serviceType, newInstance, tag, this);
					}
				}

				return newInstance;
			}

			throw new NotSupportedException("At this moment registration with external containers is not supported.");
		}

		/// <summary>
		/// Returns one result per type, in order, with null for each unregistered type. The lock is
		/// held across every Resolve, including the building of objects.
		/// </summary>
		public IEnumerable<object> ResolveAll(params Type[] types)
		{
			Arg.NotNull(types);

			lock (synchronizationToken)
			{
				var list = new List<object>();
				foreach (var type in types)
				{
					list.Add(Resolve(type));
				}

				return list;
			}
		}

		/// <summary>
		/// Receives the implementing type, not the service type.
		/// </summary>
		private object CreateServiceInstance(Type serviceType)
		{
			if (EnableDependencyInjection)
			{
				return DataManager.TypeFactory.CreateInstance(serviceType, true);
			}
			else
			{
				return Activator.CreateInstance(serviceType);
			}
		}
	}
}
