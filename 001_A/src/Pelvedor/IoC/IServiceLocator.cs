/*
 * Service-locator contract in which types or instances are registered per service type and
 * optional tag, then resolved by type and tag. RegistrationType chooses between Singleton and
 * Transient lifetimes, and the registration checks have a singleton-specific variant.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.IoC
{
    internal interface IServiceLocator
    {
        bool EnableDependencyInjection { get; set; }

        /// <summary>
        /// Because of params, callers can pass any number of types, including none.
        /// </summary>
        bool AreAllTypesRegistered(params Type[] types);

        bool IsTypeRegistered(Type serviceType);

        bool IsTypeRegistered(Type serviceType, object tag);

        bool IsTypeRegisteredAsSingleton(Type serviceType);

        bool IsTypeRegisteredAsSingleton(Type serviceType, object tag);

        void RegisterByServiceRegistrationAttribute();

        void RegisterByServiceRegistrationAttribute(IEnumerable<Type> types);

        void RegisterInstance(Type serviceType, object instance, object tag);

        /// <summary>
        /// Also takes an originalContainer object, as the full RegisterType overload does.
        /// </summary>
        void RegisterInstance(Type serviceType, object instance, object tag, object originalContainer);

        void RegisterInstance<TService>(TService instance, object tag);

        /// <summary>
        /// The full registration form takes the implementation type, a tag, a lifetime, a flag for
        /// registering when a registration already exists, and an originalContainer.
        /// </summary>
        void RegisterType(Type serviceType, Type serviceImplementationType, object tag, RegistrationType registrationType, bool registerIfAlreadyRegistered, object originalContainer);

        /// <summary>
        /// The where clause requires TServiceImplementationType to derive from or implement
        /// TServiceType at compile time. The next overload adds the registerIfAlreadyRegistered
        /// flag.
        /// </summary>
        void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType) where TServiceImplementationType : TServiceType;

        void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType, bool registerIfAlreadyRegistered) where TServiceImplementationType : TServiceType;

        void RemoveInstance(Type serviceType);

        void RemoveInstance(Type serviceType, object tag);

        object Resolve(Type serviceType);

        object Resolve(Type serviceType, object tag);

        /// <summary>
        /// Takes any number of service types through params and returns the resolved objects as an
        /// untyped sequence.
        /// </summary>
        IEnumerable<object> ResolveAll(params Type[] types);

        TService Resolve<TService>();

        TService Resolve<TService>(object tag);
    }

    public enum RegistrationType
    {
        /// <summary>
        /// Singleton is 0, so an unset RegistrationType means Singleton.
        /// </summary>
        Singleton,
        Transient,
    }
}
