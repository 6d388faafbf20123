using Pelvedor.DataModel;
using Pelvedor.Services;
using System.Collections.Generic;

namespace A
{
  /// <summary>
  /// Maps one data object to a list of the second type.
  /// </summary>
  internal delegate IList<V> UAV<I, V>(I dataObject);
}
