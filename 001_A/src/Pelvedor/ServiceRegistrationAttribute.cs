/*
 * Marks a class for AutoRegister and names the service type it provides, with an optional
 * registration type and tag.
 */
using System;
using A;

namespace Pelvedor
{
    /// <summary>
    /// provides a declarative means for self-registering types using the service containers Register functionality.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    sealed class ServiceRegistrationAttribute : Pelvedor.IoC.ServiceRegistrationAttribute
    {
        public ServiceRegistrationAttribute(Type ServiceType)
            : this(ServiceType, null)
        { }
        /// <summary>
        /// When no registration type is given, Singleton is used; when no tag is given, the tag is
        /// null.
        /// </summary>
        public ServiceRegistrationAttribute(Type ServiceType, object Tag)
            : this(ServiceType, Pelvedor.IoC.RegistrationType.Singleton, Tag)
        { }

        public ServiceRegistrationAttribute(Type ServiceType, Pelvedor.IoC.RegistrationType RegistrationType)
            : this(ServiceType, RegistrationType, null)
        { }

        public ServiceRegistrationAttribute(Type ServiceType, Pelvedor.IoC.RegistrationType RegistrationType, object Tag)
            : base(ServiceType, RegistrationType, Tag)
        {
            // ServiceType is checked only after the base constructor has already received it.
            Arg.NotNull(QRM.X(489841), ServiceType);
        }
    }
}
