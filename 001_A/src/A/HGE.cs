namespace A{internal interface HGE{string I{get;}}}
