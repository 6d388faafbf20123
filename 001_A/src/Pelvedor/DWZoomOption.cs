/*
 * Holds a zoom setup: mode, factor, and phone and tablet column counts that start at 1, plus
 * settings that only the class itself can replace.
 */
namespace Pelvedor
{
    internal class DWZoomOption
    {
		public DWGuiZoomMode Settings
		{ get; private set; }

		public ZoomMode ZoomMode { get; set; }
		public float ZoomFactor { get; set; }
		public float PhoneColumns { get; set; }
		public float TabletColumns { get; set; }

        public DWZoomOption(DWGuiZoomMode settings)
        {
			PhoneColumns = 1f;
            TabletColumns = 1f;
			Settings = settings;
        }
    } 
}
