/*
 * Builds photo data sources from three indexed values of a node and keeps one static download
 * cache. MakeKey and MakeDataSource read the same three values, so nodes with equal values share a
 * key. The key format receives them in the order 135929, 499836, 222071, while the QST constructor
 * receives 135929, 222071, 499836.
 */
namespace A
{
    using System;

    [VLJ(
        "Foto",
        2,
        "Picasa"
    )]
    [YGJ(
        AllMembers = true
    )]
    internal sealed class PhotoContentProvider :
        Pelvedor.DataConnector<
            QST>
    {
        #region Methods (2)

        internal static
            MLJ<
                string,
                string>
                Downloads;

        static PhotoContentProvider()
        {
            // Created once in the static constructor, before any member of the class is used, and
            // shared by every caller through the static field. Its stream results are turned into
            // strings by ReadStream. The TimeSpan is one hour, as hours, minutes and seconds are
            // given.
            Downloads =
                new MLJ<
                    string,
                    string>(
                    25,
                    BWU.J(
                        500052
                    ),
                    String
                        .Empty,
                    ReadStream,
                    new TimeSpan(
                        1,
                        0,
                        0
                    ),
                    8,
                    null
                );
        }

        // Protected Methods (2)

        protected override string MakeKey(
            XGT
                node
        )
        {
            return String
                .Format(
                    BWU.J(
                        500029
                    ),
                    node[
                        BWU.J(
                            135929
                        )
                    ],
                    node[
                        BWU.J(
                            499836
                        )
                    ],
                    node[
                        BWU.J(
                            222071
                        )
                    ]
                );
        }

        protected override QST MakeDataSource(
            XGT
                node
        )
        {
            return new QST(
                node[
                    BWU.J(
                        135929
                    )
                ],
                node[
                    BWU.J(
                        222071
                    )
                ],
                node[
                    BWU.J(
                        499836
                    )
                ]
            );
        }

        #endregion Methods

        private static
            string
                ReadStream(
                    System.IO.MemoryStream
                        stream
        )
        {
            /* using */
            using (System.IO.StreamReader
                reader =
                    new System.IO.StreamReader(
                        stream
                    ))

            /* using */
            {
                // Reads from the stream's current position to its end. Disposing the reader also
                // disposes the MemoryStream passed in, so the caller cannot read that stream
                // afterwards.
                return reader
                    .ReadToEnd();
            } /* using */
        }
    } /* class */
} /* namespace */
