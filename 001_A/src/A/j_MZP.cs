namespace A{internal delegate J NEJ<J>(object input);interface NFJ{void CCA(Pelvedor.ApplicationItem J,FDA N);}}
