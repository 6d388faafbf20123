/*
 * Holds the per-table merge options that MergeDataTable reads from the Settings dictionary: table
 * name, skip fields, primary key, case sensitivity and whether columns are reshaped to match
 * incoming data.
 */
using	System.Data;

namespace	Pelvedor.Agent.Utils
	{
	internal    static   partial    class   DataTableExtensions
		{
		internal	sealed class Properties
			{
			private	string TN;
			private	string[] SK;
			private	string[] PK;
			private	bool CS;			//	Case sensitive

			private bool MC;
			/// <summary>
			/// MergeDataTable treats a skip list that is exactly this one-element array as the
			/// signal to suppress change notices, and it then returns 0.
			/// </summary>
			internal	static	readonly string[] DeleteOnly = new[] { ReservedColumnNames.Delete };
			/// <summary>
			/// Uses an empty table name with no skip fields and no key, so the default key applies
			/// when merging.
			/// </summary>
			internal Properties()	:	this(string.Empty,null,null,false){}
			internal Properties(string tn, string[] sk = null, string[] pk = null, bool cs = false)
			{
				TableName	= tn;
				SkipFields	= sk;
				PrimaryKey	= pk;
				CaseSensitive = cs;
				// Every constructor leaves this false, so tables that need column reshaping set it
				// in an object initializer.
				MergeColumns = false;
			}

			internal string TableName
			{
				get { return TN; }
				set { TN = value; }
			}
			internal	string[] SkipFields
			{
				get { return SK; }
				set { SK = value; }
			}
			internal	string[] PrimaryKey
			{
				get { return PK; }
				set { PK = value; }
			}
			internal	bool CaseSensitive
			{
				get { return CS; }
				set { CS = value; }
			}
			internal	bool MergeColumns
			{
				get { return MC; }
				set { MC = value; }
			}
		}
	}
}
