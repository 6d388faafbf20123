/*
 * Supplies a list definition, a filter choosing which entries apply, and whether models are built
 * automatically.
 */
using System;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
	internal interface IListDefinitionProvider
	{
		Func<CMSListContent, bool> ListItemSelector { get; }
		bool AutomaticModelCreation { get; }
		Pelvedor.CMSList ListDefinition { get; }
	}
}
