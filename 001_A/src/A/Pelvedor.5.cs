/*
 * Gathers several small helpers. SBC offers methods marked with LWB that pick fallback values,
 * change case, format dates and durations, translate through RGC.A, combine booleans, edit strings
 * and build a prefixed lowercase resource name. TBC and UBC are abstract bases, and UBC keeps the
 * YEC passed to its constructor for subclasses. AGC puts indexers taking one to four string keys
 * in front of a resolver delegate. FGC builds a T for an XXB item: it lets a static hook on the
 * controller type swap the item, picks the controller type, and creates a gks instance when there
 * is no controller or creation fails.
 */
using System;
using System.Linq;
namespace A
{
internal   sealed   class   SBC: Pelvedor.ICommandMethodLibrary
{
	public  SBC()
	{
		
	}
	public   Pelvedor.ExposureLevel    LevelOfExposure
	{
		get
		{
			return Pelvedor.ExposureLevel.PublicAndNonPublic;
		}
		}
	public   string   Name
	{
		get
		{
			return AFD.A(235832);
		}
		}
	public  void  Initialize()
	{
		
	}
	[LWB]
	public   object   ValueWithFallback(object   input1   , object   input2   )
	{
		// A non-null input whose KBC.jtd text is blank also counts as missing, so "  " returns
		// input2.
		if (input1   == null  || string.IsNullOrWhiteSpace(KBC.jtd(input1   )))
		{
			return input2   ;
		}
		return input1   ;
	}
	[LWB]
	public   object   ValueWithFallback(object   input1   , object   input2   , object   input3   )
	{
		// Nests the two-argument overload, so input3 is returned only when both input1 and input2
		// are null or blank.
		return ValueWithFallback(input1   , ValueWithFallback(input2   , input3   ));
	}
	[LWB]
	public   string   Upper(string   input)
	{
		// A null input throws NullReferenceException, and ToUpper uses the current culture.
		return input.ToUpper();
	}
	[LWB]
	public   string   Lower(string   input)
	{
		return input.ToLower();
	}
	[LWB]
	public   string   FormatDate(System.DateTime  date)
	{
		// DateTime.MinValue stands for no date and gives an empty string; each DateTime and
		// DateTimeOffset formatter below makes the same check first.
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		return MHC.I(date);
	}
	[LWB]
	public   string   FormatDate(System.DateTime  date, string   format)
	{
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		// The culture name is read from the translation table, so output follows the culture tied
		// to that entry; false makes it ignore user overrides of that culture's settings.
		System.Globalization.CultureInfo  culture   = new    System.Globalization.CultureInfo  (RGC.A[AFD.A(235875)], false);
		return string.Format(System.Convert.ToDateTime(date).ToString(format, culture), new   object    [] {});
	}
	[LWB]
	public   string   FormatDateTime(System.DateTime  date)
	{
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		return MHC.J(date);
	}
	[LWB]
	public   string   FormatDateOrTime(System.DateTime  date)
	{
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		return MHC.M(date);
	}
	[LWB]
	public   string   FormatDateOrTimeOffset(System.DateTimeOffset  date)
	{
		if (date == System.DateTimeOffset.MinValue)
		{
			return string.Empty;
		}
		return MHC.A(date);
	}
	[LWB]
	public   string   FormatTime(System.DateTime  date)
	{
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		return MHC.G(date);
	}
	[LWB]
	public   string   FormatSmart(System.DateTime  date)
	{
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		return MHC.D(date);
	}
	[LWB]
	public   string   FormatTrackTime(object   input)
	{
		// The input is turned into text and parsed as a TimeSpan; text that does not parse gives
		// an empty string, not a zero duration.
		string  text   = KBC.jtd(input);
		System.TimeSpan  duration   = System.TimeSpan.Zero ;
		if (System.TimeSpan.TryParse(text, out     duration))
		{
			return duration.ToString(AFD.A(235886));
		}
		return string.Empty;
	}
	[LWB]
	public   string   FormatDateAgoShort(System.DateTime  date)
	{
		if (date == System.DateTime.MinValue)
		{
			return string.Empty;
		}
		return MHC.C(date);
	}
	[LWB]
	public   string   Translate(string   input)
	{
		return RGC.A[input  ];
	}
	[LWB]
	public   string   Translate(string   input, string   posix)
	{
		string  translated   = RGC.A[input  ];
		string  suffix   = posix;
		// A null posix is appended as empty, so the result is just the translation.
		if (posix == null )
		{
			suffix   = string.Empty;
		}
		return translated   + suffix  ;
	}
	[LWB]
	public   string   FormatCurrency(string   value)
	{
		return XGC.B(value);
	}
	[LWB]
	public   string   FormatAmount(int   amount, string   ifOne, string   ifMore)
	{
		string  format   = AFD.A(92038);
		object  boxedAmount   = amount ;
		string  noun   ;
		// Only exactly 1 picks ifOne; 0, negatives and larger counts all pick ifMore, so 0 takes
		// the plural noun.
		if (amount == 1)
		{
			noun   = ifOne;
		}
		else
		{
			noun   = ifMore;
		}
		// The format string receives the amount as argument 0 and the noun as argument 1.
		return string.Format(format  , boxedAmount   , noun   );
	}
	[LWB]
	public   bool   HasValue(object   data)
	{
		if (data == null)
		{
			return false ;
		}
		// A boxed DateTime is never null, so it counts as present only when KBC.jtm yields a
		// non-null value; other types count when their ToString is non-empty.
		if (data is System.DateTime)
		{
			return KBC.jtm(data).HasValue;
		}
		return !string.IsNullOrEmpty(data.ToString  ());
	}
	[LWB]
	public   bool   Not(bool   value)
	{
		return !value  ;
	}
	[LWB]
	public   bool   Or(bool   valueOne, bool   valueTwo)
	{
		if (!valueOne  )
		{
			return valueTwo  ;
		}
		return true ;
	}
	[LWB]
	public   string   HtmlDecode(string   value)
	{
		// Null or empty input is returned unchanged without decoding.
		if (string.IsNullOrEmpty(value))
		{
			return value  ;
		}
		return System.Web.HttpUtility.HtmlDecode(value  );
	}
	[LWB]
	public   string   TruncateWithDots(string   value, int   maxLength)
	{
		if (string.IsNullOrEmpty(value))
		{
			return value  ;
		}
		// The text passes through MHC.A before MHC.B limits it to maxLength.
		value   = MHC.A(value  );
		return MHC.B(value, maxLength);
	}
	[LWB]
	public   bool   Equals(string   valueOne, string   valueTwo)
	{
		return string.Equals(valueOne  , valueTwo  );
	}
	[LWB]
	public   string   Replace(string   value, string   old   , string   newVal)
	{
		// Null or empty value gives an empty string, unlike HtmlDecode and TruncateWithDots, which
		// return null for null.
		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}
		return value.Replace(old   , newVal);
	}
	[LWB]
	public   string   PreviewerResource(string   input)
	{
		return AB(input);
	}
	public static string AB(string resourceName)
	{
		// Everything from the first dot onward is dropped, so "logo.small.png" becomes "logo", and
		// ".png" becomes an empty base name.
		bool  hasExtension = resourceName.Contains('.');
		if (hasExtension)
		{
			string  fullName   = resourceName;
			char  [] separators   = new   char  [1];
			separators [0] = '.';
			string  [] parts   = fullName   .Split(separators);
			string  baseName   = parts   .FirstOrDefault();
			resourceName = baseName  ;
		}
		string  prefix   = AFD.A(128818);
		string  name = resourceName  ;
		string  search = AFD.A(134246);
		string  replacement   = AFD.A(125330);
		// The search text is replaced first, then the name is lowercased and the prefix is put in
		// front.
		string  replaced = name  .Replace(search, replacement);
		string  lowered   = replaced.ToLower();
		string  result   = prefix   + lowered  ;
		return result  ;
	}
}
internal   abstract   class   TBC
{
	public   abstract   void   A(object   value);
	 protected TBC() {}
}
/// <summary>
/// Subclasses implement both A and B and can use fys, which is set once in the constructor.
/// </summary>
internal   abstract   class   UBC: TBC
{
	protected YEC fys;
	public   abstract   void   B(object   value);
	public UBC(YEC  dependency)
	{
		fys = dependency;
	}
}
/// <summary>
/// Each indexer packs its keys in order into an array for the resolver; the keys are not checked or
/// combined here.
/// </summary>
internal   sealed   class   AGC<T0>
{
	private System.Func<string[],T0> resolver;
	[System.Runtime.CompilerServices.IndexerName("A")]
	public T0 this[string key1] {
		get
		{
			T0 result = this.Resolve(new string[]{key1});
			return result;
		}
	}
	[System.Runtime.CompilerServices.IndexerName("A")]
	public T0 this[string key1, string key2] {
		get
		{
			T0 result = this.Resolve(new string[]{key1,key2});
			return result;
		}
	}
	[System.Runtime.CompilerServices.IndexerName("A")]
	public T0 this[string key1, string key2, string key3] {
		get
		{
			T0 result = this.Resolve(new string[]{key1,key2,key3});
			return result;
		}
	}
	[System.Runtime.CompilerServices.IndexerName("A")]
	public T0 this[string key1, string key2, string key3, string key4] {
		get
		{
			T0 result = this.Resolve(new string[]{key1,key2,key3,key4});
			return result;
		}
	}
	/// <summary>
	/// With no resolver given, reading any indexer throws NullReferenceException from Resolve.
	/// </summary>
	public AGC(System.Func<string[],T0>  resolver = null)
	{
		this.resolver = resolver;
	}
	private T0 Resolve(params string[] keys)
	{
		return resolver.Invoke(keys);
	}
}
internal   sealed   class   FGC<T>
where  T:new()
{
	/// <summary>
	/// The type created whenever there is no controller type or building the controller fails; it
	/// must be castable to T.
	/// </summary>
	public System.Type gks;
	public FGC(System.Type  fallbackType)
	{
		gks = fallbackType;
	}
	public T A(ref XXB item)
	{
		// A null item or missing ControllerType returns a fresh gks instance at once and leaves
		// the item untouched.
		if (item == null  || item.ControllerType == null)
		{
			return (T)System.Activator.CreateInstance(gks);
		}
		object  invokeResult;
		try
		{
			// Looks up a static hook by name, public or not; when found it is called with the
			// item, and an XXB it returns replaces the caller's item through ref.
			System.Reflection.MethodInfo  method = MPC.A(item.ControllerType, AFD.A(86734), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (method != null)
			{
				object  returned   = method.Invoke( null, new object   [] {item} );
				invokeResult = returned   ;
				if (invokeResult is XXB)
				{
					item = invokeResult   as XXB ;
				}
			}
		}
		catch (System.Exception  exception)
		{
			// Exceptions from the hook are passed to YQC.A and swallowed, and creation continues
			// with the item as it stood.
			YQC  error   = YQC .A (exception);
		}
		// Read after the hook so the controller type of a replacement item is used.
		System.Type  controllerType   = item.ControllerType;
		if (item.ContentLock != null)
		{
			// When the content lock's bu_ flag is set, the controller type is swapped for the one
			// MPC.A resolves from a fixed Guid.
			if (item.ContentLock.bu_)
			{
				controllerType   = MPC.A(new    System.Guid  (AFD.A(253326)));
			}
		}
		T  instance   = default(T) ;
		try
		{
			// A TypeLoadException logs a fixed message, and any other exception logs widget, type
			// name, parent id and the exception; both fall back to gks.
			instance   = MPC.cf_.A<T>(controllerType, true);
		}
		catch (System.TypeLoadException )
		{
			YQC  loadError   = YQC .A (AFD.A(253399), new   object   [] {});
			instance   = (T)System.Activator.CreateInstance(gks);
		}
		catch (System.Exception  exception)
		{
			YQC  creationError = YQC .A (AFD.A(253430), new   object   [] {item.Widget, controllerType.FullName, item.ParentID, exception});
			instance   = (T)System.Activator.CreateInstance(gks);
		}
		// Instances implementing JJ receive the final item, including any replacement from the
		// hook.
		JJ  itemHolder   = (object   )instance   as JJ ;
		if (itemHolder   != null)
		{
			itemHolder   .ApplicationItem = item;
		}
		return instance  ;
	}
}
}
