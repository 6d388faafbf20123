using Pelvedor.Services;
namespace A{internal interface YAE{void LEW(FQE I);}}
