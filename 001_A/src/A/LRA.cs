namespace A;

#pragma warning disable CS1591

using System;
using Pelvedor.IoC;

/// <summary>
/// ServiceLocationRegistration encapsulates an entry in the ServiceContainer.
/// </summary>
internal sealed class LRA : Pelvedor.IoC.RegisteredServiceTypeInfo
{
    private object O;

    /// <summary>
    /// Initializes a new instance of the ServiceLocationRegistration class.
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <param name="implementingInstance">The implementing instance</param>
    /// <param name="registrationType">The registration type</param>
    /// <param name="tag">The registration-time tag</param>
    /// <param name="originalContainer">The original container</param>
    public LRA(Type serviceType, object implementingInstance, RegistrationType registrationType, object tag, object originalContainer) : base(serviceType, implementingInstance.GetType(), tag, registrationType, originalContainer)
    {
        // The base call reads implementingInstance.GetType(), so a null instance throws
        // NullReferenceException before this body runs. The setter is private, so the instance
        // stays fixed for the life of the registration.
        this.ImplementingInstance = implementingInstance;
    }

    /// <summary>
    /// Gets or sets the implementing instance of this registration.
    /// </summary>
    internal object ImplementingInstance
    {
        get
        {
            return O;
        }
        private set
        {
            O = value;
        }
    }
}
