using Newtonsoft.Json.Linq;

namespace A {
  internal interface BWV {
    bool I(object I);
    bool I(string I);
    bool V(string I);
    bool G(string I);
    bool T(Pelvedor.IInputControl I);
    bool T(Pelvedor.DataModel.WSInputParameter I);
  }
}
