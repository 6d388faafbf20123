using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// An object of the app's data model, known by its Id.
	/// </summary>
	internal interface IAMObject
	{
		/// <summary>
		/// No objects, for lists that have nothing to load.
		/// </summary>
		static readonly IAMObject[] EmptyArray = new IAMObject[0];

		Guid Id { get; }
	}
}
