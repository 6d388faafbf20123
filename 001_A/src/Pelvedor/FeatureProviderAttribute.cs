using System;

namespace Pelvedor
{
	/// <summary>
	/// Names a block (by its widget id) that the marked feature provider (an <see cref="IFeatureProvider"/>) serves;
	/// a provider that serves several blocks carries one attribute per block.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	internal sealed class FeatureProviderAttribute : Attribute
	{
		/// <summary>
		/// The widget id of the block, as text (a Guid).
		/// </summary>
		public string Block { get; set; }
	}
}
