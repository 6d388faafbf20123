using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.IoC
{
    internal sealed class TypeManager : BWI
    {
        #region Inner class
        /// <summary>
        /// Snapshot of a pending registration: what to build for a service type and tag, whether it
        /// is a singleton, and which container registered it.
        /// </summary>
        private sealed class InternalRegistration
        {
            public Type ServiceType { get; private set; }
            public object Tag { get; private set; }
            public RegistrationType RegistrationType { get; private set; }
            public Type ImplementingType { get; private set; }
            public object OriginalContainer { get; private set; }

            public InternalRegistration(Type serviceType, Type implementingType, object tag, RegistrationType registrationType, object originalContainer)
            {
                this.ServiceType = serviceType;
                this.ImplementingType = implementingType;
                this.Tag = tag;
                this.RegistrationType = registrationType;
                this.OriginalContainer = originalContainer;
            }
        }
        #endregion

        /// <summary>
        /// Singleton instance for static use.
        /// </summary>
        internal static TypeManager Singleton
        {
            get
            {
                // Creation happens under the lock so concurrent first callers all receive the same
                // instance.
                lock (singletonLock)
                {
                    if (singleton == null)
                    {
                        singleton = new TypeManager();
                    }
                    return singleton;
                }
            }
        }

        private static object singletonLock = new object();

        /// <summary>
        /// Singleton instance for static use
        /// </summary>
        private static TypeManager singleton = null;

        /// <summary>
        /// One lock guards both maps; every read and write of resolveMap and pendingRegistration
        /// goes through it.
        /// </summary>
        private readonly object internalDelegateLock;

        /// <summary>
        /// Contains all the registrations ready for use.
        /// </summary>
        private readonly Dictionary<TagKey, TypeRegistration> resolveMap = new Dictionary<TagKey, TypeRegistration>();

        /// <summary>
        /// Contains registrations that are not yet ready for use. This happens when the implementing type has not yet been configured.
        /// </summary>
        private readonly Dictionary<TagKey, InternalRegistration> pendingRegistration = new Dictionary<TagKey, InternalRegistration>();

        private bool enableDependencyInjection;
        public bool EnableDependencyInjection { get { return this.enableDependencyInjection; } set { this.enableDependencyInjection = value; } }

        /// <summary>
        /// Creates a new instance of the initializes of the unityManager class.
        /// </summary>
        public TypeManager()
        {
            this.internalDelegateLock = new object();
            // On by default, so created instances go through DCI rather than a bare Activator
            // call.
            this.EnableDependencyInjection = true;
        }


        /// <summary>
        /// Determines whether the specifed type is registered
        /// </summary>
        /// <param name="serviceType">Type to check</param>
        /// <returns>True if the type is registered, otherwise false</returns>
        public bool IsRegistered(params Type[] serviceType)
        {
            Assert.NotNull(serviceType);
            bool result;

            // Returns false at the first unregistered type; an empty array yields true.
            lock (this.internalDelegateLock)
            {
                foreach (Type type in serviceType)
                {
                    if (!this.IsRegistered(type))
                    {
                        result = false;
                        return result;
                    }
                }
                result = true;
            }

            return result;
        }

        public bool IsRegistered(Type serviceType)
        {
            return this.IsRegistered(serviceType, null);
        }

        /// <summary>
        /// Determines whether the specified type is registered with the specified tag
        /// </summary>
        /// <param name="serviceType">Type to check</param>
        /// <param name="tag">Tag to check, if null the default tag is being checked</param>
        /// <returns>True if the type is registered, otherwise false</returns>
        public bool IsRegistered(Type serviceType, object tag)
        {
            Assert.NotNull(nameof(serviceType), serviceType);

            // A null tag is the default tag, so Resolve(type) and Resolve(type, null) share one
            // key.
            var key = new TagKey(serviceType, tag);
            lock (this.internalDelegateLock)
            {
                // A pending entry also counts as registered, because Resolve can build it on
                // demand.
                if (this.resolveMap.ContainsKey(key))
                {
                    return true;
                }

                if (this.pendingRegistration.ContainsKey(key))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSingleton(Type serviceType)
        {
            return this.IsSingleton(serviceType, null);
        }

        /// <summary>
        /// Checks the built entry first, then the pending one; an unknown key gives false.
        /// </summary>
        public bool IsSingleton(Type serviceType, object tag)
        {
            var key = new TagKey(serviceType, tag);
            lock (this.internalDelegateLock)
            {
                if (this.resolveMap.ContainsKey(key))
                {
                    var registration = this.resolveMap[key];
                    if (registration != null)
                    {
                        return registration.RegistrationType == RegistrationType.Singleton;
                    }
                }

                if (this.pendingRegistration.ContainsKey(key))
                {
                    var internalRegistration = this.pendingRegistration[key];
                    if (internalRegistration != null)
                    {
                        return internalRegistration.RegistrationType == RegistrationType.Singleton;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Registers an instance with the specified type and tag
        /// </summary>
        /// <typeparam name="TInterface">Type that the instance is registered for</typeparam>
        /// <param name="instance">Instance instance to register</param>
        /// <param name="tag">Tag to which the instance is being registered</param>
        public void Register<TInterface>(TInterface instance, object tag)
        {
            Assert.NotNull(nameof(instance), instance);
            Register(typeof(TInterface), instance, tag);
        }

        /// <summary>
        /// Registers the specified instance with the specified service type and tag
        /// </summary>
        /// <param name="serviceType">Type that the instance is registered for</param>
        /// <param name="instance">Instance to register</param>
        /// <param name="tag">Tag to which the instance is being registered</param>
        public void Register(Type serviceType, object instance, object tag)
        {
            Register(serviceType, instance, tag, this);
        }

        /// <summary>
        /// Registers the specified instance with the specified service type and tag
        /// </summary>
        /// <param name="serviceType">Type that the instance is registered for</param>
        /// <param name="instance">Instance to register</param>
        /// <param name="tag">Tag to which the instance is being registered</param>
        /// <param name="originalContainer">Original UnityManager, needed to register a standard instanceType if the singleton is updated</param>
        public void Register(Type serviceType, object instance, object tag, object originalContainer)
        {
            // typeManager voor registratie op het type van het implementatie type, zodat indien de singleton overschreven wordt, deze volledig opnieuw op zetten. 
            Assert.NotNull(nameof(serviceType), serviceType);
            Assert.NotNull(nameof(instance), instance);
            Assert.NotNull(nameof(originalContainer), originalContainer);

            // The concrete runtime type is recorded rather than serviceType, so a later
            // re-creation builds the same class.
            var instanceType = instance.GetType();
            var implementingObject = new InternalRegistration(serviceType, instanceType, tag, RegistrationType.Singleton, originalContainer);

            TagKey tagKey;
            lock (this.internalDelegateLock)
            {
                tagKey = new TagKey(serviceType, tag);
                // Both maps are written: the instance is returned directly, and the pending entry
                // lets the singleton be rebuilt if the instance entry is removed.
                this.resolveMap[tagKey] = new TypeRegistration(serviceType, instance, RegistrationType.Singleton, tag, originalContainer);
                this.pendingRegistration[tagKey] = implementingObject;
            }
        }

        /// <summary>
        /// Registers the specified implementing type with the specified tag
        /// </summary>
        /// <typeparam name="TInterface">Type that the implementing type is registered for</typeparam>
        /// <typeparam name="TImplementation">Implementing type that is registered</typeparam>
        /// <param name="tag">Tag that the type is registered for</param>
        /// <param name="registrationType">Registration type for the type</param>
        public void Register<TInterface, TImplementation>(object tag, RegistrationType registrationType) where TImplementation : TInterface
        {
            this.Register<TInterface, TImplementation>(tag, registrationType, false);
        }

        /// <summary>
        /// Registers the specified implementing type with the specified tag
        /// </summary>
        /// <typeparam name="TInterface">Type that the implementing type is registered for</typeparam>
        /// <typeparam name="TImplementation">Implementing type that is registered</typeparam>
        /// <param name="tag">Tag that the type is registered for</param>
        /// <param name="registrationType">Registration type for the type</param>
        public void Register<TInterface, TImplementation>(object tag, RegistrationType registrationType, bool overwrite) where TImplementation : TInterface
        {
            Register(typeof(TInterface), typeof(TImplementation), tag, registrationType, overwrite, this);
        }

        /// <summary>
        /// Registers the specified implementing types with the specified service type and tag
        /// </summary>
        /// <param name="serviceType">Type that the implementing type is registered for</param>
        /// <param name="implementingType">Implementing types that are registered</param>
        /// <param name="tag">Tag that the type is registered for</param>
        /// <param name="registrationType">Registration type for the type</param>
        /// <param name="overwrite">Overwrite if exists?</param>
        /// <param name="originalContainer">Original UnityManager, needed to register a standard instanceType if the singleton is updated</param>
        public void Register(Type serviceType, Type implementingType, object tag, RegistrationType registrationType, bool overwrite, object originalContainer)
        {
            Assert.NotNull(nameof(serviceType), serviceType);
            Assert.NotNull(nameof(implementingType), implementingType);

            var tagKey = new TagKey(serviceType, tag);

            lock (this.internalDelegateLock)
            {
                // The lock is re-entrant, so calling IsRegistered while holding it does not
                // deadlock.
                if (this.IsRegistered(serviceType, tag))
                {
                    // Without overwrite, the first registration for a key wins and later ones are
                    // silently ignored.
                    if (!overwrite)
                    {
                        return;
                    }

                    // Dropping the cached instance makes the next Resolve build the new
                    // implementing type instead of returning the old object.
                    if (this.resolveMap.ContainsKey(tagKey))
                    {
                        bool result = this.resolveMap.Remove(tagKey);
                    }
                }

                this.pendingRegistration[tagKey] = new InternalRegistration(serviceType, implementingType, tag, registrationType, originalContainer);
            }
        }

        public void AutoRegisterTypes()
        {
            // AutoRegisterTypes scans the default assembly list; a type that carries no
            // RegisterIoC attribute is skipped.
            this.AutoRegisterTypes(AssemblyRegistrator.ActiveMitadexAssemblies);
        }

        public void AutoRegisterTypes(IEnumerable<Type> registeredTypes)
        {
            lock (this.internalDelegateLock)
            {
                // look for the required attributes
                var registeredTypesWithAttributes = registeredTypes
                    .Select(t => new { type = t, attr = t.GetAttribute<RegisterIoC>() })
                    .Where(t => t.attr != null)
                    .Select(t => new { t.type, t.attr })
                    .ToList();

                // process attribute
                foreach (var typeAndAttribute in registeredTypesWithAttributes)
                {
                    // Overwrite is always true here, so an attributed type replaces any earlier
                    // registration for the same service type and tag.
                    this.Register(typeAndAttribute.attr.ServiceType, typeAndAttribute.type, typeAndAttribute.attr.Tag, typeAndAttribute.attr.RegistrationType, true, this);
                }
            }
        }

        /// <summary>
        /// Removes the registration for the specified type
        /// </summary>
        /// <param name="serviceType">Type the removed type is registered for</param>
        public void Remove(Type serviceType)
        {
            this.Remove(serviceType, null);
        }

        /// <summary>
        /// Removes the registration for the specified type and tag
        /// </summary>
        /// <param name="serviceType">Type the removed type is registered for</param>
        /// <param name="tag">Tag the removed type is registered for</param>
        public void Remove(Type serviceType, object tag)
        {
            Assert.NotNull(nameof(serviceType), serviceType);

            // Only the built instance is dropped; the pending entry stays, so IsRegistered stays
            // true and the next Resolve builds a fresh instance.
            lock (this.internalDelegateLock)
            {
                var tagKey = new TagKey(serviceType, tag);
                if (this.resolveMap.ContainsKey(tagKey))
                {
                    bool result = this.resolveMap.Remove(tagKey);
                }
            }
        }

        /// <summary>
        /// Resolves an instance with the specified tag
        /// </summary>
        /// <typeparam name="TInterface">Type to resolve to</typeparam>
        /// <returns>Resolved instance</returns>
        public TInterface Resolve<TInterface>()
        {
            return (TInterface)this.Resolve(typeof(TInterface));
        }

        /// <summary>
        /// Resolves an instance with the specified tag
        /// </summary>
        /// <typeparam name="TInterface">Type to resolve to</typeparam>
        /// <param name="tag">Tag the type is registered for</param>
        /// <returns>Resolved instance</returns>
        public TInterface Resolve<TInterface>(object tag)
        {
            return (TInterface)this.Resolve(typeof(TInterface), tag);
        }

        public object Resolve(Type serviceType)
        {
            return this.Resolve(serviceType, null);
        }

        /// <summary>
        /// Returns null, after a trace entry, when nothing is registered for the type and tag.
        /// </summary>
        public object Resolve(Type serviceType, object tag)
        {
            Assert.NotNull(nameof(serviceType), serviceType);

            InternalRegistration internalRegistation = null;
            TagKey tagKey;


            // The lookup happens under the lock, but construction happens outside it, so a slow
            // constructor does not block other callers.
            lock (this.internalDelegateLock)
            {
                if (!this.IsRegistered(serviceType, tag))
                {
                    DebugLog log = DebugLog.Trace("Could not resolve '{0}'", serviceType.Name);
                    return null;
                }

                tagKey = new TagKey(serviceType, tag);
                if (this.resolveMap.ContainsKey(tagKey))
                {
                    var registration = this.resolveMap[tagKey];
                    if (registration != null)
                    {
                        return registration.ImplementingInstance;
                    }
                }

                // This indexer cannot miss: IsRegistered was true and resolveMap had no usable
                // entry, so the key is pending.
                internalRegistation = this.pendingRegistration[tagKey];
            }

            // Instances are only built for registrations made by this same container; any other
            // original container throws.
            if (internalRegistation.OriginalContainer.Equals(this))
            {
                object instance = this.CreateInstance(internalRegistation.ImplementingType);

                if (instance != null)
                {
                    // Two threads resolving the same singleton at once can each create an
                    // instance; the first one cached wins and is returned to every caller.
                    if (this.IsSingleton(serviceType, tag))
                    {
                        lock (this.internalDelegateLock)
                        {
                            TypeRegistration existing;
                            if (this.resolveMap.TryGetValue(tagKey, out existing) && existing != null)
                            {
                                return existing.ImplementingInstance;
                            }

                            // Caches the new singleton so later calls return this object instead of
                            // building another one.
                            this.Register(serviceType, instance, tag);
                        }
                    }
                }
                return instance;
            }
            else
            {
                // This message is empty.
                throw new NotSupportedException("");
            }
        }

        /// <summary>
        /// Resolves all instances registered for the specified type
        /// </summary>
        /// <param name="serviceTypes">Types to resolve to</param>
        /// <returns>Collection of resolved instances</returns>
        public IEnumerable<object> ResolveAll(params Type[] serviceTypes)
        {
            Assert.NotNull(serviceTypes);

            // The lock is held for every Resolve in the list; unregistered types add null entries,
            // so the result count always equals the input count.
            lock (this.internalDelegateLock)
            {
                var result = new List<object>();
                foreach (Type type in serviceTypes)
                {
                    result.Add(this.Resolve(type));
                }

                return result;
            }
        }

        /// <summary>
        /// Create an instance of the provided type, using dependency injection on the object.
        /// </summary>
        /// <param name="typeToCreate">The type to create and initialize</param>
        /// <returns></returns>
        private object CreateInstance(Type typeToCreate)
        {
            // Decides between construction through DCI and a parameterless Activator call, which
            // throws if the type has no such constructor.
            if (enableDependencyInjection)
            {
                var result = DCI.Instance.CreateInstance(typeToCreate, true);
                return result;
            }

            return Activator.CreateInstance(typeToCreate);
        }
    }
}
