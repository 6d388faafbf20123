using System;
using System.Diagnostics;

namespace Pelvedor.IoC
{
	/// <summary>
	/// Key for the locator's dictionaries: a service type plus an optional tag. The hash is
	/// computed once, in the constructor, and a null tag hashes as 0, so a tag whose own hash
	/// changes after construction would no longer find its entry.
	/// </summary>
	[DebuggerDisplay("ServiceInfo({Type},{Tag})")]
	internal sealed class ServiceInfo
	{
		internal Type Type { get; private set; }
		internal object Tag { get; private set; }
		internal int HashCode { get; private set; }

		private ServiceInfo()
		{
		}

		public ServiceInfo(Type serviceType, object tag) : this()
		{
			Arg.NotNull("serviceType", serviceType);

			Type = serviceType;
			Tag = tag;

			CalculateHashCode();
		}

		private void CalculateHashCode()
		{
			if (Tag != null)
			{
				HashCode = HashHelper.CombineHash(Type.GetHashCode(), Tag.GetHashCode());
			}
			else
			{
				HashCode = HashHelper.CombineHash(Type.GetHashCode(), 0);
			}
		}

		public override int GetHashCode()
		{
			return HashCode;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			var instanceInfo = obj as ServiceInfo;

			if (instanceInfo == null)
			{
				return false;
			}

			// Comparing the cached hashes first rejects most unequal keys cheaply; object.Equals
			// then treats two null tags as equal.
			return HashCode.Equals(instanceInfo.HashCode) && Type == instanceInfo.Type && object.Equals(Tag, instanceInfo.Tag);
		}
	}
}
