/*
 * Exposes a CMSList definition, a bool and a predicate over CMSListContent items.
 */
using System;
using System.Linq.Expressions;
using Android.Widget;
using Pelvedor;

using Com.NineOldAndroids.Animations;

namespace A
{
    internal interface HHE
    {
        Func<CMSListContent, bool> U { get; }
        bool X { get; }
        Pelvedor.CMSList ListDefinition { get; }
    }
}
