/*
 * Radio group that keeps its own list of segment buttons, so one text size can be pushed to all of
 * them.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace A
{
    sealed class SegmentedRadioGroup : RadioGroup
    {
        List<SegmentButton> lstButtons;
        public List<SegmentButton> Buttons
        {
            get { return lstButtons; }
        }

        float item_textSize;
        public float LabelTextSize
        {
            get { return item_textSize; }
            // Only buttons already in the list get this size; buttons added later keep their own
            // size until it is set again.
            set
            {
                this.item_textSize = value;
                lstButtons.ForEach(item => item.LabelTextSize = value);
            }
        }

        public SegmentedRadioGroup(Context context) : base(context)
        {
            lstButtons = new List<SegmentButton>();
        }
    }
}
