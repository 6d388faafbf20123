namespace A{interface YMA{global::System.Func<Pelvedor.CMSListContent,bool> JJ{get;}bool AJ{get;}Pelvedor.CMSList ListDefinition{get;}}}
