/*
 * Extends AMDataTable with a settable Path string and adds nothing else.
 */
using Pelvedor.DataModel;

namespace A
{
    internal sealed class GTN : Pelvedor.DataModel.AMDataTable
    {
        public GTN() : base()
        {
        }

        internal string Path { get; set; }
    }
}
