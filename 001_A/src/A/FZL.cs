using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace A
{
	internal sealed class FZL
	{
		private System.Collections.ObjectModel.Collection<Type> requiredTypes;
		private System.Collections.ObjectModel.Collection<Type> excludedTypes;
		private readonly BindingFlags bindingFlags;
		private readonly Pelvedor.SignatureType settings;
		private readonly Type targetType;

		private FZL()
		{
			requiredTypes = new System.Collections.ObjectModel.Collection<Type>();
			excludedTypes = new System.Collections.ObjectModel.Collection<Type>();
		}

		public FZL(Type type, Pelvedor.SignatureType settings)
			: this()
		{
			Pelvedor.Guard.NotNull(OJK.N(15063), type);
			this.targetType = type;
			this.settings = settings;
		}

		public FZL(Type type, Pelvedor.SignatureType settings, BindingFlags bindingFlags)
			: this(type, settings)
		{
			this.bindingFlags = bindingFlags;
		}

		/// <summary>
		/// Only Attribute types are accepted. Duplicates are ignored, so repeated calls do not
		/// change the hash.
		/// </summary>
		internal FZL X(Type type)
		{
			Pelvedor.Guard.NotNull(OJK.N(122432), type);
			Pelvedor.Arg.IsSubclassOfType(OJK.N(122432), type, typeof(System.Attribute));

			if (!this.requiredTypes.Contains(type))
			{
				this.requiredTypes.Add(type);
			}
			return this;
		}

		internal FZL X(params Type[] types)
		{
			object[] array = types;
			PEL.Q(array);

			foreach (Type type in types)
			{
				this.X(type);
			}
			return this;
		}

		/// <summary>
		/// Excluded types are not deduplicated, and they are not part of the hash, but equality
		/// compares them in order.
		/// </summary>
		internal FZL Y(Type type)
		{
			Pelvedor.Guard.NotNull(OJK.N(122459), type);

			this.excludedTypes.Add(type);
			return this;
		}

		internal FZL Y(params Type[] types)
		{
			object[] array = types;
			PEL.Q(array);

			foreach (Type type in types)
			{
				this.Y(type);
			}
			return this;
		}

		public override int GetHashCode()
		{
			// The required types are summed, so their order does not affect the hash.
			return this.targetType.GetHashCode() ^ this.settings.GetHashCode() ^ this.bindingFlags.GetHashCode() ^ this.GetRequiredTypesHashCode();
		}

		// Create the hash code based on the required attributes
		private int GetRequiredTypesHashCode()
		{
			int result = 0;
			foreach (Type type in requiredTypes)
			{
				result += type.GetHashCode();
			}
			return result;
		}

		/// <summary>
		/// Equality compares the same parts that feed the hash, and the excluded types; the order of
		/// the required types does not matter.
		/// </summary>
		public override bool Equals(object obj)
		{
			FZL other = obj as FZL;
			if (other == null)
			{
				return false;
			}

			return object.Equals(this.targetType, other.targetType) && this.settings == other.settings && this.bindingFlags == other.bindingFlags &&
				this.requiredTypes.Count == other.requiredTypes.Count && this.requiredTypes.All(other.requiredTypes.Contains) &&
				this.excludedTypes.SequenceEqual(other.excludedTypes);
		}


	}
}
