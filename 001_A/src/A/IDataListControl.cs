/*
 * Declares a list control that exposes its CMS list definition, a content filter and a HasFilter
 * flag.
 */
using System;
using Pelvedor;
namespace A
{
    internal interface IDataListControl
    {
        Func<CMSListContent, bool> Filter {
            get;
        }
        bool HasFilter {
            get;
        }
        Pelvedor.CMSList ListDefinition {
            get;
        }
    }
}
