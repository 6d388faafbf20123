using Pelvedor;
namespace A{internal interface NME{void I(Style I);}}
