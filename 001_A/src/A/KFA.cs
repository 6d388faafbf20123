/*
 * Formats the node's Id into a string for YI, and for BI wraps the node in a VUN with AI.UO.PF.
 */
namespace A
{
    [XEF("Events", 1, "Pelvedor CMS")]
    internal sealed class KFA : ONF<BTN>
    {
        protected override string YI(RBF node)
        {
            return string.Format(XVA.G(558272), node.Id);
        }
        
        protected override BTN BI(RBF node)
        {
            return new VUN(node, AI.UO.PF, true);
        }
    }
}
