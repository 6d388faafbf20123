using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;

namespace A
{
	/// <summary>
	/// DelegateKey利用。型、メソッド種別、BindingFlags、登録したPropertiesからハッシュ値を求める。
	/// </summary>
	internal sealed class HYA
    {
        /// <summary>
        /// DelegateKey same hash key required Properties.
        /// </summary>
        private Collection<Type> Properties { get; set; }

        /// <summary>
        /// DelegateKey same hash key required Methods.
        /// </summary>
        private Collection<Type> Methods { get; set; }

        /// <summary>
        /// DelegateKey same hash key required Type.
        /// </summary>
        private readonly Type type;

        /// <summary>
        /// DelegateKey same hash key required.
        /// </summary>
        private readonly BindingFlags propertyFlags;

        /// <summary>
        /// MethodのDelegateKeyパターン.
        /// </summary>
        private readonly Pelvedor.SignatureType delegateMethod;

        
        /// <summary>
        /// プライベートインスタンス構築子.システム標準のインスタンス構築抑止.
        /// </summary>
        private HYA()
        {
            this.Properties = new Collection<Type>();
            this.Methods = new Collection<Type>();
        }

        /// <summary>
        /// インスタンス構築子.
        /// </summary>
        /// <param name="type">DelegateKey same hash key required Type.</param>
        /// <param name="method">The delegate method type</param>
        public HYA(Type type, Pelvedor.SignatureType method) :
            this()
        {
            // Only type is passed to this check; method is stored without one.
            Pelvedor.Guard.NotNull("HYA#ctor(HDA, GDA)の validate指定は type:{0}", type);

            // type and delegateMethod are read unguarded by GetHashCode, so a null type there
            // throws NullReferenceException.
            this.type = type;
            this.delegateMethod = method;
        }

        /// <summary>
        /// インスタンス構築子.
        /// </summary>
        /// <param name="type">DelegateKey same hash key required Type.</param>
        /// <param name="method">The delegate method type</param>
        /// <param name="propertyFlags">DelegateKey same hash key required propertyFlags.</param>
        public HYA(Type type, Pelvedor.SignatureType method, BindingFlags propertyFlags) :
            this(type, method)
        {
            // When the two-argument constructor is used, propertyFlags stays at its default of
            // zero.
            this.propertyFlags = propertyFlags;
        }


        #region To

        internal HYA C(Type property)
        {
            Pelvedor.Guard.NotNull("HYA#TO(property)の property指定は property:{0}", property);
            Pelvedor.Arg.IsSubclassOfType("HYA#TO(property)の property指定は property:{0}", property, typeof(Attribute));

            // Duplicates are dropped so that registering the same type twice does not change the
            // summed hash.
            if (!this.Properties.Contains(property))
            {
                this.Properties.Add(property);
            }

            return this;
        }

        /// <summary>
        /// Each element goes through the single-type overload, so duplicates within the array are
        /// also dropped.
        /// </summary>
        internal HYA C(params Type[] properties)
        {
            YEA.J(properties);

            foreach (var property in properties)
            {
                this.C(property);
            }

            return this;
        }

        
        internal HYA G(Type method)
        {
            Pelvedor.Guard.NotNull("HYA#FO(method)の method指定は method:{0}", method);
            
            // Unlike C, duplicates are kept here; Methods never feeds into GetHashCode or Equals,
            // so it does not affect the key.
            this.Methods.Add(method);

            return this;
        }

        internal HYA G(params Type[] methods)
        {
            YEA.J(methods);

            foreach (var method in methods)
            {
                this.G(method);
            }

            return this;
        }


        
        #endregion To


        public override int GetHashCode()
        {
            // XOR of four parts: two HYA instances that differ only in which part carries a given
            // bit pattern can collide.
            return this.type.GetHashCode() ^ this.delegateMethod.GetHashCode() ^  this.propertyFlags.GetHashCode() ^ 
                this.GetPropertyMethodHashCode();
        }

        /// <summary>
        /// Only Properties is summed, so registration order does not matter; for example, adding A
        /// then B gives the same result as B then A.
        /// </summary>
        private int GetPropertyMethodHashCode()
        {
            var result = 0;

            foreach (var property in this.Properties)
            {
                // The addition is unchecked by default, so a large sum wraps around instead of
                // throwing.
                result = result + property.GetHashCode();
            }



            return result;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Equality compares the same parts that feed GetHashCode; Properties order does not matter.
            var other = obj as HYA;
            if (other == null)
            {
                return false;
            }

            return object.Equals(this.type, other.type) && object.Equals(this.delegateMethod, other.delegateMethod) &&
                this.propertyFlags == other.propertyFlags && this.Properties.Count == other.Properties.Count &&
                this.Properties.All(other.Properties.Contains);
        }
    }
}
