namespace A{internal interface XSE<I>{void BJW(I I);}}
