/*
 * Maps a node to a cache key built from its own Id and to a Pelvedor.ApplicationItemDataSource
 * over the node, with flags false, false, true.
 */
namespace A
{
    using System;

    [VLJ(
        "VideoNew"
    )]
    internal sealed class VideoContentProvider :
        Pelvedor.DataConnector<Pelvedor.IDataSource>
    {
        #region Methods (2)

        // Protected Methods (2)

        protected override string MakeKey(
            XGT
                node
        )
        {
            // No client-only ancestor is resolved here; the node's own Id goes into the key.
            return String
                .Format(
                    BWU.J(
                        497094
                    ),
                    node.Id
                );
        }

        protected override Pelvedor.IDataSource MakeDataSource(
            XGT
                node
        )
        {
            return new Pelvedor.ApplicationItemDataSource(
                node,
                false,
                false,
                true
            );
        }

        #endregion Methods
    } /* class */
} /* namespace */
