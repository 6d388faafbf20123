/*
 * Builds, for a node, a cache key and a CMS list data source. MakeKey keys by the Id of the
 * nearest ancestor that is not client-only, while MakeDataSource passes the node itself to
 * Pelvedor.DataManager.GetCMSList with true and no Guid.
 */
namespace A
{
    using System;

    [YGJ(
        AllMembers = true
    )]
    [VLJ(
        "ADEBlog"
    )]

    internal sealed class BlogContentProvider :
        Pelvedor.DataConnector<
            Pelvedor.CMSList>
    {
        #region Methods (1)

        // Internal Methods (1) 

        internal static XGT ResolveServerNode(
            XGT
                node
        )
        {
            // A null node is returned as null unchanged. Note that MakeKey dereferences the result
            // without checking for null.
            if (node !=
                null)
            {
                // Client-only nodes are skipped by recursing to the parent, so a chain of
                // client-only nodes climbs until a server node or a null parent is reached. A
                // client-only node whose parent is null yields null.
                if (node.IsClientOnly ==
                    true)
                {
                    /* Call */
                    return ResolveServerNode(
                        node.Parent
                    );
                } /* if */
            } /* if */

            return node;
        }

        #endregion Methods

        #region Methods (2)

        // Protected Methods (2)

        protected override string MakeKey(
            XGT
                node
        )
        {
            return String
                .Format(
                    BWU.J(
                        497081
                    ),
                    ResolveServerNode(
                        node
                    ).Id
                );
        }

        protected override Pelvedor.CMSList MakeDataSource(
            XGT
                node
        )
        {
            return Pelvedor.DataManager.GetCMSList(
                node,
                true,
                default(Guid?)
            );
        }

        #endregion Methods
    } /* class */
} /* namespace */
