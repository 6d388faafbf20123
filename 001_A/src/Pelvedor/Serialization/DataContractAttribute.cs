using System;

namespace Pelvedor.Serialization
{
	/// <summary>
	/// Marks a class whose members are stored by the serializer (Tasks.Janitor.Task); AllMembers takes every
	/// public field. Marker attribute only, as <see cref="Pelvedor.PreserveAttribute"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
	sealed class DataContractAttribute : Attribute
	{
		public bool AllMembers { get; set; }
	}
}
