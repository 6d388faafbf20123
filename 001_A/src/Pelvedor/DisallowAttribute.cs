using System;

namespace Pelvedor
{
	/// <summary>
	/// On a controller type: switches off a feature for the items below it. WidgetBase reads it
	/// from the parent item's controller; with <see cref="Class.AllowFavorites"/> the children
	/// offer no favorites.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class DisallowAttribute : Attribute
	{
		/// <summary>
		/// The features that can be switched off.
		/// </summary>
		internal enum Class
		{
			AllowFavorites,
		}

		public DisallowAttribute(Class type)
		{
			Type = type;
		}

		public Class Type { get; private set; }
	}
}
