using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The members of <see cref="TypeSignature"/> under the names that MSI gives them.
	/// </summary>
	internal static class WSIExtensions
	{
		internal static TypeSignature V(this TypeSignature signature, params Type[] attributeTypes)
		{
			return signature.AddAttributes(attributeTypes);
		}

		internal static TypeSignature G(this TypeSignature signature, params Type[] parameterTypes)
		{
			return signature.AddParameters(parameterTypes);
		}
	}
}
