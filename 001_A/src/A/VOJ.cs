/*
 * Event arguments that pair a result DataSet, stored by the YOJ base constructor, with a flag
 * saying whether more data remains.
 */
using Pelvedor;
using System.Data;

namespace A
{
    internal sealed class VOJ : YOJ
    {
        private bool _HasMoreData;

        internal VOJ(DataSet resultData, bool hasMoreData)
            : base(resultData)
        {
            HasMoreData = hasMoreData;
        }

        internal bool HasMoreData
        {
            get { return _HasMoreData; }
            private set { _HasMoreData = value; }
        }
    }
}
