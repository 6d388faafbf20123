using System;
using A;

namespace Pelvedor.IoC
{
    /// <summary>
    /// Custom <see cref="Attribute"/> class to add properties to a service registration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ServiceAttribute : Attribute
    {
        /// <summary>
        /// Sets the <see cref="Type"/> of this instance.
        /// </summary>
        /// <param name="ServiceType">Sets the Type.</param>
        public ServiceAttribute(Type ServiceType) : this(ServiceType, null)
        {
        }

        /// <summary>
        /// Sets the <see cref="Type"/> and <see cref="Tag"/> of this instance.
        /// </summary>
        /// <param name="ServiceType">Sets the Type.</param>
        /// <param name="Tag">Sets the Tag.</param>
        public ServiceAttribute(Type ServiceType, object Tag) : this(ServiceType, Pelvedor.IoC.RegistrationType.Singleton, Tag)
        {
        }

        /// <summary>
        /// Sets the <see cref="Type"/>, <see cref="RegistrationType"/> and <see cref="Tag"/> of this instance.
        /// </summary>
        /// <param name="ServiceType">Sets the Type.</param>
        /// <param name="RegistrationType">Sets the <see cref="RegistrationType"/>.</param>
        /// <param name="Tag">Sets the Tag.</param>
        public ServiceAttribute(Type ServiceType, RegistrationType RegistrationType, object Tag)
        {
            // ServiceType must not be null. The shorter constructors pass it through unchanged,
            // register as Singleton and use a null Tag when none is given.
            Guard.NotNull("ServiceType", ServiceType);
            this.ServiceType = ServiceType;
            this.RegistrationType = RegistrationType;
            this.Tag = Tag;
        }
        
        /// <summary>
        /// Gets the type of this instance.
        /// </summary>
        internal Type ServiceType { get; private set; }

        /// <summary>
        /// Gets the <see cref="RegistrationType"/> of this instance.
        /// </summary>
        internal RegistrationType RegistrationType { get; private set; }

        /// <summary>
        /// Gets the tag of this instance.
        /// </summary>
        internal object Tag { get; private set; }
    }
}
