using System;

namespace Pelvedor
{
    /// <summary>
    /// provides a declarative means for self-registering types using the service containers Register functionality.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    sealed class ServiceRegistrationAttribute : Attribute
    {
        /// <summary>
        /// Defaults to no tag and Singleton registration.
        /// </summary>
        public ServiceRegistrationAttribute(Type ServiceType)
            : this(ServiceType, (object)null)
        { }
        public ServiceRegistrationAttribute(Type ServiceType, object Tag)
            : this(ServiceType, Pelvedor.IoC.RegistrationType.Singleton, Tag)
        { }

        /// <summary>
        /// AutoRegister registers the decorated class as the implementation of ServiceType under
        /// Tag. It always forces, replacing any existing entry for that key.
        /// </summary>
        public ServiceRegistrationAttribute(Type ServiceType, Pelvedor.IoC.RegistrationType RegistrationType, object Tag)
        {
            VQG.Z(QRM.X(489841), (object)ServiceType);
            this.ServiceType = ServiceType;
            this.RegistrationType = RegistrationType;
            this.Tag = Tag;
        }

        /// <summary>
        /// The ServiceType is the type that the IOC container will recognize, and constructed when asked.
        /// </summary>
        internal Type ServiceType { get; private set; }

        internal Pelvedor.IoC.RegistrationType RegistrationType { get; private set; }

        /// <summary>
        /// The container supports assiging a Tag or Key to a type registration, so that the requests can be tailored.
        /// </summary>
        internal object Tag { get; private set; }
       
    }
}
