/*
 * Declares three interfaces, a delegate whose caller gets a byte array back through an out
 * parameter, and an enum.
 */
namespace A{interface VYJ<J>{void ZGA(J p0);}
internal delegate N WEJ<J,N>(byte[] input,VEJ<J> request,out byte[] compressed);
interface XRA{void T(Pelvedor.Subscription J);void Z(Pelvedor.Subscription J);bool U(Pelvedor.Subscription J);bool U(object J);void Q();void D();}
interface XTA{Pelvedor.NetworkRequest Request{get;set;}}
enum XUA:int{J=0,N=1,W=2}}
