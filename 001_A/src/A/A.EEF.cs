/*
 * Declares an attribute, repeatable on classes and interfaces and not inherited, that holds a Guid
 * parsed from a required id string and an optional name.
 */
namespace A
{
	[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
	internal sealed class EEF : System.Attribute
	{
		public EEF() : this(string.Empty, null)
		{
		}

		public EEF(string id) : this(id, null)
		{
		}

		public EEF(string id, string name)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new System.ArgumentNullException(XVA.G(108037), XVA.G(219805));
			}

			System.Guid guid;
			// Text that is not in a Guid format throws here, so ID is only set from a successful
			// parse.
			if (!System.Guid.TryParse(id, out guid))
			{
				throw new System.ArgumentException(XVA.G(219840));
			}

			ID = guid;
			Name = name;
		}

		public System.Guid ID { get; private set; }

		public string Name { get; private set; }
	}
}
