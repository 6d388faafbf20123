/*
 * Singleton service, registered against ZCC, that answers questions about CMS lists from a lazily
 * resolved application context. It finds related rows through a DWB relation and looks up list
 * metadata, columns, data fields and tables. It loads and saves list contents as DataTables
 * through WLC.MitaDex, with a file-based fallback on load. It evaluates a prefixed function
 * against a row and tracks an active row, raising event B when that row changes. The syncRoot lock
 * guards only the active row; CmsData is locked separately around its reads.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.IoC;

    [FPC(typeof(ZCC), RegistrationType.Singleton)]
    internal sealed partial class NDC : ZCC
    {
        /// <summary> instance specific locking object </summary>
        private readonly object syncRoot;

        /// <summary>implicit cms list, based on user interaction</summary>
        private CMSListContent activeRow;

        /// <summary>lazily resolved application context</summary>
        private Lazy<ZBC> applicationContext;

        public NDC()
        {
            // The Lazy is thread-safe (true), so ZBC is resolved from the container at most once,
            // on first use rather than during construction.
            this.applicationContext = new Lazy<ZBC>(KPC.cf_.H<ZBC>, true);
            this.syncRoot = new object();
        }

        /// <inheritdoc />
        public CMSListContent A
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.activeRow;
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler<QDC> B;

        /// <inheritdoc />
        public List<CMSListContent> C(
            DWB relation,
            CMSListContent referenceRow)
        {
            HTC.A(TDD.A(242667), (object)relation);
            HTC.A(TDD.A(242688), (object)referenceRow);
            // Which side is searched depends on where the reference row belongs. If the relation
            // is referred by a foreign list or the row sits in A, rows of B are matched by their
            // foreign column against the row's local column. Otherwise rows of A are matched by
            // local column against the row's foreign column. The comparison uses object.Equals, so
            // null matches null.
            if (relation.IsRefferedByForeignCMSList || relation.A.IndexOf(referenceRow) >= 0)
            {
                return relation.B.Where(rowVal => object.Equals(rowVal.GetValue(relation.ForeignColumn.Name), referenceRow.GetValue(relation.LocalColumn.Name))).ToList();
            }
            else
            {
                return relation.A.Where(rowVal => object.Equals(rowVal.GetValue(relation.LocalColumn.Name), referenceRow.GetValue(relation.ForeignColumn.Name))).ToList();
            }
        }

        /// <inheritdoc />
        public LXB D(Guid id)
        {
            HTC.A(TDD.A(242711), id);
            ApplicationInfo a = this.applicationContext.Value.B;
            if (a == null)
            {
                return null;
            }

            DXB cmsData = a.CmsData;
            if (cmsData == null)
            {
                return null;
            }

            // CmsData itself serves as the lock, the same object M locks, so this lookup does not
            // overlap M's indexed read.
            lock (cmsData)
            {
                return cmsData.B(id);
            }
        }

        /// <inheritdoc />
        public ZVB M(CMSListContent row)
        {
            HTC.A(TDD.A(242730), (object)row);
            ApplicationInfo a = this.applicationContext.Value.B;
            if (a == null)
            {
                return null;
            }

            if (a.CmsData.ContainsKey(row.CMSListId))
            {
                LXB columns;
                lock (a.CmsData)
                {
                    columns = a.CmsData[row.CMSListId];
                }

                // The field is found by the row name with a fixed text removed, compared
                // case-insensitively against field names. An unknown list id is logged and yields
                // null.
                string tableName = row.Name.Replace(TDD.A(242753), string.Empty);

                return columns.C.FirstOrDefault(field => field.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                PPC.C(TDD.A(242762), row.CMSListId);
            }

            return null;
        }

        /// <inheritdoc />
        public List<ZVB> E<A>(GXB<A> cmsList) where A : AMObject
        {
            HTC.A(TDD.A(106528), (object)cmsList);
            ApplicationInfo a = this.applicationContext.Value.B;
            if (a == null)
            {
                return null;
            }

            // Without a data table id no field can match, so the method returns null rather than
            // an empty list.
            if (cmsList.DataTableId == null)
            {
                return null;
            }

            return a.DataFields.Where(field => field.DataTableId == cmsList.DataTableId.Value).ToList();
        }

        /// <inheritdoc />
        public AWB F<A>(GXB<A> cmsList) where A : AMObject
        {
            HTC.A(TDD.A(106528), (object)cmsList);
            ApplicationInfo a = this.applicationContext.Value.B;
            if (a == null)
            {
                return null;
            }

            if (cmsList.DataTableId == null)
            {
                return null;
            }

            return a.DataTables.FirstOrDefault(table => table.Id == cmsList.DataTableId.Value);
        }

        /// <summary>
        /// Fills the given list object with its stored rows and reports whether data was loaded. An
        /// object that is not an LXB, or no current application info, gives false.
        /// </summary>
        public bool H(object a)
        {
            ApplicationInfo c = WLC.MitaDex.A;
            if (c == null)
            {
                return false;
            }

            LXB b = a as LXB;
            if (b == null)
            {
                return false;
            }

            string text = string.Format(TDD.A(242902), b.Id);

            DataTable dataTable = null;
            try
            {
                // First tries the main store. If that throws, the failure is logged and FAC.A
                // supplies a file path whose contents FZB.A reads into a fresh table. A failure
                // there leaves dataTable null.
                dataTable = WLC.MitaDex.A(text, SDC.A.B, c);
            }
            catch
            {
                PPC.B(TDD.A(242943), text);
                try
                {
                    FAC.A(
                        c,
                        text,
                        path =>
                        {
                            using (
                            Stream s = System.IO.File.OpenRead(path))
                            {
                                DataTable dataTable2 = new DataTable();
                                FZB.A(s, dataTable2);
                                dataTable = dataTable2;
                            }
                        });
                }
                catch
                {
                    dataTable = null;
                }
            }

            if (dataTable != null)
            {
                try
                {
                    // When M returns a table, it replaces the loaded one. A null result, or an
                    // exception (which is logged), keeps the table as loaded.
                    DataTable dataTable3 = this.M(dataTable);
                    if (dataTable3 != null)
                    {
                        dataTable = dataTable3;
                    }
                }
                catch (Exception ex)
                {
                    PPC.C(ex);
                }

                b.AddRange(LYB.A<CMSListContent>(dataTable, TDD.A(232498)));
                b = b.D();
                return true;
            }

            // When nothing was loaded, FAC.jra is still called with the application and query
            // text, but the result is false either way.
            return FAC.jra(c, text) && false;
        }

        /// <inheritdoc />
        public object G(
            string function,
            CMSListContent row)
        {
            HTC.A(TDD.A(243246), function);
            HTC.A(TDD.A(242730), (object)row);
            LXB cmsColumns;
            lock (WLC.MitaDex.A.CmsData)
            {
                cmsColumns = WLC.MitaDex.A.CmsData.B(row.CMSListId);
            }

            if (cmsColumns == null)
            {
                PPC.C(TDD.A(243279));
                return null;
            }

            // The first three characters of the trimmed name are a prefix and are dropped, so the
            // name needs at least three characters or Remove throws. The remainder is lower-cased
            // and compared with the single recognised key; any other key returns null.
            string text = function.Trim().Remove(0, 3);
            if (string.IsNullOrEmpty(text))
            {
                PPC.C(TDD.A(243487));
                return null;
            }

            string text2;
            if ((text2 = text.ToLower()) != null && text2 == TDD.A(243578))
            {
                // Settings come from WLC.A if its WidgetId matches a fixed id, otherwise from the
                // widget DOC.A finds for that id. With no widget, both column names start empty.
                WWB wWB = string.Equals(WLC.A.WidgetId, TDD.A(17705), StringComparison.OrdinalIgnoreCase) ? WLC.A : DOC.A(WLC.A, TDD.A(17705), true);
                string text3 = (wWB != null) ? wWB[TDD.A(136669)] : string.Empty;
                if (text3 != null)
                {
                    // A setting containing the marker text is split on '.' and only its last
                    // segment is kept, e.g. a.b.c becomes c.
                    if (text3.Contains(TDD.A(70837)))
                    {
                        string[] array = text3.Split('.');
                        text3 = array.Last();
                    }

                }

                if (string.IsNullOrEmpty(text3))
                {
                    // With no configured column, the name is taken from the list's columns whose
                    // data type is ED.FB.O; the second column below uses ED.FB.P. If either name
                    // is still empty, the function gives null.
                    text3 = CMSListExtensions.A(cmsColumns, (ZVB example) => example.DataTypeId == ED.FB.O, 3);
                }

                if (string.IsNullOrEmpty(text3))
                {
                    return null;
                }

                string text4 = (wWB != null) ? wWB[TDD.A(136696)] : string.Empty;
                if (text4 != null)
                {
                    if (text4.Contains(TDD.A(70837)))
                    {
                        string[] array = text4.Split('.');
                        text4 = array.Last();
                    }

                }

                if (string.IsNullOrEmpty(text4))
                {
                    text4 = CMSListExtensions.A(cmsColumns, (ZVB example) => example.DataTypeId == ED.FB.P, 3);
                }

                if (string.IsNullOrEmpty(text4))
                {
                    return null;
                }

                ApplicationItem sFB = KPC.cf_.H<ApplicationItem>();
                // Both row values pass through HAC.jrp before ApplicationItem.G combines them. A
                // NaN result becomes an empty string; any other result is truncated toward zero to
                // an int, e.g. 12.9 gives 12.
                double num = sFB.G(HAC.jrp(row.GetValue(text3)), HAC.jrp(row.GetValue(text4)));
                if (double.IsNaN(num))
                {
                    return string.Empty;
                }

                return (int)num;
            }

            return null;
        }

        /// <inheritdoc />
        public ReadOnlyCollection<DWB> I(LXB column)
        {
            return this.I<CMSListContent>(column);
        }

        /// <inheritdoc />
        public ReadOnlyCollection<DWB> J(LXB column)
        {
            return this.J<CMSListContent>(column);
        }

        /// <inheritdoc />
        public void K(LXB cmsColumns)
        {
            HTC.A(TDD.A(243729), (object)cmsColumns);
            ApplicationInfo a = this.applicationContext.Value.B;
            if (a == null)
            {
                PPC.B(TDD.A(243744));
                return;
            }

            // Saves the list by converting it into a DataTable named from a format with the list
            // id, then writing it under that name plus a suffix. The table is disposed after the
            // write.
            using (DataTable dataTable = LYB.A(cmsColumns, string.Format(TDD.A(214683), cmsColumns.Id)))
            {
                WLC.MitaDex.A(dataTable, dataTable.TableName + TDD.A(230112), SDC.A.B, a);
            }
        }

        /// <inheritdoc />
        public void L(CMSListContent value)
        {
            // The row is swapped under the lock, but the event is raised after the lock is
            // released, using a copied handler, so subscribers run outside the lock. Comparison is
            // by reference, so setting the same row again raises nothing. The event carries the
            // old row and the new row.
            bool flag = false;
            CMSListContent referenceRow = null;
            EventHandler<QDC> handler;
            lock (this.syncRoot)
            {
                referenceRow = this.activeRow;
                if ((object)referenceRow != (object)value)
                {
                    this.activeRow = value;
                    flag = true;
                }
            }

            if (flag && (handler = this.B) != null)
            {
                handler(this, new QDC(referenceRow, value));
            }
        }
    }
}
