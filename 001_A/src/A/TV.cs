using Pelvedor;

namespace A {
  internal interface ECI {
    bool FGV { get; set;}
    bool GGV { get;}
  }
  internal interface EPI {
    void GIV ();
    void FIV ();
    void MIV ();
  }
}
