using System;
using System.Collections.Generic;


namespace A
{
	/// <summary>
	/// Generic Ioc container interface. Must always be static defined in order to ensure only one container instance is created per appdomain.
	/// </summary>
	internal interface IIocContainer
	{
		/// <summary>
		/// Determines if we want to receive Singleton Instances with dependencies already injected into the instance.
		/// </summary>
		bool EnableDependencyInjection { get; set; }

		/// <summary>
		/// Register multiple types on the same interface at once
		/// </summary>
		/// <param name="types"></param>
		/// <returns></returns>
		bool RegisterAll(params Type[] types);
		/// <summary>
		/// Registers the type so that every resolve returns one shared instance.
		/// </summary>
		bool RegisterSingleton(Type type);

		/// <summary>
		/// Keyed variant, allowing several singletons for the same type told apart by key.
		/// </summary>
		bool RegisterSingleton(Type type, object key);

		/// <summary>
		/// Register a type (non-singleton)
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		bool Register(Type type);

		/// <summary>
		/// Keyed non-singleton registration.
		/// </summary>
		bool Register(Type type, object key);

		/// <summary>
		/// Finalizes registrations so that types can be resolved.
		/// </summary>
		void Build();
		/// <summary>
		/// Builds the container using only the given types.
		/// </summary>
		void Build(IEnumerable<Type> types);
		/// <summary>
		/// Registers an existing instance under a key instead of letting the container create one.
		/// </summary>
		void RegisterInstance(Type type, object instance, object key);

		/// <summary>
		/// Also stores args for later use with this instance.
		/// </summary>
		void RegisterInstance(Type type, object instance, object key, object args);
		void RegisterInstance<T>(T instance, object key);

		/// <summary>
		/// Full registration: maps a service to an implementation with key, lifetime and injection
		/// choice.
		/// </summary>
		void RegisterType(Type serviceType, Type implementationType, object key, Pelvedor.IoC.RegistrationType registrationType, bool injectDependencies, object args);
		/// <summary>
		/// Generic form; the implementation must derive from the service type.
		/// </summary>
		void RegisterType<TService, TImplementation>(object key, Pelvedor.IoC.RegistrationType registrationType) where TImplementation : TService;
		void RegisterType<TService, TImplementation>(object key, Pelvedor.IoC.RegistrationType registrationType, bool injectDependencies) where TImplementation : TService;

		/// <summary>
		/// Removes the registration of the type.
		/// </summary>
		void Unregister(Type type);

		/// <summary>
		/// Removes only the registration stored under the given key.
		/// </summary>
		void Unregister(Type type, object key);
		

		/// <summary>
		/// Returns an instance of the registered type or interface.
		/// </summary>
		object Resolve(Type srv);

		/// <summary>
		/// Resolve a service instance with additional constructor arguments.
		/// </summary>
		/// <param name="srv">The registered type (Interface or type).</param>
		/// <param name="args">Additional constructor arguments.</param>
		/// <returns>The service instance.</returns>
		object Resolve(Type srv, object args);
		
		/// <summary>
		/// Get all registered classes
		/// </summary>
		/// <param name="srv"></param>
		/// <returns></returns>
		IEnumerable<object> ResolveAll(params Type[] srv);

		/// <summary>
		/// Gets an instance for a registered type - generic function.
		/// </summary>
		/// <typeparam name="T">The type to resolve</typeparam>
		T Resolve<T> ();

		/// <summary>
		/// Gets an instance for a registered type - generic function.
		/// </summary>
		/// <typeparam name="T">The type to resolve</typeparam>
		/// <param name="args">Optional constructor arguments</param>
		T Resolve<T> (object args);
	}
}
