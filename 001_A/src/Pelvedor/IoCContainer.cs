/*
 * A service container keyed by ServiceInfo (type plus optional tag) that keeps two maps:
 * ready-made objects in _instances and build descriptions (implementing type, registration type,
 * owning container) in _registrations. Resolve returns a stored object if one exists; otherwise it
 * builds one through CreateInstance, and for singletons it stores the result through
 * RegisterInstance so later calls share it. Register only overwrites an existing key when forced,
 * while RegisterInstance always overwrites. AutoRegister registers every supplied type that
 * carries ServiceRegistrationAttribute. A single lock guards both maps, and Instance lazily
 * creates one shared container.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.IoC;

namespace Pelvedor
{
    sealed class IoCContainer : VSG
    {
        /// <summary>
        /// One lock guards both dictionaries; C# lock is re-entrant, so nested calls such as
        /// IsRegistered inside Register or Resolve do not deadlock.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// A key counts as registered if it appears in either dictionary.
        /// </summary>
        private readonly Dictionary<ServiceInfo, InstanceRegistration> _instances = new Dictionary<ServiceInfo, InstanceRegistration>();
        private readonly Dictionary<ServiceInfo, ASG> _registrations = new Dictionary<ServiceInfo, ASG>();
        private bool _enableDependencyInjection;

        public IoCContainer()
        {
            // By default objects are built through HBG.cs_.GX rather than Activator.
            EnableDependencyInjection = true;
        }
        private static IoCContainer _instance;
        private static readonly object _instanceLock = new object();

        internal static IoCContainer Instance
        {
            get
            {
                // Locking on every read keeps lazy creation to a single container across threads,
                // at the cost of one lock per access.
                lock (_instanceLock)
                {
                    if (_instance == null)
                        _instance = new IoCContainer();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Toggle whether dependency injection is used to construct registered types.
        /// </summary>
        public bool EnableDependencyInjection
        {
            get
            {
                return _enableDependencyInjection;
            }
            set
            {
                _enableDependencyInjection = value;
            }
        }

        public bool CanResolveAll(params Type[] types)
        {
            VQG.Z((object[])types);
            lock (_lock)
            {
                // Stops at the first unregistered type, and an empty list yields true; nothing is
                // constructed here.
                foreach (var type in types)
                    if (!IsRegistered(type))
                        return false;

                return true;
            }
        }

        public bool IsRegistered(Type type)
        {
            return IsRegistered(type, null);
        }

        public bool IsRegistered(Type type, object tag)
        {
            VQG.Z(QRM.X(490367), (object)type);
            // A null tag is a key of its own, so a registration made with a tag does not satisfy a
            // lookup made without one.
            var info = new ServiceInfo(type, tag);
            lock (_lock)
            {
                if (_instances.ContainsKey(info))
                    return true;

                if (_registrations.ContainsKey(info))
                    return true;
            }

            return false;
        }

        public bool IsSingleton(Type type)
        {
            return IsSingleton(type, null);
        }

        public bool IsSingleton(Type type, object tag)
        {
            var key = new ServiceInfo(type, tag);

            lock (_lock)
            {
                // A stored instance is checked first, and RegisterInstance always records it as
                // Singleton.
                if (_instances.ContainsKey(key))
                {
                    var item = _instances[key];
                    if (item != null)
                        return item.RegistrationType == RegistrationType.Singleton;
                }

                if (_registrations.ContainsKey(key))
                {
                    var item = _registrations[key];
                    if (item != null)
                        return item.RegistrationType == RegistrationType.Singleton;
                }
            }

            return false;
        }

        public void RegisterInstance<TRegisterType>(TRegisterType instance, object tag)
        {
            VQG.Z(QRM.X(123067), (object)instance);
            RegisterInstance(typeof(TRegisterType), instance, tag);
        }

        public void RegisterInstance(Type type, object instance, object tag)
        {
            RegisterInstance(type, instance, tag, this);
        }

        public void RegisterInstance(Type type, object instance, object tag, object container)
        {
            VQG.Z(QRM.X(490367), (object)type);
            VQG.Z(QRM.X(123067), instance);
            VQG.Z(QRM.X(490332), container);
            // The registration records the runtime type of instance, not the requested service
            // type.
            var instanceType = instance.GetType();
            ASG registration
                = new ASG(
                    type,
                    instanceType,
                    tag,
                    Pelvedor.IoC.RegistrationType.Singleton,
                    container
                    );

            lock (_lock)
            {
                var info = new ServiceInfo(type, tag);
                // Both dictionaries are written without any force check, replacing any earlier
                // registration or instance for this key.
                _instances[info] = new InstanceRegistration(
                    type,
                    instance,
                    Pelvedor.IoC.RegistrationType.Singleton,
                    tag,
                    container
                    );

                _registrations[info] = registration;
            }
        }
        /// <summary>
        /// Passes force as false, so an existing registration for the same type and tag is kept.
        /// </summary>
        public void Register<TService, TImplementation>(object tag, RegistrationType regType) where TImplementation : TService
        {
            Register<TService, TImplementation>(tag, regType, false);
        }

        public void Register<TService, TImplementation>(object tag, RegistrationType regType, bool force) where TImplementation : TService
        {
            Register(
                typeof(TService),
                typeof(TImplementation),
                tag,
                regType,
                force,
                this);
        }

        public void Register(
            Type type,
            Type implementationType,
            object tag,
            RegistrationType regType,
            bool force,
            object container
            )
        {
            VQG.Z(QRM.X(490367), (object)type);
            VQG.Z(QRM.X(490390), (object)implementationType);
            var info = new ServiceInfo(type, tag);
            lock (_lock)
            {
                // Without force, an existing registration (including one made by RegisterInstance)
                // is kept and the call does nothing; with force, the stored instance is dropped so
                // the next Resolve builds from the new implementation.
                if (IsRegistered(type, tag))
                {
                    if (force == false)
                        return;

                    if (_instances.ContainsKey(info))
                        _instances.Remove(info);
                }
                _registrations[info] = new ASG(
                    type,
                    implementationType,
                    tag,
                    regType,
                    container
                    );
            }
        }

        public void AutoRegister()
        {
            AutoRegister(QJG.GX);
        }

        // For each type carrying the ServiceRegistrationAttribute, register
        // type: attribute.ServiceType
        // tag: attribute.Tag
        // implementation: the concrete type.
        // registrationType: attribute.RegistrationType
        public void AutoRegister(IEnumerable<Type> types)
        {
            lock (_lock)
            {
                // Types without the attribute are filtered out, and the rest are paired with their
                // attribute.
                List<TRM<Type, ServiceRegistrationAttribute>> registrations
                    = types
                         .Select(type => new CRM<Type, ServiceRegistrationAttribute>(type, LJG.Z<ServiceRegistrationAttribute>(type)))
                         .Where(it => it.attr != null)
                         .Select(it => new TRM<Type, ServiceRegistrationAttribute>(it.type, it.attr)).ToList();

                foreach (var triple in registrations)
                {
                    // force is true, so attribute registrations override earlier ones for the same
                    // type and tag and discard any stored instance.
                    Register(
                        triple.AttributeInstance.ServiceType,
                        triple.Type,
                        triple.AttributeInstance.Tag,
                        triple.AttributeInstance.RegistrationType,
                        true,
                        this
                        );
                }
            }
        }

        public void Unregister(Type type)
        {
            Unregister(type, null);
        }

        public void Unregister(Type type, object tag)
        {
            VQG.Z(QRM.X(490367), (object)type);
            lock (_lock)
            {
                var info = new ServiceInfo(type, tag);
                // Only the stored instance is removed; the _registrations entry stays, so
                // IsRegistered remains true and a later Resolve builds a new object.
                if (_instances.ContainsKey(info))
                    _instances.Remove(info);
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public T Resolve<T>(object tag)
        {
            return (T)Resolve(typeof(T), tag);
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null);
        }

        public object Resolve(Type type, object tag)
        {
            VQG.Z(QRM.X(490367), (object)type);
            ASG registration = null;
            lock (_lock)
            {
                // An unknown type and tag is passed to OSG.XX with the type name, and Resolve
                // returns null instead of throwing.
                if (!IsRegistered(type, tag))
                {
                    OSG.XX(QRM.X(490441), new object[]
                        {
                            type.Name
                        });
                    return null;
                }

                var key = new ServiceInfo(type, tag);
                if (_instances.ContainsKey(key))
                {
                    var temp = _instances[key];
                    if (temp != null)
                    {
                        return temp.ImplementingInstance;
                    }
                }
                // The registration is copied out so the object is built outside the lock.
                registration = _registrations[key];
            }

            // Only registrations whose OriginalContainer is this container are built here; any
            // other registration throws NotSupportedException.
            if (registration.OriginalContainer.Equals(this))
            {
                var instance
                    = this.CreateInstance(registration.ImplementingType);

                if (instance != null)
                {
                    // Singleton results are stored so later calls return the same object, while
                    // other registration types get a fresh object on every call.
                    if (IsSingleton(type, tag))
                    {
                        lock (_lock)
                        {
                            var storedKey = new ServiceInfo(type, tag);
                            InstanceRegistration stored;
                            // If another thread stored an instance while this one was being built,
                            // the stored instance is returned and the new one is discarded.
                            if (_instances.TryGetValue(storedKey, out stored) && stored != null)
                                return stored.ImplementingInstance;
                            RegisterInstance(
                                type,
                                instance,
                                tag,
                                this
                                );
                        }
                    }
                }
                return instance;
            }

            throw new NotSupportedException(QRM.X(490488));
        }

        public IEnumerable<object> ResolveAll(params Type[] types)
        {
            VQG.Z((object[])types);
            // Each type goes through Resolve, so an unregistered type adds null to the result
            // rather than stopping the loop.
            lock (_lock)
            {
                var result = new List<object>();
                foreach (var type in types)
                {
                    result.Add(Resolve(type));
                }

                return result;
            }
        }
        object CreateInstance(Type type)
        {
            // With injection off, Activator.CreateInstance needs a public parameterless
            // constructor and throws MissingMethodException otherwise.
            if (EnableDependencyInjection)
                return HBG.cs_.GX(type, true);
            else
                return Activator.CreateInstance(type);
        }
    }
}
