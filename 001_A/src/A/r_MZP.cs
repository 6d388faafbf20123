namespace A{enum PPN:int{J=0,N=1,W=2}enum PQA:int{J=0,N=1}enum QIA:int{J=1,N=3,W=5,O=6,I=13,C=15,G=16,H=17,V=18}interface QLA{void J(Pelvedor.Style J);}}
