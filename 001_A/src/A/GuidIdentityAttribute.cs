/*
 * Tags classes or interfaces with a Guid and an optional name, any number per type; every
 * constructor chains to the two-argument one, which checks the id text.
 */
using System;

namespace A {
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface
		, Inherited = false, AllowMultiple = true)]
	sealed class GuidIdentityAttribute : Attribute {
		public GuidIdentityAttribute() : this(string.Empty) {
		}

		/// <summary>
		/// Name is left null when only the id is given.
		/// </summary>
		public GuidIdentityAttribute(string id) : this(id, null) {
		}

		public GuidIdentityAttribute(string id, string name) {
			if (string.IsNullOrEmpty(id)) {
				throw new ArgumentNullException(XMO.W(108003), XMO.W(219771));
			}

			Guid parsed;
			// Non-empty text that is not a valid Guid gets ArgumentException instead.
			if (!Guid.TryParse(id, out parsed)) {
				throw new ArgumentException(XMO.W(219806));
			}

			ID = parsed;
			Name = name;
		}

		public Guid ID {
			get;
			private set;
		}

		public string Name {
			get;
			private set;
		}
	}
}
