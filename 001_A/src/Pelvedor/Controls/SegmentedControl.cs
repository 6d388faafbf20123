using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Controls
{
	/// <summary>
	/// utilizing a RadioGroup and it's childrenelements, to 
	/// manage selection of segments in this "fake-segmentedcontrol".
	/// </summary>
	internal class SegmentedControl : RadioGroup
	{

		#region Fields

        List<SegmentedControlButton> segments;
		float textSize;

		#endregion Initializer

		#region Constructor

        public SegmentedControl(Context context) : base(context)
		{
			segments = new List<SegmentedControlButton>();
		}

		#endregion Constructor

		#region Properties

        public List<SegmentedControlButton> Segments
		{
			get { return segments; }
		}

        /// <summary>
        /// Gets or sets the size of the text, which will be painted.
        /// </summary>
        /// <value>The size of the text.</value>
        public float TextSize
        {
            get
            {
                return textSize;
            }
            set
            {
                textSize = value;
                // Pushes the size to existing segments only; segments added later keep their own
                // value.
                segments.ForEach(seg => seg.TextSize = value);
            }
        }

		#endregion Properties
	}
}
