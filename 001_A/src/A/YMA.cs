namespace A{interface YMA{global::System.Func<Pelvedor.CMSListContent,bool> JJ{get;}bool AJ{get;}WJA ListDefinition{get;}}}
