/*
 * A locked service registry keyed by (service type, tag) pairs (YNN). It keeps two maps:
 * registrations (XNN) that describe how to create an implementation, and cached instances (MNN)
 * that are handed out directly. W stores an existing object as a singleton in both maps. O records
 * a type pair, and R does the same for every type carrying a JNN attribute. G returns a cached
 * instance when one exists; otherwise it creates the implementing type through CreateInstance and
 * caches the result for singletons. bc_ lazily creates one shared container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.IoC;

namespace A {
    /// <summary>
    /// Implementation for an element registered for a service.
    /// </summary>
    sealed class MNN : XNN {
        object f_implementingInstance;
        /// <summary>
        /// The base gets the instance's runtime type as the implementing type, while the key's
        /// service type can be a base type or interface of it.
        /// </summary>
        public MNN ( Type type, object implInstance, RegistrationType registrationType, object tag, object originalContainer )
            : base( type, implInstance.GetType(), tag, registrationType, originalContainer ) {
            ImplementingInstance = implInstance;
        }
        internal object ImplementingInstance {
            get {
                return f_implementingInstance;
            }
            private set {
                f_implementingInstance = value;
            }
        }
    }

    /// <summary>
    /// Internal IoC container.
    /// </summary>
    sealed class SNN : INN {

        private static SNN s_instance;
        static readonly object s_instanceLock = new object();

        /// <summary>
        /// Every access takes the lock, and the first one creates the shared container, so
        /// concurrent first calls still get a single object.
        /// </summary>
        internal static SNN bc_ {
            get {
                lock ( s_instanceLock ) {
                    if ( s_instance == null ) {
                        s_instance = new SNN();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// f_syncRoot guards both dictionaries. A key can sit in both maps at once: W fills both, Z
        /// clears only f_instances.
        /// </summary>
        readonly object f_syncRoot;
        readonly Dictionary<YNN, MNN> f_instances = new Dictionary<YNN, MNN>();
        readonly Dictionary<YNN, XNN> f_registrations = new Dictionary<YNN, XNN>();
        bool f_enableDependencyInjection;

        public SNN () {
            f_syncRoot = new object();
            // Dependency injection is on by default; CreateInstance reads this flag on each
            // creation.
            EnableDependencyInjection = true;
        }

        #region INN implementation

        public bool EnableDependencyInjection {
            get {
                return f_enableDependencyInjection;
            }
            set {
                f_enableDependencyInjection = value;
            }
        }

        /// <summary>
        /// Indicates whether all services have been registered.
        /// </summary>
        public bool Y ( params Type[] types ) {
            // Stops at the first unregistered type and returns false. An empty array returns true.
            PEL.Q( types );
            lock ( f_syncRoot ) {
                foreach ( var type in types ) {
                    if ( !D( type ) ) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Indicates whether the service has been registered.
        /// </summary>
        public bool D ( Type type ) {
            return D( type, null );
        }

        /// <summary>
        /// Indicates whether the service has been registered.
        /// </summary>
        public bool D ( Type type, object tag ) {
            // A key counts as registered when it appears in either map. The one-argument overload
            // checks the null tag only.
            PEL.Q( Resources.A_MN_type_is_null, type );
            YNN key = new YNN( type, tag );
            lock ( f_syncRoot ) {
                if ( f_instances.ContainsKey( key ) ) {
                    return true;
                } else if ( f_registrations.ContainsKey( key ) ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indicates whether the service has been registered as singleton.
        /// </summary>
        public bool C ( Type type ) {
            return C( type, null );
        }

        /// <summary>
        /// Indicates whether the service has been registered as singleton.
        /// </summary>
        public bool C ( Type type, object tag ) {
            // A cached instance's registration type wins over the registration entry. A key found
            // in neither map returns false.
            YNN key = new YNN( type, tag );
            lock ( f_syncRoot ) {
                if ( f_instances.ContainsKey( key ) ) {
                    MNN item = f_instances[key];
                    if ( item != null ) {
                        return item.RegistrationType == RegistrationType.Singleton;
                    }
                }
                if ( f_registrations.ContainsKey( key ) ) {
                    XNN item = f_registrations[key];
                    if ( item != null ) {
                        return item.RegistrationType == RegistrationType.Singleton;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Register an existing instance of a service.
        /// </summary>
        public void W<Q> ( Q instance, object tag ) {
            // The key uses the static type Q, not the instance's runtime type, so registering a
            // derived object as its base type keys it under the base type.
            PEL.Q( Resources.A_MN_instance_is_null, instance );
            var type = typeof( Q );
            W( type, instance, tag );
        }

        /// <summary>
        /// Register an existing instance of a service.
        /// </summary>
        public void W ( Type type, object instance, object tag ) {
            W( type, instance, tag, this );
        }

        /// <summary>
        /// Register an existing instance of a service.
        /// </summary>
        public void W ( Type type, object instance, object tag, object original_container ) {
            PEL.Q( Resources.A_MN_type_is_null, type );
            PEL.Q( Resources.A_MN_instance_is_null, instance );
            PEL.Q( Resources.X_MN_original_container_is_null, original_container );
            // Always recorded as a singleton, and both entries for the key are overwritten
            // regardless of any existing registration. The registration entry keeps the runtime
            // type, so G can create a new object once Z has dropped the cached one.
            var implType = instance.GetType();
            var originalElement = new XNN( type, implType, tag, RegistrationType.Singleton, original_container );
            lock ( f_syncRoot ) {
                var key = new YNN( type, tag );
                f_instances[key] = new MNN( type, instance, RegistrationType.Singleton, tag, original_container );
                f_registrations[key] = originalElement;
            }
        }

        /// <summary>
        /// Register a service and its implementation.
        /// </summary>
        public void O<Q, N> ( object tag, RegistrationType registrationType )
            where N : Q {
            O<Q, N>( tag, registrationType, false );
        }

        /// <summary>
        /// Register a service and its implementation.
        /// </summary>
        public void O<Q, N> ( object tag, RegistrationType registrationType, bool replaceExisting )
            where N : Q {
            // The generic forms record this container as the creating container, which G requires
            // before it will build an instance.
            O( typeof( Q ), typeof( N ), tag, registrationType, replaceExisting, this );
        }

        /// <summary>
        /// Register a service and its implementation.
        /// </summary>
        public void O ( Type serviceType, Type implementationType, object tag, RegistrationType registrationType, bool replace_existing, object create_time_container ) {
            PEL.Q( Resources.A_MN_serviceType_is_null, serviceType );
            PEL.Q( Resources.X_MN_implementationType_is_null, implementationType );
            YNN key = new YNN( serviceType, tag );
            lock ( f_syncRoot ) {
                // An existing key with replace_existing false returns silently and keeps the old
                // entry. With true, the cached instance is dropped so the next G builds one from
                // the new implementation type. The nested D call takes the same lock again, which
                // C# lock allows on the same thread.
                if ( D( serviceType, tag ) ) {
                    if ( !replace_existing ) {
                        return;
                    } else {
                        if ( f_instances.ContainsKey( key ) ) {
                            f_instances.Remove( key );
                        }
                    }
                }
                var xel = new XNN( serviceType, implementationType, tag, registrationType, create_time_container );
                f_registrations[key] = xel;
            }
        }

        public void R () {
            R( NZL.AllTypes );
        }

        public void R ( IEnumerable<Type> types ) {
            lock ( f_syncRoot ) {
                // BOL.Q<JNN> is applied to each candidate type, and only types with a non-null
                // result are registered. Registration always replaces, so a later type with the
                // same service type and tag overrides an earlier one in the sequence.
                var attrtypes = types
                    .Select( r => new { type = r, attr = BOL.Q<JNN>( r ) } )
                    .Where( r => r.attr != null )
                    .Select( r => new { type = r.type, attr = r.attr } ).ToList();
                foreach ( var item in attrtypes ) {
                    O( item.attr.ServiceType, item.type, item.attr.Tag, item.attr.RegistrationType, true, this );
                }
            }
        }

        /// <summary>
        /// Remove a specified service registration.
        /// </summary>
        public void Z ( Type type ) {
            Z( type, null );
        }

        /// <summary>
        /// Remove a specified service registration.
        /// </summary>
        public void Z ( Type type, object tag ) {
            PEL.Q( Resources.A_MN_type_is_null, type );
            lock ( f_syncRoot ) {
                YNN key = new YNN( type, tag );
                // Only the cached instance is removed. The registration stays, so D still reports
                // the service and the next G creates a new object.
                if ( f_instances.ContainsKey( key ) ) {
                    f_instances.Remove( key );
                }
            }
        }

        /// <summary>
        /// Resolves an instance of a service.
        /// </summary>
        public Q G<Q> () {
            return (Q)G( typeof( Q ) );
        }

        /// <summary>
        /// Resolves an instance of a service.
        /// </summary>
        public Q G<Q> ( object tag ) {
            return (Q)G( typeof( Q ), tag );
        }

        /// <summary>
        /// Resolves an instance of a service.
        /// </summary>
        public object G ( Type type ) {
            return G( type, null );
        }

        /// <summary>
        /// Resolves an instance of a service.
        /// </summary>
        public object G ( Type type, object tag ) {
            PEL.Q( Resources.A_MN_type_is_null, type );
            XNN original = null;
            lock ( f_syncRoot ) {
                // An unknown key creates an error object through YK.V and returns null instead of
                // throwing. Callers of the generic G<Q> therefore get the default value of Q.
                if ( !D( type, tag ) ) {
                    YK r = YK.V( Resources.No_registration_found_for_service_ZA0, type.Name );
                    return null;
                }
                var key = new YNN( type, tag );
                if ( f_instances.ContainsKey( key ) ) {
                    MNN item = f_instances[key];
                    if ( item != null ) {
                        return item.ImplementingInstance;
                    }

                }
                // The registration is copied out so the instance can be built after the lock is
                // released; creation runs without holding f_syncRoot.
                original = f_registrations[key];
            }
            // Only registrations made by this container are built here. Any other creating
            // container ends in the NotSupportedException below.
            if ( original.OriginalContainer.Equals( this ) ) {
                var o = CreateInstance( original.ImplementingType );
                if ( o != null ) {
                    if ( C( type, tag ) ) {
                        lock ( f_syncRoot ) {
                            MNN existing;
                            // Another thread may have cached a singleton while this one was
                            // building. Returning the cached object keeps every caller on the same
                            // instance and drops the newly built one. Non-singletons are never
                            // cached and are built on each call, and a null result is returned
                            // uncached.
                            if ( f_instances.TryGetValue( new YNN( type, tag ), out existing ) && existing != null ) {
                                return existing.ImplementingInstance;
                            }
                            W( type, o, tag );
                        }
                    }
                }
                return o;
            }
            throw new NotSupportedException( string.Empty );
        }

        /// <summary>
        /// Resolves an instance of the given service types.
        /// </summary>
        public IEnumerable<object> U ( params Type[] types ) {
            // Types are resolved in order through G, so the list has one entry per type, with null
            // for each unregistered type.
            PEL.Q( types );
            lock ( f_syncRoot ) {
                var list = new List<object>();
                foreach ( var t in types ) {
                    list.Add( G( t ) );
                }
                return list;
            }
        }

        #endregion

        object CreateInstance ( Type type ) {
            // With injection enabled, creation is delegated to QWL.as_.W. Otherwise
            // Activator.CreateInstance needs a public parameterless constructor and throws without
            // one.
            if ( EnableDependencyInjection ) {
                return QWL.as_.W( type, true );
            }
            return Activator.CreateInstance( type );
        }

    }

}
