namespace A{interface YAA{void N();void W();void O(int J,out RAA N);void I(int J,ref object[] N);string C();bool G();int H();int V();}interface YIA{void J();}}
