/*
 * Serves as a dictionary-style key for serialization settings, built from a type and a naming
 * strategy, optionally a property mask, and then chained Include and Exclude calls. GetHashCode
 * XORs the type, strategy and mask hashes with the sum of the included types' hashes. Equals
 * compares every setting and treats both attribute lists as unordered sets. Because the hash
 * depends on the included types, Include calls made after an instance is stored as a key change
 * its hash.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using A;

namespace Pond.Shared.CACHE {
    /// <summary>
    /// Key object for serialization settings: two instances compare equal when their type, naming
    /// strategy, property mask and included and excluded attribute types match.
    /// </summary>
    internal sealed class CommandStructure {
        private readonly Type _objectType;

        /// <summary>
        /// Stays zero, meaning no flags, when the two-argument constructor is used, and zero
        /// compares and hashes like any other mask.
        /// </summary>
        private readonly BindingFlags _propertyMask;
        private readonly JAL _namingStrategy;
        private Collection<Type> _include;
        private Collection<Type> _exclude;

        public CommandStructure(Type objectType, JAL namingStrategy) {
            _include = new Collection<Type>();
            _exclude = new Collection<Type>();

            CJL.H(GPO.O(85898), objectType);

            _objectType = objectType;
            _namingStrategy = namingStrategy;
        }

        public CommandStructure(Type objectType, JAL namingStrategy, BindingFlags propertyMask) : this(objectType, namingStrategy) {
            _propertyMask = propertyMask;
        }

        internal CommandStructure Include(Type attribute) {
            CJL.H(GPO.O(493497), attribute);
            CJL.Q(GPO.O(493497), attribute, typeof (Attribute));
            // Duplicates are skipped so each type adds its hash to the sum only once.
            if (!_include.Contains(attribute)) {
                _include.Add(attribute);
            }
            return this;
        }

        /// <summary>
        /// Each type goes through the single-type Include, so the same checks and duplicate
        /// skipping apply, and the instance is returned for chaining.
        /// </summary>
        internal CommandStructure Include(params Type[] attributes) {
            CJL.H(attributes);
            foreach (Type attribute in attributes) {
                Include(attribute);
            }
            return this;
        }

        /// <summary>
        /// Unlike Include, Exclude does not skip duplicates, and excluded types never enter the
        /// hash.
        /// </summary>
        internal CommandStructure Exclude(Type attribute) {
            CJL.H(GPO.O(493524), attribute);
            _exclude.Add(attribute);
            return this;
        }

        /// <summary>
        /// Each type goes through the single-type Exclude in order, and the instance is returned
        /// for chaining.
        /// </summary>
        internal CommandStructure Exclude(params Type[] attributes) {
            CJL.H(attributes);
            foreach (Type attribute in attributes) {
                Exclude(attribute);
            }
            return this;
        }

        public override int GetHashCode() {
            return _objectType.GetHashCode() ^ _namingStrategy.GetHashCode() ^ _propertyMask.GetHashCode() ^ _getHashCode();
        }

        private int _getHashCode() {
            // Addition is order-independent, so Include(a).Include(b) and Include(b).Include(a)
            // hash alike, which matches _sameTypes ignoring order. In C#'s default unchecked
            // context the sum wraps rather than throwing.
            int includes = 0;
            foreach (Type attribute in _include) {
                includes += attribute.GetHashCode();
            }
            return includes;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            // Equality compares every setting, so distinct settings with colliding hashes
            // stay distinct.
            CommandStructure other = obj as CommandStructure;
            if (other == null) {
                return false;
            }
            return _objectType == other._objectType
                && object.Equals(_namingStrategy, other._namingStrategy)
                && _propertyMask == other._propertyMask
                && _sameTypes(_include, other._include)
                && _sameTypes(_exclude, other._exclude);
        }

        /// <summary>
        /// Two-way containment makes this a set comparison: an exclude list of [A, A] equals [A],
        /// and [A, B] equals [B, A].
        /// </summary>
        private static bool _sameTypes(Collection<Type> a, Collection<Type> b) {
            foreach (Type t in a) {
                if (!b.Contains(t)) {
                    return false;
                }
            }
            foreach (Type t in b) {
                if (!a.Contains(t)) {
                    return false;
                }
            }
            return true;
        }
    }
}
