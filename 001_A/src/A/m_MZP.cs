/*
 * Declares an enum where J and WJ both equal zero, and a completion-callback delegate.
 */
using System;
namespace A{enum PNA:int{J=0,N=1,W=2,O=3,I=4,C=5,G=6,H=7,V=8,T=10,Z=11,U=12,Q=14,D=16,Y=17,X=18,R=19,PJ=20,JJ=21,AJ=22,NJ=23,WJ=0,KJ=22,OJ=33,LJ=8192,IJ=4095,CJ=-1,}
internal delegate void PXJ<J>(Action<J,Exception> onCompleted);}
