// WSI is the name that MSI (a copy of Pelvedor.TypeRepository) gives to the key of its reflection caches: the
// alias makes both names one class, Pelvedor.TypeSignature. The copy calls AddAttributes V and AddParameters G.
global using WSI = Pelvedor.TypeSignature;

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
