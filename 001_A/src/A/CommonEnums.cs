/*
 * Int-backed enums shared across namespace A. Each member has an explicit value, so a number cast
 * to one of these enums resolves by these values and not by declaration order. Reordering members
 * keeps their numbers, but renumbering changes what any cast number maps to.
 */
namespace A
{
    /// <summary>
    /// No member is 0, so default(DataOrigin) and an unset field hold an unnamed value.
    /// </summary>
    internal enum DataOrigin : int
    {
        Local = 1,
        Remote = 2,
        Cached = 3,
    }

    internal enum NotificationRepeatInterval : int
    {
        None = 0,
        Minute = 1,
        Hour = 2,
        Day = 3,
        Week = 4,
        Fortnight = 5,
        Month = 6,
        Year = 7,
    }




    internal enum ConnectionState : int
    {
        Unknown = 0,
        None = 1,
        Wifi = 2,
        Mobile = 3,
        Ethernet = 4,
    }

    internal enum SortDirection : int
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
    }

    internal enum DisplayOrientation : int
    {
        Unspecified = 0,
        Portrait = 1,
        Landscape = 2,
        Sensor = 3,
    }

    /// <summary>
    /// Default shares 0 with None, and Collection shares 22 with List, so each pair compares equal
    /// and ToString may return either name.
    /// </summary>
    internal enum FieldDataType : int
    {
        None = 0,
        Text = 1,
        Number = 2,
        Decimal = 3,
        Boolean = 4,
        Date = 5,
        Time = 6,
        DateTime = 7,
        Image = 8,
        Email = 10,
        Phone = 11,
        Url = 12,
        Html = 14,
        Location = 16,
        Video = 17,
        Audio = 18,
        File = 19,
        Color = 20,
        Guid = 21,
        List = 22,
        Rating = 23,
        Default = 0,
        Collection = 22,
        Signature = 33,
        /// <summary>
        /// Encrypted (8192) lies above TypeMask (4095, the low twelve bits). So Text | Encrypted =
        /// 8193, and 8193 &amp; TypeMask = 1 gives back Text.
        /// </summary>
        Encrypted = 8192,
        TypeMask = 4095,
        Unknown = -1,
    }

    internal enum ImageScaling : int
    {
        Fit = 0,
        Fill = 1,
        Center = 2,
    }

    internal enum MessageSeverity : int
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Critical = 4,
    }


    internal enum ListDirection : int
    {
        Vertical = 0,
        Horizontal = 1,
    }

    internal enum RepeatMode : int
    {
        None = 0,
        One = 1,
        All = 2,
    }
}
