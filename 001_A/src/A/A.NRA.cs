using System.Xml.Serialization;
using Pelvedor;


namespace A
{
	/// <typeparam name="TId">The request's ID type.</typeparam>
	internal interface IRequestHolder<TId>
	{
		/// <summary>
		/// The client that called for this call.
		/// </summary>
		IRequest<TId> Request { get; set; }
	}
}
