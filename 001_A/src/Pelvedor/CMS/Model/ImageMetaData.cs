namespace Pelvedor.CMS.Model
{
    using System.Diagnostics;
    using Pelvedor.DataModel;

    /// <summary>
    /// Meta data describing an image.
    /// </summary>
    [DebuggerDisplay("ImageMetaData[{Id}]{CanChangeColor}")]
    internal sealed class ImageMetaData : AMObject
    {
        /// <summary>
        /// Defaults to false, so the image colour stays fixed unless this is set.
        /// </summary>
        private bool canChangeColor;

        public ImageMetaData()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the color of the image can be changed.
        /// </summary>
        public bool CanChangeColor
        {
            get { return this.canChangeColor; }
            set { this.canChangeColor = value; }
        }
    }
}
