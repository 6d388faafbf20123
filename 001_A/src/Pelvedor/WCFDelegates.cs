/*
 * Delegate shapes for parsing response bytes, starting requests with completion handlers,
 * extracting item lists and formatting fields.
 */
using System.Collections.Generic;

namespace Pelvedor
{
	delegate TResult WCFResponseParser<TId, TResult>(byte[] input, WCF<TId> request);

	delegate void WCFRequestStarter<T>(WCFCompletedHandler<T> completedHandler);

	delegate IList<TItem> ListExtractor<TSource, TItem>(TSource dataObject);

	delegate string FieldFormatter(object fieldValue);
}
