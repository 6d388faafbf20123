namespace A{internal struct RAA{internal string J;internal byte N;internal int W;internal string O;internal int I;internal bool C;internal bool G;internal string H;}}
