using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Pelvedor
{
    /// <summary>
    /// Signature of a type representing the type, interface or delegate
    /// along with optional attributes and parameter types.
    /// </summary>
    /// <remarks>
    /// A <see cref="TypeSignature"/> instance essentially represents a key for a reflected
    /// delegate and the key consists of a type and an optional set of attributes and
    /// parameters. The attributes and argument types need to be declared in the same order
    /// as they will eventually be applied to enable parameter-based overload resolution.
    /// </remarks>
    internal sealed class TypeSignature
    {
        private readonly Type type;
        private readonly BindingFlags bindingFlags;
        private readonly SignatureType signatureType;
        private Collection<Type> attributes;
        private Collection<Type> parameterTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSignature"/> class.
        /// </summary>
        private TypeSignature()
        {
            this.attributes = new Collection<Type>();
            this.parameterTypes = new Collection<Type>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSignature"/> class using the specified type.
        /// </summary>
        /// <param name="type"><see cref="Type"/> to create a signature for.</param>
        public TypeSignature(Type type, SignatureType signatureType) : this()
        {
            Arg.NotNull("type", type);

            this.type = type;
            this.signatureType = signatureType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeSignature"/> class using the specified type.
        /// </summary>
        /// <param name="type"><see cref="Type"/> to create a signature for.</param>
        public TypeSignature(Type type, SignatureType signatureType, BindingFlags bindingFlags) : this(type, signatureType)
        {
            this.bindingFlags = bindingFlags;
        }
        
        /// <summary>
        /// Adds an attribute to the instance.
        /// </summary>
        /// <param name="attributeType">Attribute <see cref="Type"/> to add.</param>
        /// <returns>Returns the current <see cref="TypeSignature"/> instance.</returns>
        internal TypeSignature AddAttribute(Type attributeType)
        {
            Arg.NotNull("attributeType", attributeType);
            Arg.IsSubclassOfType("attributeType", attributeType, typeof(Attribute));

            // Ignore an added type if it is already contained.

            if (!this.attributes.Contains(attributeType))
            {
                this.attributes.Add(attributeType);
            }

            return this;
        }

        /// <summary>
        /// Adds multiple attributes to the instance.
        /// </summary>
        /// <param name="attributeTypes">Attribute <see cref="Type"/> to add.</param>
        /// <returns>Returns the current <see cref="TypeSignature"/> instance.</returns>
        internal TypeSignature AddAttributes(params Type[] attributeTypes)
        {
            Arg.NotNull(attributeTypes);

            foreach (var attributeType in attributeTypes)
            {
                this.AddAttribute(attributeType);
            }

            return this;
        }

        /// <summary>
        /// Adds a parameter type to the instance.
        /// </summary>
        /// <param name="parameterType">Parameter <see cref="Type"/> to add.</param>
        /// <returns>Returns the current <see cref="TypeSignature"/> instance.</returns>
        internal TypeSignature AddParameter(Type parameterType)
        {
            Arg.NotNull("parameterType", parameterType);

            this.parameterTypes.Add(parameterType);

            return this;
        }

        /// <summary>
        /// Adds multiple parameter types to the instance.
        /// </summary>
        /// <param name="parameterTypes">Parameter <see cref="Type"/> to add.</param>
        /// <returns>Returns the current <see cref="TypeSignature"/> instance.</returns>
        internal TypeSignature AddParameters(params Type[] parameterTypes)
        {
            Arg.NotNull(parameterTypes);

            foreach (var parameterType in parameterTypes)
            {
                AddParameter(parameterType);
            }

            return this;
        }

        private int GetAttributesHashCode()
        {
            var hash = 0;

            // Aggregate the hashcode values but do not use XOR because it cancels out
            // duplicate values.

            foreach (var type in this.attributes)
            {
                hash += type.GetHashCode();
            }

            return hash;
        }

        /// <summary>
        /// Serves as a hash function for a particular type; signatures that are equal give the same hash.
        /// </summary>
        /// <returns>A hash code for the current <see cref="TypeSignature"/>.</returns>
        public override int GetHashCode()
        {
            return this.type.GetHashCode() ^ this.signatureType.GetHashCode() ^ this.bindingFlags.GetHashCode() ^ this.GetAttributesHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        public override bool Equals(object obj)
        {
            if (!(obj is TypeSignature other))
            {
                return false;
            }

            return this.type == other.type && this.signatureType == other.signatureType && this.bindingFlags == other.bindingFlags &&
                this.attributes.Count == other.attributes.Count && this.attributes.All(other.attributes.Contains) &&
                this.parameterTypes.SequenceEqual(other.parameterTypes);
        }
    }
}
