using Pelvedor;
namespace A{internal interface WFE{void DJW(FQE I,KBE W);}}
