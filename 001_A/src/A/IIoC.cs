/*
 * Declares a dependency injection container contract: services are registered by type, optionally
 * under a key and scope, then resolved, released, unregistered or reset. Generic overloads mirror
 * the Type-based ones.
 */
using System;
using System.Collections.Generic;
using Pelvedor.IoC;
namespace A
{
    interface IIoC
    {
        bool EnableDependencyInjection {
            get;
            set;
        }
        bool IsRegistered(params Type[] types);
        bool CanResolve(Type type);
        bool CanResolve(Type type, object key);
        bool Unregister(Type type);
        bool Unregister(Type type, object key);
        void Reset();
        void Reset(IEnumerable<Type> types);
        void RegisterInstance(Type type, object instance, object key);
        void RegisterInstance(Type type, object instance, object key, object scope);
        void RegisterInstance<T>(T instance, object key);
        /// <summary>
        /// overwrite and scope together appear only on this Type-based overload; the generic
        /// overloads constrain TImplementation to derive from or implement TService.
        /// </summary>
        void Register(Type serviceType, Type implementationType, object key, RegistrationType registrationType, bool overwrite, object scope);
        void Register<TService, TImplementation>(object key, RegistrationType registrationType) where TImplementation : TService;
        void Register<TService, TImplementation>(object key, RegistrationType registrationType, bool overwrite) where TImplementation : TService;
        void Release(Type type);
        void Release(Type type, object key);
        object Resolve(Type type);
        object Resolve(Type type, object key);
        /// <summary>
        /// Accepts several types at once through params.
        /// </summary>
        IEnumerable<object> ResolveAll(params Type[] types);
        T Resolve<T>();
        T Resolve<T>(object key);
    }
}
