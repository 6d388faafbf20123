namespace Pelvedor.Nabu
{
    using System;

    /// <summary>
    ///     Associates a product or price identifier and an optional name
    ///     with a class or interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface,
        Inherited = false, AllowMultiple = true)]
    internal sealed class SkuAndPriceAttribute : Attribute
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SkuAndPriceAttribute"/>
        ///     class.
        /// </summary>
        public SkuAndPriceAttribute()
            : this(string.Empty, null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SkuAndPriceAttribute"/>
        ///     class.
        /// </summary>
        /// <param name="id">
        ///     The unique identifier for this price or package, given as a
        ///     GUID.
        /// </param>
        public SkuAndPriceAttribute(string id)
            : this(id, null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SkuAndPriceAttribute"/>
        ///     class.
        /// </summary>
        /// <param name="id">
        ///     The unique identifier for this price or package, given as a
        ///     GUID.
        /// </param>
        /// <param name="name">
        ///     The name for this variant.
        /// </param>
        public SkuAndPriceAttribute(string id, string name)
        {
            // The parameterless constructor passes an empty string, so it always throws here. Null
            // and empty ids both raise ArgumentNullException.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id),
                    "There is no identifier - have a look at the app product " +
                    "readiness checklist for further help.");
            }

            Guid guid;

            // Any layout Guid.TryParse accepts passes, with or without hyphens or braces.
            // Whitespace or other text still fails.
            if (!Guid.TryParse(id, out guid))
            {
                throw new ArgumentException(
                    "The syntax of the id is invalid - follow the guidelines " +
                    "and ask your product owner for the correct price and " +
                    "product id. ");
            }

            // Only the parsed Guid is kept, so differently written forms of the same id compare
            // equal.
            ID = guid;
            // Name is not checked and stays null when omitted.
            Name = name;
        }

        /// <summary>
        ///     Gets the unique identifier for this price or package.
        /// </summary>
        public Guid ID { get; private set; }

        /// <summary>
        ///     Gets the name of this entity.
        /// </summary>
        public string Name { get; private set; }
    }
}
