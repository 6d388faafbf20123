/*
 * Chooses a data source for photo nodes. MakeDataSource first swaps a node that is not itself a
 * data source for its only data source, then resolves that node and an owner through ResolveNode,
 * which climbs past client-only nodes. A node whose Widget matches one value gets a source built
 * by XVT; every other node gets an MST over the owner's EIT.Q result and the resolved source, or
 * null in its place when that source is not a data source.
 */
namespace A
{
    using System;
    using System.Linq;

    [VLJ(
        "foto2"
    )]
    [VLJ(
        "FotoInstagramDataSource",
        0
    )]
    [VLJ(
        "FotoPicasaDataSource",
        0
    )]
    [YGJ(
        AllMembers = true
    )]
    [VLJ(
        "FotoFacebookAlbumDataSource",
        0,
        "Facebook"
    )]
    [VLJ(
        "FotoFlickrDataSource",
        0
    )]
    [VLJ(
        "FotoUploadDataSource",
        0
    )]
    internal sealed class PhotoDataSourceProvider :
        Pelvedor.DataConnector<
            Pelvedor.IDataSource>
    {
        #region Methods (2)

        // Protected Methods (2)

        protected override string MakeKey(
            XGT
                node
        )
        {
            // The key uses the resolved node's Id, so a client-only node shares its key with its
            // nearest ancestor that is not client-only.
            return String
                .Format(
                    BWU.J(
                        500075
                    ),
                    ResolveNode(
                        node
                    ).Id
                );
        }

        protected override Pelvedor.IDataSource MakeDataSource(
            XGT
                node
        )
        {
            // Example: a node whose DataSources holds exactly one entry is replaced by that entry.
            // With zero entries, two or more, or a null list, the node stays as it is.
            if (!node.IsDataSource)
            {
                if (node.DataSources != null)
                {
                    if (node
                        .DataSources
                        .Count() ==
                            1)
                    {
                        node = node
                            .DataSources
                            .First();
                    } /* if */
                } /* if */
            } /* if */

            XGT
                source =
                    ResolveNode(
                        node
                    );

            XGT
                owner = ResolveNode(
                    QAJ.H(
                        node
                    )
                );

            // The comparison ignores case under the current culture. Widget must not be null here,
            // since Equals is called on it.
            if (node.Widget.Equals(
                BWU.J(
                    207574
                ),
                StringComparison.CurrentCultureIgnoreCase
                ) == true)
            {
                return new XVT()
                    .YKT(
                        node
                    );
            } /* if */
            else
            {
                return new MST(
                    EIT.Q(
                        owner,
                        true,
                        default(Guid?)
                    ),
                    source.IsDataSource ? source : null
                );
            } /* else */
        }

        #endregion Methods

        #region Methods (1)

        // Private Methods (1) 

        private XGT ResolveNode(
            XGT
                node
        )
        {
            // Climbs past client-only nodes. A node with no parent, that is the root, resolves to
            // null, and MakeKey would then fail on .Id.
            if (node.IsClientOnly &&
                node.Parent != null)
            {
                return ResolveNode(
                    node.Parent
                );
            } /* if */
            else
            if (node.Parent == null)
            {
                return null;
            } /* if */

            return node;
        } //
        #endregion Methods
    } /* class */
} /* namespace */
