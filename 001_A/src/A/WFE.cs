using Pelvedor;
namespace A{internal interface WFE{void DJW(Pelvedor.ApplicationItem I,KBE W);}}
