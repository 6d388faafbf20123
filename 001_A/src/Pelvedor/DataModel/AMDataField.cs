/*
 * Describes one field of a data table and maps its data type id to a .NET type through a static
 * lookup table. Ids missing from that table count as string. The mapped type chooses three things
 * for the field: its display formatter, its comparison function and its conversion of raw values
 * into typed values. Range fields are handled on their own: two numbers compare as numbers, and
 * otherwise both sides compare as text, with any number first formatted by the display function.
 * Static helpers find a field by name on a CMS list, following a dotted relation path to the
 * target list first.
 */
using System;
using System.Linq;

using System.Collections.Generic;

using MitaDex;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Helpers;

namespace Pelvedor.DataModel
{
	[System.Diagnostics.DebuggerDisplay("AMDataField[{Id}]{Name}")]
	class AMDataField : AMObject
	{
		public Guid DataTableId
		{
			get;
			set;
		}

		public Guid DataTypeId
		{
			get;
			set;
		}

		public Guid? ForeignDataTableId
		{
			get;
			set;
		}

		public Guid? ForeignDataFieldId
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string DisplayName
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		public bool IsNullable
		{
			get;
			set;
		}

		public bool IsPrimary
		{
			get;
			set;
		}

		public bool IsVisible
		{
			get;
			set;
		}

		public bool IsForeign
		{
			get;
			set;
		}

		public int FilterType
		{
			get;
			set;
		}

		public int? Order
		{
			get;
			set;
		}

		public virtual bool UseDisplayFunctionInTextTemplate
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Time is checked by id before the type test because Time also maps to DateTime, so Time
		/// gets FormatTime, the other date types get FormatDatum, and every other type gets
		/// DBString.
		/// </summary>
		public virtual FieldDisplayFuncDelegate DisplayFunction
		{
			get
			{
				var type = GetDataType(this.DataTypeId);

				if (this.DataTypeId == Environment.DataTypes.Time)
				{
					return DataExtensions.FormatTime;
				}
				else if (type == typeof(DateTime))
				{
					return (obj) => DataExtensions.FormatDatum(Global.DBDateTime(obj));
				}
				else
				{
					return Global.DBString;
				}
			}
		}

		/// <summary>
		/// Gives the lowercased .NET type name with every "System." removed; for example, Int maps
		/// to typeof(int), which becomes "Int32" and then "int32". It returns an empty string for a
		/// null parameter, a null type id or an id that is not in the map, with no fallback to
		/// string.
		/// </summary>
		public static string GetDataTypeStringToFromWSParameter(WSInputParameter parameter)
		{
			if (parameter != null && parameter.DataTypeId != null)
			{
				if (dataTypesSql.ContainsKey(parameter.DataTypeId.Value) == false)
				{
					return string.Empty;
				}

				Type dataType = dataTypesSql[parameter.DataTypeId.Value];

				if (dataType != null)
				{
					return dataType.ToString().Replace("System.", string.Empty).ToLowerInvariant();
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each data type id may appear in only one
		/// group below. Ids left out, such as String or Uri, fall back to string through
		/// GetDataType.
		/// </summary>
		private static Dictionary<Guid, Type> CreateTypeMap()
		{
			// Map Sql database types into .NET types
			Dictionary<Guid, Type> types = new Dictionary<Guid, Type>();
			types.Add(Environment.DataTypes.Guid, typeof(Guid));
			// Float maps to double?, which the compare and conversion functions below handle as a
			// double.
			types.Add(Environment.DataTypes.Float, typeof(double?));

			types.Add(Environment.DataTypes.Bool, typeof(bool));

			types.Add(Environment.DataTypes.Range, typeof(double));
			types.Add(Environment.DataTypes.Money, typeof(double));

			var intTypes = new Guid[]
			{
				Environment.DataTypes.Int,
				Environment.DataTypes.AutoIncrementInteger
			};

			foreach (var it in intTypes)
			{
				types.Add(it, typeof(int));
			}

			var dateTypes = new Guid[]
			{
				Environment.DataTypes.DateTime,
				Environment.DataTypes.Date,
				Environment.DataTypes.DateTimeOffset,
				Environment.DataTypes.DateTime2,
				Environment.DataTypes.UnixTimestamp,
				Environment.DataTypes.Time,
				Environment.DataTypes.TimeStamp
			};

			foreach (var dt in dateTypes)
			{
				types.Add(dt, typeof(DateTime));
			}

			return types;
		}

		/// <summary>
		/// The third argument makes the comparison ignore case, so "abc" and "ABC" compare equal.
		/// </summary>
		private static int CompareString(object obj1, object obj2)
		{
			return string.Compare(Global.DBString(obj1), Global.DBString(obj2), true);
		}

		private static int CompareDateTime(object obj1, object obj2)
		{
			return DateTime.Compare(Global.DBDateTime(obj1), Global.DBDateTime(obj2));
		}

		private static int CompareInt(object obj1, object obj2)
		{
			return Global.DBInt(obj1).CompareTo(Global.DBInt(obj2));
		}

		private static int CompareDouble(object obj1, object obj2)
		{
			return Global.DBDouble(obj1).CompareTo(Global.DBDouble(obj2));
		}

		private static int CompareGuid(object obj1, object obj2)
		{
			return Global.DBGuid(obj1).CompareTo(Global.DBGuid(obj2));
		}

		private static int CompareBool(object obj1, object obj2)
		{
			return Global.DBBool(obj1).CompareTo(Global.DBBool(obj2));
		}

		/// <summary>
		/// Wraps the per-type compare delegate in an IComparer&lt;object&gt; so it can be handed to
		/// sorting APIs.
		/// </summary>
		public IComparer<object> GetCompare()
		{
			return new AMDataFieldComparer(GetValueCompareFunction());
		}

		/// <summary>
		/// The Range test must come before the double test because Range also maps to double; if
		/// the order were swapped, Range values would reach CompareDouble and text ranges would all
		/// read as numbers.
		/// </summary>
		public Func<object, object, int> GetValueCompareFunction()
		{
			var type = GetDataType(this.DataTypeId);

			if (type == typeof(String))
			{
				return CompareString;
			}
			else if (type == typeof(DateTime))
			{
				return CompareDateTime;
			}
			else if (type == typeof(bool))
			{
				return CompareBool;
			}
			else if (type == typeof(int))
			{
				return CompareInt;
			}
			else if (this.DataTypeId == Environment.DataTypes.Range)
			{
				// The display function is read once, when the comparer is built; for Range it is
				// DBString, because Range is neither Time nor DateTime.
				var ToRange = this.DisplayFunction;

				// For example, obj1 "5" and obj2 "abc": obj1 parses and obj2 does not, so 5 is
				// turned back into text by ToRange and compared to "abc" ignoring case.
				return (obj1, obj2) =>
				{
					double d2;

					bool obj2IsDouble = Validation.TryParseDouble(obj2, out d2);

					double d1;

					if (Validation.TryParseDouble(obj1, out d1))
					{
						if (obj2IsDouble == true)
						{
							return d1.CompareTo(d2);
						}
						else
						{
							return CompareString(ToRange(d1), obj2); ;
						}
					}
					else
					{
						if (obj2IsDouble == true)
						{
							return CompareString(obj1, ToRange(d2));
						}
						else
						{
							return CompareString(obj1, obj2);
						}
					}
				};
			}
			else if (type == typeof(double) || type == typeof(double?))
			{
				return CompareDouble;
			}
			else if (type == typeof(Guid))
			{
				return CompareGuid;
			}

			return CompareString;
		}

		/// <summary>
		/// The branches follow the same type order as GetValueCompareFunction, so converted values
		/// suit the comparer chosen for the field.
		/// </summary>
		public object ConvertValueToTypedValue(object value)
		{
			var type = GetDataType(this.DataTypeId);

			if (type == typeof(String))
			{
				return Global.DBString(value);
			}
			else if (type == typeof(DateTime))
			{
				var dt = Global.DBDateTime(value);

				// Text that is not a date parses to MinValue; only if that text is "now", in any
				// case, is the current local time used instead.
				if (dt == DateTime.MinValue && string.Equals(Global.DBString(value), "now", StringComparison.OrdinalIgnoreCase))
				{
					dt = DateTime.Now;
				}

				return dt;
			}
			else if (this.DataTypeId == Environment.DataTypes.Range)
			{
				double d;

				// A Range value stays a double when it parses and otherwise keeps its text, so one
				// field can hold values of both kinds.
				if (Validation.TryParseDouble(value, out d))
				{
					return d;
				}
				else
				{
					return Global.DBString(value);
				}
			}
			else if (type == typeof(bool))
			{
				return Global.DBBool(value);
			}
			else if (type == typeof(Guid))
			{
				return Global.DBGuid(value);
			}
			else if (type == typeof(int))
			{
				return Global.DBInt(value);
			}
			else if (type == typeof(double) || type == typeof(double?))
			{
				return Global.DBDouble(value);
			}

			// Types with no branch here are returned unchanged.
			return value;
		}

		/// <summary>
		/// The pre-increment numbers the fields 1 to 7 in list order.
		/// </summary>
		static List<AMDataField> CreateDefaultLayout()
		{
			int i = 0;

			return new List<AMDataField>()
			{
				new AMDataField { Name = "Name", Order = ++i, DataTypeId = Environment.DataTypes.String50, IsVisible = true },
				new AMDataField { Name = "ImageId", Order = ++i, DataTypeId = Environment.DataTypes.ImageId, IsVisible = true },
				new AMDataField { Name = "Description", Order = ++i, DataTypeId = Environment.DataTypes.String, IsVisible = true },
				new AMDataField { Name = "PublishDateTime", Order = ++i, DataTypeId = Environment.DataTypes.DateTime, IsVisible = true },
				new AMDataField { Name = "Lat", Order = ++i, DataTypeId = Environment.DataTypes.Float, IsVisible = true },
				new AMDataField { Name = "Long", Order = ++i, DataTypeId = Environment.DataTypes.Float, IsVisible = true },
				new AMDataField { Name = "Url", Order = ++i, DataTypeId = Environment.DataTypes.Uri, IsVisible = true },
			};
		}

		/// <summary>
		/// For a dotted name, when the relations resolve, the search moves to the last relation's
		/// foreign list and uses the remaining field name. When they do not resolve, the full
		/// dotted name is searched on the original list. The first case-insensitive name match
		/// wins; null is returned if the list, its fields or a match is missing.
		/// </summary>
		public static AMDataField GetFieldForItem(CMSList cmsList, string fieldName)
		{
			string fieldNameOfTargetTable;

			List<AMForeignKey> relations;

			List<IAMFilter> filters;

			if (fieldName.Contains('.') && DataManager.ResolveRelations(cmsList, fieldName, out relations, out fieldNameOfTargetTable, out filters))
			{
				cmsList = relations.Last().ForeignCMSList;

				fieldName = fieldNameOfTargetTable;
			}

			if (cmsList != null && cmsList.DataFields != null)
			{
				return cmsList.DataFields.FirstOrDefault(i => string.Equals(i.Name, fieldName, StringComparison.OrdinalIgnoreCase));
			}

			return null;
		}

		public static AMDataField GetFieldForItem(CMSListContent item, string fieldName)
		{
			// Takes the lock on the shared CmsData while the item's list is found and its
			// relations are walked.
			lock (AppData.MitaDex.DreamApp.CmsData)
				return GetFieldForItem(AppData.MitaDex.DreamApp.CmsData.Find(item.CMSListId), fieldName);
		}

		/// <summary>
		/// Built once, when the type is initialized, and only read after that.
		/// </summary>
		static readonly Dictionary<Guid, Type> dataTypesSql = CreateTypeMap();

		internal static List<AMDataField> DefaultLayout = CreateDefaultLayout();

		/// <summary>
		/// Unknown ids come back as string, so their values compare ignoring case and convert
		/// through DBString.
		/// </summary>
		internal static Type GetDataType(Guid key)
		{
			if (dataTypesSql.TryGetValue(key, out var type))
			{
				return type;
			}
			else
				return typeof(string);
		}
	}
}
