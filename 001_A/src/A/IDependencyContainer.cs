/*
 * Contract for an IoC container: registration by type or instance with an optional key and tag,
 * lookup checks, resolution, unregistering, and resetting all or selected types.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal interface IDependencyContainer
    {
        bool EnableDependencyInjection { get; set; }
        bool AreRegistered(params Type[] types);
        bool IsRegistered(Type type);
        bool IsRegistered(Type type, object key);
        bool CanResolve(Type type);
        bool CanResolve(Type type, object key);
        void Reset();
        void Reset(IEnumerable<Type> types);
        void RegisterInstance(Type type, object instance, object key);
        void RegisterInstance(Type type, object instance, object key, object tag);
        void RegisterInstance<T>(T instance, object key);
        /// <summary>
        /// Full Register form; tag is only reachable here, since the generic overloads omit it and
        /// the shorter generic one also omits overwrite.
        /// </summary>
        void Register(Type serviceType, Type implementationType, object key, Pelvedor.IoC.RegistrationType registrationType, bool overwrite, object tag);
        /// <summary>
        /// The TImplementation : TService constraint makes the compiler reject implementations that
        /// are not assignable to the service.
        /// </summary>
        void Register<TService, TImplementation>(object key, Pelvedor.IoC.RegistrationType registrationType) where TImplementation : TService;
        void Register<TService, TImplementation>(object key, Pelvedor.IoC.RegistrationType registrationType, bool overwrite) where TImplementation : TService;
        void Unregister(Type type);
        void Unregister(Type type, object key);
        object Resolve(Type type);
        object Resolve(Type type, object key);
        IEnumerable<object> ResolveAll(params Type[] types);
        T Resolve<T>();
        T Resolve<T>(object key);
    }
}
