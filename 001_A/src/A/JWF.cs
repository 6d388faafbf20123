using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace A
{
    /// <summary>
    /// Describes one field of a data table: its type id, display options and how its values are
    /// converted and compared.
    /// </summary>
    [System.Diagnostics.DebuggerDisplayAttribute("AMDataField[{Id}]{Name}")]
    internal class JWF : AMObject
    {
        // Identifies what database table (entity) this field belongs to
        public Guid DataTableId { get; set; }
        // Identifies what data type this field has
        public Guid DataTypeId { get; set; }
        // Should this type be foreign (not within the current DataTable), identifies which table it comes from
        public Guid? ForeignDataTableId { get; set; }
        // Should this type be foreign (not within the current DataTable), identifies which field it comes from
        public Guid? ForeignDataFieldId { get; set; }

        // The name of the field
        public string Name { get; set; }
        // The display string of the field, as displayed to the user
        public string DisplayName { get; set; }
        // A description of the field
        public string Description { get; set; }
        // Is this field nullable
        public bool IsNullable { get; set; }
        // Is this field a primary key
        public bool IsPrimary { get; set; }
        // Is this field visible to user
        public bool IsVisible { get; set; }
        // Is this field foreign (not stored in the database this data was downloaded from)
        public bool IsForeign { get; set; }
        // What type of filter should be applied to the field
        public int FilterType { get; set; }

        // Sort order value
        public int? Order { get; set; }

        // Shared formatter for date values
        private static KWF dateFormatter;

        /// <summary>
        /// Order starts at 1 and rises by one per field in list order, so moving an Add changes the
        /// sort position of every field after it.
        /// </summary>
        private static List<JWF> CreateDefaultFields()
        {
            int order = 0;

            var Rdfs = new List<JWF>();
            Rdfs.Add(new JWF { Name = IPC.D(156182), Order = ++order, DataTypeId = CG.LL.LF
                               , IsVisible = true });
            Rdfs.Add(new JWF { Name = IPC.D(156232), Order = ++order, DataTypeId = CG.LL.CF
                               , IsVisible = true });
            Rdfs.Add(new JWF { Name = IPC.D(184411), Order = ++order, DataTypeId = CG.LL.D
                               , IsVisible = true });
            Rdfs.Add(new JWF { Name = IPC.D(220354), Order = ++order, DataTypeId = CG.LL.Z
                               , IsVisible = true });
            Rdfs.Add(new JWF { Name = IPC.D(184007), Order = ++order, DataTypeId = CG.LL.X
                               , IsVisible = true });
            Rdfs.Add(new JWF { Name = IPC.D(220385), Order = ++order, DataTypeId = CG.LL.X
                               , IsVisible = true });
            Rdfs.Add(new JWF { Name = IPC.D(188165), Order = ++order, DataTypeId = CG.LL.PF
                               , IsVisible = true });

            return Rdfs;
        }
        // Additional Data Table & Data Field fields NOT in the Enterprise data model
        internal static List<JWF> fjp = CreateDefaultFields();

        // Runtime types by data type id
        private static readonly Dictionary<Guid, Type> typeMap = BuildTypeMap();

        public virtual bool D
        {
            get
            {
                return false;
            }
        }

        // Formatter for values of this field
        public virtual KWF C
        {
            get
            {
                Type t = R(DataTypeId);
                // The table check comes first, so every field in that table uses the CKL.D
                // formatter whatever its type.
                if (DataTableId == CG.LL.V)
                    return new KWF(CKL.D);
                if (t == typeof(DateTime))
                {
                    // Lazy shared instance without locking; concurrent first calls may each create
                    // one, which is harmless.
                    if (dateFormatter == null)
                        dateFormatter = new KWF(FormatDate);
                    return dateFormatter;
                }
                return new KWF(ALL.jvq);
            }
        }

        /// <summary>
        /// Maps known type ids to runtime types; a duplicated id would make Add throw at type load.
        /// </summary>
        static Dictionary<Guid, Type> BuildTypeMap()
        {
            Dictionary <Guid, Type> rv = new Dictionary<Guid, Type>();
            rv.Add(CG.LL.Y, typeof(Guid));
            rv.Add(CG.LL.X, typeof(double?)); // Nullable<double>
            rv.Add(CG.LL.H, typeof(Boolean));
            rv.Add(CG.LL.PL, typeof(double)); // Currency
            rv.Add(CG.LL.DF, typeof(double));

            foreach (var dataTypeID in new Guid[] { CG.LL.C, CG.LL.YF })
            {
                rv.Add(dataTypeID, typeof(Int32)); // int type
            }

            foreach (var dataTypeID in new Guid[] { CG.LL.Z, CG.LL.G, CG.LL.R, CG.LL.J, CG.LL.U, CG.LL.V, CG.LL.W })
            {
                rv.Add(dataTypeID, typeof(DateTime)); // datetime types
            }

            // Ids absent here resolve to string in R(Guid).
            return rv; // Everything else is a 'string' (default) value
        }
        // Gets a value pre-compiled if available.
        internal static Type R(Guid _dataTypeId)
        {
            Type result;

            if (typeMap.TryGetValue(_dataTypeId, out result))
                return result;

            // default
            return typeof(string);
        }
        /// <summary>
        /// Returns a IComparer for a specific DfItem.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IComparer<object> jsl()
        {
            return new EWF(jsm());
        }

        public Func<object, object, int> jsm()
        {
            // resolve the field type
            Type t = R(DataTypeId);

            // get a compare function for this type
            #region "Type Cases"
            if (t == typeof(string))
                return CompareStrings;
            if (t == typeof(DateTime))
                return CompareDates;
            if (t == typeof(Boolean))
                return CompareBools;
            if (t == typeof(int))
                return CompareInts;
            // Checked before the plain double case, which also matches this id.
            if (DataTypeId == CG.LL.PL)
            {
                KWF formatter = C;
                return new Func<object, object, int>((object x, object y) =>
                {
                    double a, b;
                    bool hasB = NBL.D(y, out b);

                    // Both numeric: the values are compared directly. Mixed cases compare the formatted
                    // number as a string against the raw other value.
                    return (NBL.D(x, out a)
                        ? (hasB
                            ? a.CompareTo(b)
                            : CompareStrings(formatter(a), y))
                        : (hasB
                            ? CompareStrings(x, formatter(b))
                            : CompareStrings(x, y)));
                });
            }
            if (t == typeof(double) || t == typeof(double?))
                return CompareDoubles;
            if (t == typeof(Guid))
                return CompareGuids;
            #endregion
            // default comparison operator is as a string
            return CompareStrings;
        }

        /// <summary>
        /// Converts a raw value to this field's runtime type; unmapped types pass through
        /// unchanged.
        /// </summary>
        public object R(object value)
        {
            // resolve the field type
            Type t = R(DataTypeId);

            #region "Type Cases"
            if (t == typeof(string))
            { 
                return ALL.jvq(value);
            }
            if (t == typeof(DateTime))
            {
                DateTime dt = ALL.jvs(value);
                // MinValue means the converter could not parse; a specific keyword is then mapped
                // to the current local time.
                if (dt == DateTime.MinValue)
                {
                    if (String.Equals(ALL.jvq(value), IPC.D(85514), StringComparison.OrdinalIgnoreCase))
                        dt = DateTime.Now;
                }
                return dt;
            }
            if (DataTypeId == CG.LL.PL)
            {
                double value1;
                // Unparseable currency values stay as strings rather than becoming zero.
                if (NBL.D(value, out value1))
                    return value1;
                else
                    return ALL.jvq(value);
            }
            if (t == typeof(Boolean))
                return ALL.C(value);
            if (t == typeof(Guid))
                return ALL.jvn(value);
            if (t == typeof(Int32))
                return ALL.jvp(value);
            if (t == typeof(double) || t == typeof(double?))
                return ALL.jvx(value);
            #endregion

            return value;
        }

        private static int CompareStrings(object A, object B)
        {
            // Case-insensitive, culture-sensitive comparison of the string forms.
            return (string.Compare(ALL.jvq(A), ALL.jvq(B), true));
        }
        private static int CompareDates(object A, object B)
        {
            return DateTime.Compare(ALL.jvs(A), ALL.jvs(B));
        }
        private static int CompareInts(object A, object B)
        {
            int _A = ALL.jvp(A);
            int _B = ALL.jvp(B);

            return (_A.CompareTo(_B));
        }
        private static int CompareDoubles(object A, object B)
        {
            double a = ALL.jvx(A);
            double b = ALL.jvx(B);

            return (a.CompareTo(b));
        }
        private static int CompareGuids(object A, object B)
        {
            Guid a = ALL.jvn(A);
            Guid b = ALL.jvn(B);

            return (a.CompareTo(b));
        }
        private static int CompareBools(object A, object B)
        {
            bool _A = ALL.C(A);
            bool _B = ALL.C(B);

            return (_A.CompareTo(_B));
        }

        public static JWF R(Pelvedor.CMSList paletteData, string fieldName)
        {
            string fieldname;
            List<MWF> propertyTree;
            List<SKL> segments;

            // Dotted names are resolved through the property path to the last segment's palette
            // and plain field name; if resolution fails, the full dotted name is matched as is.
            if (fieldName.Contains('.') && PXL.kah(paletteData, fieldName, out propertyTree, out fieldname, out segments))
            {
                paletteData = propertyTree.Last().C;
                fieldName = fieldname;
            }

            // get field info
            if (paletteData != null && paletteData.DataFields != null)
                return paletteData.DataFields.FirstOrDefault(field => string.Equals(field.Name, fieldName, StringComparison.OrdinalIgnoreCase));
            return null;
        }
        public static JWF R(Pelvedor.CMSListContent d, string fieldInfoName)
        {
            var _contentData = AVL.MitaDex.D.CmsData;
            // Locks the shared content data so the list lookup is not changed during the search.
            lock (_contentData)
            {
                return R(AVL.MitaDex.D.CmsData.C(d.CMSListId), fieldInfoName);
            }
        }

        private static string FormatDate(object value)
        {
            return CKL.N(ALL.jvs(value));
        }
    }
}
