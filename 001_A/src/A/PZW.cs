using Pelvedor;
namespace A{internal interface PZW{void I(KBE I);}}
