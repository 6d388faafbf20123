namespace A;

#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.IoC;

/// <summary>
/// A default service container.
/// </summary>
internal sealed class GRA : URA
{
    private readonly object V;
    private bool C;
    /// <summary>
    /// X holds registered instances and N holds type registrations. W writes the same key to both,
    /// so every key in X also has an entry in N.
    /// </summary>
    private readonly Dictionary<ERA, LRA> X = new Dictionary<ERA, LRA>();
    private readonly Dictionary<ERA, HRA> N = new Dictionary<ERA, HRA>();

    private static readonly object Q = new object();
    private static GRA I;

    /// <summary>
    /// Initializes a new instance of the DefaultContainer class.
    /// </summary>
    public GRA()
    {
        V = new object();

        // Constructor injection stays on unless it is switched off after construction.
        this.EnableDependencyInjection = true;
    }

    internal static GRA ct_
    {
        get
        {
            lock (Q)
            {
                // The instance is created lazily under the static lock Q, so concurrent first
                // calls still share one instance. Containers made with new GRA() are separate from
                // it.
                if (I == null)
                {
                    I = new GRA();
                }
                return I;
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the container should attempt to create instances with constructor injection.
    /// </summary>
    public bool EnableDependencyInjection
    {
        get
        {
            return C;
        }
        set
        {
            C = value;
        }
    }

    /// <summary>
    /// Checks if the container has registrations for the given type.
    /// </summary>
    /// <param name="serviceTypes">The types to check if there are any registrations for.</param>
    /// <returns>True if the container can instantiate all the types, False otherwise.</returns>
    /// <remarks>
    /// <para>
    /// If H returns false for one or more types the container does not have a registration
    /// for the type.
    /// </para>
    /// <para>
    /// Note that H will also return false in the case that the container is capable of resolving
    /// a specific type, if the tag is provided with a value other then null.
    /// </para>
    /// </remarks>
    public bool H(params System.Type[] serviceTypes)
    {
        UKA.Q(serviceTypes);

        lock (V)
        {
            // Stops at the first type with no default-tag registration. An empty array returns
            // true.
            foreach (System.Type t in serviceTypes)
            {
                if (!G(t))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Checks if the container has a service registered for the service of the given type and the default tag.
    /// </summary>
    /// <param name="serviceType">The service type to check registrations for.</param>
    /// <returns>True if the container can resolve services of the given type and tag, False otherwise.</returns>
    public bool G(Type serviceType)
    {
        return this.G(serviceType, null);
    }

    /// <summary>
    /// Checks if the container has a service registered for the service of the given type and tag.
    /// </summary>
    /// <param name="serviceType">The service type to check registrations for.</param>
    /// <param name="tag">The tag that was used to register the service.</param>
    /// <returns>True if the container can resolve services of the given type and tag, False otherwise.</returns>
    public bool G(Type serviceType, object tag)
    {
        UKA.Q(BVI.I(488590), serviceType);

        // A null tag is the default tag used by the one-argument overloads.
        ERA entry = new ERA(serviceType, tag);

        lock (V)
        {
            if (X.ContainsKey(entry))
            {
                // we have an instance registered
                return true;
            }

            if (N.ContainsKey(entry))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Checks if the container has a service registered for the service of the given type and with the default tag value.
    /// </summary>
    /// <param name="serviceType">The service type to check registrations for.</param>
    /// <returns>True if the container has a singleton registration for the given type, False otherwise.</returns>
    public bool R(Type serviceType)
    {
        return this.R(serviceType, null);
    }

    /// <summary>
    /// Checks if the container has a singleton service registered for the service of the given type and tag.
    /// </summary>
    /// <param name="serviceType">The service type to check registrations for.</param>
    /// <param name="tag">The tag that was used to register the service.</param>
    /// <returns>True if the container can resolve services of the given type and tag, False otherwise.</returns>
    public bool R(Type serviceType, object tag)
    {
        ERA entry = new ERA(serviceType, tag);

        lock (V)
        {
            // Entries in X always come from W, which marks them Singleton.
            if (X.ContainsKey(entry))
            {
                LRA e = X[entry];
                if (e != null)
                {
                    return e.RegistrationType == RegistrationType.Singleton;
                }
            }

            if (N.ContainsKey(entry))
            {
                HRA registration = N[entry];
                if (registration != null)
                {
                    return registration.RegistrationType == RegistrationType.Singleton;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Registers an instance to be returned from the container when
    /// serving instances of the given service type and given tag.
    /// </summary>
    /// <typeparam name="TService">The service type</typeparam>
    /// <param name="instance">The instance to register.</param>
    /// <param name="tag">The tag to be used when retrieving the service.</param>
    public void W<TService>(TService instance, object tag)
    {
        UKA.Q(BVI.I(122721), instance);

        // The instance is registered under TService, which may differ from its runtime type.
        this.W(typeof(TService), instance, tag);
    }

    /// <summary>
    /// Registers an instance to be returned from the container when
    /// serving instances of the given service type and given tag.
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <param name="instance">The instance to register.</param>
    /// <param name="tag">The tag to be used when retrieving the service.</param>
    public void W(Type serviceType, object instance, object tag)
    {
        this.W(serviceType, instance, tag, this);
    }

    /// <summary>
    /// Registers an instance to be returned from the container when
    /// serving instances of the given service type and given tag.
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <param name="instance">The instance to register.</param>
    /// <param name="tag">The tag to be used when retrieving the service.</param>
    /// <param name="originalContainer">The original container.</param>
    public void W(Type serviceType, object instance, object tag, object originalContainer)
    {
        UKA.Q(BVI.I(488590), serviceType);
        UKA.Q(BVI.I(122721), instance);
        UKA.Q(BVI.I(488555), originalContainer);

        Type concreteType = instance.GetType();

        // Records the runtime type of instance, not serviceType, as the implementing type.
        HRA entry = new HRA(serviceType, concreteType, tag, RegistrationType.Singleton, originalContainer);

        lock (V)
        {
            ERA key = new ERA(serviceType, tag);
            // Unlike T, this overwrites an existing registration for the key without checking.
            this.X[key] = new LRA(serviceType, instance, RegistrationType.Singleton, tag, originalContainer);
            this.N[key] = entry;
        }
    }

    /// <summary>
    /// Registers a type to be constructed and returned as an instance that implements
    /// the service type that has been requested.
    /// </summary>
    /// <typeparam name="TService">The service type</typeparam>
    /// <typeparam name="TConcrete">The concrete type that implements the service</typeparam>
    /// <param name="tag">The tag to be used when retrieving the service.</param>
    /// <param name="registrationType">Type of the registration.</param>
    public void T<TService, TConcrete>(object tag, RegistrationType registrationType) where TConcrete : TService
    {
        this.T<TService, TConcrete>(tag, registrationType, false);
    }

    /// <summary>
    /// Registers a type to be constructed and returned as an instance that implements
    /// the service type that has been requested.
    /// </summary>
    /// <typeparam name="TService">The service type</typeparam>
    /// <typeparam name="TConcrete">The concrete type that implements the service</typeparam>
    /// <param name="tag">The tag to be used when retrieving the service.</param>
    /// <param name="registrationType">Type of the registration.</param>
    /// <param name="bypassExistingCheck">Whether or not to bypass the check for existing instances.</param>
    public void T<TService, TConcrete>(object tag, RegistrationType registrationType, bool bypassExistingCheck) where TConcrete : TService
    {
        this.T(typeof(TService), typeof(TConcrete), tag, registrationType, bypassExistingCheck, this);
    }

    /// <summary>
    /// Registers a type to be constructed and returned as an instance that implements
    /// the service type that has been requested.
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <param name="concreteType">The concrete type that implements the service</param>
    /// <param name="tag">The tag to be used when retrieving the service.</param>
    /// <param name="registrationType">Type of the registration.</param>
    /// <param name="bypassExistingCheck">Whether or not to bypass the check for existing instances.</param>
    /// <param name="originalContainer">The original container.</param>
    public void T(Type serviceType, Type concreteType, object tag, RegistrationType registrationType, bool bypassExistingCheck, object originalContainer)
    {
        UKA.Q(BVI.I(488590), serviceType);
        UKA.Q(BVI.I(488613), concreteType);

        ERA key = new ERA(serviceType, tag);

        lock (V)
        {
            // Without bypassExistingCheck, the first registration for a key wins and later calls
            // return silently. With it, any stored instance is dropped so the next J builds the
            // new concrete type.
            if (this.G(serviceType, tag))
            {
                if (!bypassExistingCheck)
                {
                    return;
                }
                else if (this.X.ContainsKey(key))
                {
                    bool b = this.X.Remove(key);
                }
            }
            this.N[key] = new HRA(serviceType, concreteType, tag, registrationType, originalContainer);
        }
    }

    /// <summary>
    /// Forces all registrations that is marked with ServiceAttribute to be registered,
    /// bypassing existing checks.
    /// </summary>
    public void Y()
    {
        Y(AWA.AQ);
    }

    /// <summary>
    /// Forces all registrations that is marked with ServiceAttribute to be registered,
    /// bypassing existing checks.
    /// </summary>
    /// <param name="types">The types from which to read services.</param>
    public void Y(IEnumerable<Type> types)
    {
        // T takes V again, which is allowed because Monitor locks are re-entrant on the same
        // thread.
        lock (V)
        {

            // Types without an ORA attribute are dropped.
            List<DNI<Type,ORA>> registrations = types
                                  .Select(x => new KNI<Type, ORA>(x, LYA.Q<ORA>(x)))
                                  .Where(x => x.attr != null)
                                  .Select(x => new DNI<Type, ORA>(x.type, x.attr))
                                  .ToList();

            foreach (DNI<Type,ORA> x in registrations)
            {
                // Passing true lets attribute registrations replace existing ones and discard
                // their stored instances. When two types share a service type and tag, the later
                // one in the sequence wins.
                this.T(x.AttributeInstance.ServiceType, x.Type, x.AttributeInstance.Tag, x.AttributeInstance.RegistrationType, true, this);
            }
        }
    }

    /// <summary>
    /// Removes the registration for the given service type and with the default tag value
    /// </summary>
    /// <param name="serviceType">The service type</param>
    public void D(Type serviceType)
    {
        this.D(serviceType, null);
    }

    /// <summary>
    /// Removes the registration for the given service type and tag
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <param name="tag">The tag that was used to register the service.</param>
    public void D(Type serviceType, object tag)
    {
        UKA.Q(BVI.I(488590), serviceType);

        lock (V)
        {
            ERA entry = new ERA(serviceType, tag);
            // Only the stored instance is dropped. The type registration in N stays, so G still
            // reports the type and J constructs a new instance on the next call.
            if (X.ContainsKey(entry))
            {
                bool bResult = X.Remove(entry);
            }
        }
    }

    /// <summary>
    /// Returns an instance based on a registration for the given service Type and
    /// with the default tag.
    /// </summary>
    /// <typeparam name="TService">The service type</typeparam>
    /// <returns>The instance</returns>
    public TService J<TService>()
    {
        return (TService)this.J(typeof(TService));
    }

    /// <summary>
    /// Returns an instance based on a registration for the given service Type and tag.
    /// </summary>
    /// <typeparam name="TService">The service type</typeparam>
    /// <param name="tag">The tag that was used to register the service.</param>
    /// <returns>The instance</returns>
    public TService J<TService>(object tag)
    {
        return (TService)this.J(typeof(TService), tag);
    }

    /// <summary>
    /// Returns an instance based on a registration for the given service Type and
    /// with the default tag.
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <returns>The instance</returns>
    public object J(Type serviceType)
    {
        return this.J(serviceType, null);
    }

    /// <summary>
    /// Returns an instance based on a registration for the given service Type and tag.
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <param name="tag">The tag that was used to register the service.</param>
    /// <returns>The instance, or <c>null</c> when the type cannot be resolved.</returns>
    public object J(Type serviceType, object tag)
    {
        UKA.Q(BVI.I(488590), serviceType);

        HRA registration = null;
        ERA entry = new ERA(serviceType, tag);

        lock (V)
        {
            // An unresolvable type yields null rather than an exception. J<TService> then casts
            // that null, which throws for a value-type TService.
            if (!G(serviceType, tag))
            {
                TRA error = TRA.QQ("Unable to resolve type: {0}", serviceType.Name);
                return null;
            }

            // we have an instance registration in store
            if (X.ContainsKey(entry))
            {
                // A registered instance takes precedence over the type registration for the same
                // key.
                LRA x = X[entry];
                if (x != null)
                {
                    return x.ImplementingInstance;
                }
            }


            // G succeeded and X had no usable entry, so the key is expected in N.
            registration = N[entry];
        }

        // A registration made through T with a different originalContainer ends in
        // NotSupportedException here. Construction happens after the lock is released.
        if (registration.OriginalContainer.Equals(this))
        {
            var result = this.QQ((registration.ImplementingType));


            if (result != null)
            {
                // Only singleton registrations are stored as instances, so later J calls return
                // that same object through X. Per-call registrations construct a new instance
                // every time. A null result is not stored, so construction is retried on the next
                // call.
                if (R(serviceType, tag))
                {
                    lock (V)
                    {
                        LRA existing;
                        if (X.TryGetValue(entry, out existing) && existing != null)
                        {
                            return existing.ImplementingInstance;
                        }
                        W(serviceType, result, tag, this);
                    }
                }
            }
            return result;
        }
        else
        {
            // a registration moved between containers is a programming error.
            throw new NotSupportedException("A registration has been moved between containers. This should not happen - check your code!");
        }
    }

    /// <summary>
    /// Returns a sequence of instances registered for the given service Types.
    /// </summary>
    /// <remarks>
    /// Important note: Currently supports and ignores default tag; does not know how to resolve when multiple types have been registered for the same type with different tags.
    /// </remarks>
    /// <param name="serviceTypes">The service types to resolve</param>
    /// <returns>The sequence of instances.</returns>
    public IEnumerable<object> MQ(params Type[] serviceTypes)
    {
        UKA.Q(serviceTypes);

        List<object> instances = new List<object>();

        lock (V)
        {
            foreach (Type serviceType in serviceTypes)
            {
                // Each type is resolved with the default tag only. An unresolvable type adds a
                // null, so the result always holds one entry per requested type, in order.
                instances.Add(this.J(serviceType));
            }
            return instances;
        }
    }

    private object QQ(Type type)
    {
        if (EnableDependencyInjection)
        {
            // Let Activator class do the constructor injection for us.
            return CSA.cs_.AQ(type, true);
        }
        else
        {
            // Requires a public parameterless constructor; otherwise Activator.CreateInstance
            // throws MissingMethodException.
            return Activator.CreateInstance(type);
        }
    }
}
