using Pelvedor.Services;
namespace A{internal interface YAE{void LEW(Pelvedor.ApplicationItem I);}}
