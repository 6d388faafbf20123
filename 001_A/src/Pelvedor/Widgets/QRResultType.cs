namespace Pelvedor.Widgets
{
    /// <summary>
    /// The kind of content found in a scanned code.
    /// </summary>
    internal enum QRResultType
    {
        /// <summary>
        /// BuildingBlock is zero, so an unset value reads as BuildingBlock rather than Empty or
        /// Unknown.
        /// </summary>
        BuildingBlock,
        ContactInfo,
        Empty,
        Filter,
        Text,
        PhoneNumber,
        Unknown,
        URL,
        Email,
        SMS
    }
}
