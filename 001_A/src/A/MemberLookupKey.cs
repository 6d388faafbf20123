/*
 * Identifies a member lookup by target type, OTI options, binding flags, a set of attribute types
 * and an ordered list of extra types, so equal requests can share one entry in a hash-based
 * collection. The constructors fix the first three parts. The fluent With methods add to the lists
 * on the same instance and return it, so a key must be fully built before it is stored or looked
 * up, because later calls change both its hash and its equality.
 */
using System;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Linq;

namespace A 
{
    internal sealed class MemberLookupKey 
    {
        private readonly Type targetType; 
        private readonly BindingFlags bindingFlags; 
        private readonly OTI options; 
        private Collection<Type> attributeTypes; 
        private Collection<Type> additionalTypes; 
        private MemberLookupKey() 
        { 
            attributeTypes = new Collection<Type>();
            additionalTypes = new Collection<Type>();
        }
        /// <summary>
        /// This form leaves bindingFlags at zero, so the key never equals one built with non-zero
        /// flags.
        /// </summary>
        public MemberLookupKey(Type type, OTI options) 
            : this() 
        { 
            BHI.Q(@"type", type); 
            this.targetType = type; 
            this.options = options; 
        }
        public MemberLookupKey(Type type, OTI options, BindingFlags bindingFlags) 
            : this(type, options) 
        { 
            this.bindingFlags = bindingFlags; 
        }
        internal MemberLookupKey WithAttribute(Type attributeType) 
        { 
            BHI.Q(@"attribute", attributeType); 
            BHI.G(@"attribute", attributeType, typeof(Attribute)); 
            // Skipping duplicates keeps attributeTypes a set, which the count-plus-containment
            // test in Equals relies on.
            if(!this.attributeTypes.Contains(attributeType)) 
            { 
                this.attributeTypes.Add(attributeType); 
            } 
            return this; 
        }
        internal MemberLookupKey WithAttribute(params Type[] attributeTypes) 
        { 
            object[] 
            items = attributeTypes; 
            BHI.Q(items); 
            foreach (Type 
                attributeType in attributeTypes) 
            { 
                this.WithAttribute(attributeType); 
            } 
            return this; 
        }
        internal MemberLookupKey WithType(Type type) 
        { 
            BHI.Q(@"attribute", type); 
            // Unlike attributes, duplicates are kept here and order matters, since Equals compares
            // this list with SequenceEqual.
            this.additionalTypes.Add(type); 
            return this; 
        }
        internal MemberLookupKey WithType(params Type[] types) 
        { 
            object[] 
            items = types; 
            BHI.Q(items); 
            foreach (Type 
                type in types) 
            { 
                this.WithType(type); 
            } 
            return this; 
        }
        public override int GetHashCode() 
        { 
            // additionalTypes is left out of the hash, so keys that differ only there share a hash
            // but are still told apart by Equals.
            return this.targetType.GetHashCode() ^ options.GetHashCode() ^ bindingFlags.GetHashCode() ^ GetAttributeHash(); 
        }
        private int GetAttributeHash() 
        { 
            int 
            hash = 0; 
            foreach (Type 
                attributeType in this.attributeTypes) 
            { 
                // Summing makes the value independent of attribute order, matching the order-free
                // comparison in Equals.
                hash += attributeType.GetHashCode(); 
            } 
            return hash; 
        }
        public override bool Equals(Object obj) 
        { 
            MemberLookupKey other = obj as MemberLookupKey; 
            if(null == other) 
            { 
                return false; 
            } 
            return this.targetType == other.targetType && object.Equals(this.options, other.options) && this.bindingFlags == other.bindingFlags && 
                this.attributeTypes.Count == other.attributeTypes.Count && this.attributeTypes.All(other.attributeTypes.Contains) && 
                this.additionalTypes.SequenceEqual(other.additionalTypes); 
        }
    }
}
