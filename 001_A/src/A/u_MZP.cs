namespace A{enum RUA:int{J=0,N=1,W=2,O=3,I=4,C=5}interface SAA{void N(int J,RAA N);void W(int J,object[] N);void O();void I();void C(string J);void G(int J);void H(int J);}}
