/*
 * Interface of bool checks taking a parameter object, a parameter name, an IInputControl or a
 * WSInputParameter.
 */
using Pelvedor.Services;

namespace A
{
  interface TQV
  {
    bool I(object parameter);
    bool I(string parameterName);
    bool V(string parameterName);
    bool J(string parameterName);
    bool R(Pelvedor.IInputControl value);
    bool R(Pelvedor.DataModel.WSInputParameter value);
  }
}
