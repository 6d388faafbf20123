namespace A{internal interface TWW{object SE(object I);}}
