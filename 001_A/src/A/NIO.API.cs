using System;
using System.Linq;

namespace A
{
  internal static class NRY
  {
    /// <summary>
    /// Sets the value of the named input parameter, if the request has it.
    /// </summary>
    internal static AEA V(
        this AEA request,
        string name,
        object value)
    {
      XUY.V(
        ZQH.V(116602), request);
      XUY.Y(ZQH.V(218649), name);

      // The parameter name is matched ignoring case; only the first match is set.
      Pelvedor.DataModel.WSInputParameter parameter =

          request.Q.FirstOrDefault(
            (Pelvedor.DataModel.WSInputParameter candidate) =>
                string.Equals(candidate.Name, name,
                StringComparison.OrdinalIgnoreCase));

      // An unknown name is ignored and the request is returned unchanged so calls can be chained.
      if (parameter != null)
      {
        parameter.V(value, false);
      }

      return request;
    }
  }
}
