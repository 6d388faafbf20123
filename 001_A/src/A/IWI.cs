using Pelvedor;
using Pelvedor.IoC;
using System;

namespace A
{
    /// <summary>
    /// Marks a class for service registration; one per class, not inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    internal sealed class IWI : Attribute
    {
        /// <summary>
        /// Registers using the type as the service.
        /// </summary>
        public IWI(Type serviceType) : this(serviceType, null) { }
        /// <summary>
        /// Registers using the type as the service and allows passing in additional <paramref name="tag" /> data.
        /// </summary>
        public IWI(Type serviceType, Object tag) : this(serviceType, RegistrationType.Singleton, tag) { }
        /// <summary>
        /// Registers using the type as the service and allows defining a tag and registration type.
        /// </summary>
        public IWI(Type serviceType, RegistrationType registrationType, Object tag)
        {
            // A null service type is rejected; the other constructors end here as well.
            Guard.NotNull(WEB.U(488832), serviceType);

            // Values are fixed at construction; the setters are private.
            ServiceType = serviceType;
            RegistrationType = registrationType;
            Tag = tag;
        }

        internal Type ServiceType { get; private set; }
        internal RegistrationType RegistrationType { get; private set; }
        internal Object Tag { get; private set; }
    }
}
