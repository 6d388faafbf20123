/*
 * Contract for a dependency container. It checks whether types are registered or resolvable,
 * registers types or ready instances with an optional key, removes registrations, and resolves one
 * or many instances. Keyed and unkeyed overloads sit side by side, and EnableDependencyInjection
 * can be switched.
 */
using System;
using System.Collections.Generic;
using Pelvedor.IoC;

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
        void Initialize();
        void Initialize(IEnumerable<Type> types);
        void RegisterInstance(Type type, object instance, object key);
        void RegisterInstance(Type type, object instance, object key, object context);
        void RegisterInstance<T>(T instance, object key);
        /// <summary>
        /// Among the Register overloads only this one takes Type values and a ready instance. The
        /// generic forms tie TImplementation to TService at compile time through their where
        /// constraint.
        /// </summary>
        void Register(Type serviceType, Type implementationType, object key, RegistrationType registrationType, bool overwrite, object instance);
        void Register<TService, TImplementation>(object key, RegistrationType registrationType) where TImplementation : TService;
        void Register<TService, TImplementation>(object key, RegistrationType registrationType, bool overwrite) where TImplementation : TService;
        void Unregister(Type type);
        void Unregister(Type type, object key);
        object Resolve(Type type);
        object Resolve(Type type, object key);
        IEnumerable<object> ResolveAll(params Type[] types);
        T Resolve<T>();
        T Resolve<T>(object key);
    }
}
