using System;
using System.Diagnostics;

namespace Pelvedor.Droid
{
	/// <summary>
	/// Misc service resolver
	/// </summary>
    public partial class Service
    {
		#region Service Info

		/// <summary>
		/// Service info type
		/// </summary>
		[DebuggerDisplay("ServiceInfo({Type},{Tag})")]
		internal sealed class ServiceInfo
		{
			private ServiceInfo()
			{
			}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="type">Service type</param>
			/// <param name="tag">Optional tag</param>
			public ServiceInfo(Type type, object tag) : this()
			{
				// The hash calculation calls Type.GetHashCode, so type must be non-null.
				Guard.NotNull(nameof(type) + " != null", type);
				this.Type = type;
				this.Tag = tag;
				// Runs last because it reads Type and Tag; the result stays fixed afterwards.
				this.CreateHashCode();
			}

			/// <summary>
			/// Gets a type
			/// </summary>
			internal Type Type { get; private set; }

			/// <summary>
			/// Gets a tag
			/// </summary>
			internal object Tag { get; private set; }

			/// <summary>
			/// Gets a hash code
			/// </summary>
			internal int HashCode { get; private set; }

			/// <summary>
			/// Initialize HashCode property
			/// </summary>
			private void CreateHashCode()
			{
				if (this.Tag != null)
				{
					this.HashCode = HashHelper.CombineHash(new[] { this.Type.GetHashCode(), this.Tag.GetHashCode() });
					return;
				}

				// A null tag contributes 0 in place of its hash code.
				this.HashCode = HashHelper.CombineHash(new[] { this.Type.GetHashCode(), 0 });
			}

			/// <summary>
			/// As Object override
			/// </summary>
			/// <returns>Hash code</returns>
			public override int GetHashCode()
			{
				return this.HashCode;
			}

			/// <summary>
			/// As Object override
			/// </summary>
			/// <param name="obj">Other object</param>
			/// <returns>true if equal</returns>
			public override bool Equals(object obj)
			{
				if (obj == null)
				{
					return false;
				}

				ServiceInfo other = obj as ServiceInfo;

				if (other == null)
				{
					return false;
				}

				return this.HashCode.Equals(other.HashCode) && this.Type == other.Type && object.Equals(this.Tag, other.Tag);
			}
		}

		#endregion
	}
}
