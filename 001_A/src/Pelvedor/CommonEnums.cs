/*
 * Integer-backed enumerations for switches, layouts, execution, fetch, refresh, sync and update
 * states, element kinds, API levels and similar choices; every member has an explicit value, so
 * stored integers keep their meaning if members are reordered.
 */
namespace Pelvedor
{
	internal enum SwitchState : int
	{
		Off = 0,
		On = 1,
	}

	internal enum ItemLayout : int
	{
		Default = 0,
		List = 1,
		Grid = 2,
		Card = 3,
		Tile = 4,
		Banner = 5,
	}

	internal enum ExecutionState : int
	{
		Idle = 0,
		Pending = 1,
		Running = 2,
		Completed = 3,
		Failed = 4,
		Cancelled = 5,
	}

	internal enum FetchMode : int
	{
		Cached = 0,
		Remote = 1,
		Both = 2,
	}

	internal enum RefreshPolicy : int
	{
		Never = 0,
		OnStart = 1,
		OnResume = 2,
		Always = 3,
	}

	/// <summary>
	/// Values skip numbers and none is zero, so default(ElementKind) or a cast of 2 gives a value
	/// with no member name.
	/// </summary>
	internal enum ElementKind : int
	{
		Text = 1,
		Number = 3,
		Date = 5,
		Time = 6,
		Email = 13,
		Phone = 15,
		Url = 16,
		Image = 17,
		Location = 18,
	}

	internal enum ListOrientation : int
	{
		Vertical = 0,
		Horizontal = 1,
	}

	internal enum StorageLocation : int
	{
		Internal = 0,
		External = 1,
	}

	internal enum SyncState : int
	{
		None = 0,
		Partial = 1,
		Full = 2,
	}

	internal enum ApiLevel : int
	{
		Unknown = 0,
		Base = 1,
		Base11 = 2,
		Cupcake = 3,
		Donut = 4,
		Eclair = 5,
		Eclair01 = 6,
		EclairMr1 = 7,
		Froyo = 8,
		GingerbreadMr1 = 10,
		Honeycomb = 11,
		HoneycombMr1 = 12,
		IceCreamSandwich = 14,
		JellyBean = 16,
		JellyBeanMr1 = 17,
		JellyBeanMr2 = 18,
		KitKat = 19,
		KitKatWatch = 20,
		Lollipop = 21,
		LollipopMr1 = 22,
		Marshmallow = 23,
		/// <summary>
		/// Minimum repeats Unknown's 0 and Target repeats LollipopMr1's 22, so turning 22 back into
		/// text may give either name; compare by value.
		/// </summary>
		Minimum = 0,
		Target = 22,
		Extended = 33,
		/// <summary>
		/// LevelMask (4095) covers the low twelve bits and HighFlag (8192) is one bit above them,
		/// so 8192 | 21 is 8213 and 8213 &amp; LevelMask gives back 21.
		/// </summary>
		HighFlag = 8192,
		LevelMask = 4095,
		Invalid = -1,
	}

	internal enum ComparisonMode : int
	{
		CaseSensitive = 0,
		IgnoreCase = 1,
	}

	internal enum ParameterLocation : int
	{
		Header = 0,
		Query = 1,
		Template = 2,
		Body = 3,
		Local = 4,
	}

	internal enum ScaleMode : int
	{
		None = 0,
		Fit = 1,
		Fill = 2,
		Stretch = 3,
	}

	internal enum UpdateKind : int
	{
		None = 0,
		Optional = 1,
		Mandatory = 2,
	}
}
