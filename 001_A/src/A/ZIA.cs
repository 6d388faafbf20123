namespace A{enum ZIA:int{J=0,N=1,W=2,O=3,I=4}}
