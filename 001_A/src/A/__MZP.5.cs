namespace A{interface VYJ<J>{void ZGA(J p0);}
internal delegate N WEJ<J,N>(byte[] input,VEJ<J> request,out byte[] compressed);
/// <summary>
/// U has object and RRA overloads; an RRA argument binds to the typed one at compile time.
/// </summary>
interface XRA{void T(RRA J);void Z(RRA J);bool U(RRA J);bool U(object J);void Q();void D();}
interface XTA{REJ Request{get;set;}}
enum XUA:int{J=0,N=1,W=2}}
