namespace A{internal delegate J NEJ<J>(object input);interface NFJ{void CCA(BPA J,FDA N);}}
