namespace A{enum SRA:int{J,N,W}enum SUA:int{J=0,N=1}enum TIA:int{J=1,N=2,W=3,O=4,I=5}enum TLA:int{J=0,N=1,W=2}}
