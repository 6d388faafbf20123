using System.Data;
namespace A{interface QOA{Pelvedor.IPelvedorService Client{get;set;}void C();System.Collections.Generic.List<string> G(string J,Pelvedor.ProgressCallback N=null,bool W=false);int H(DataSet J,Pelvedor.ApplicationInfo N);int V(DataSet J,DataSet N);void T(Pelvedor.ApplicationInfo J,out Pelvedor.ApplicationInfo N);}enum QQA:int{J=0,N=1,W=2,O=3,I=4}}
