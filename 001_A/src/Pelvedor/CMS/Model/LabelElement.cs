namespace Pelvedor.CMS.Model
{
    using System;

    /// <summary>
    /// The settings of a label placed beside an element.
    /// </summary>
    internal sealed class LabelElement : ElementSettings
    {
        private ElementDefinition owner;
        private DWPadding takenPadding;
        private LabelPosition position;
        private ScriptExpression valueExpression;

        public LabelElement(string expression, ElementDefinition owner)
            : base(owner.Settings)
        {
            this.owner = owner;
            // The expression is parsed at construction, so parse problems show up when the label
            // is created.
            this.ValueExpression = ExpressionParser.Parse(expression, ElementDefinition.DefaultScope, null);
            LabelPosition parsedPosition;
            // Reads owner["LabelPosition"] case-insensitively, and numeric text such as "2" also
            // parses. A missing or unparsable value leaves the position at Top.
            if (Enum.TryParse<LabelPosition>(this.GetSetting("Position"), true, out parsedPosition))
            {
                this.Position = parsedPosition;
            }

            // Runs after Position is set, so initialization sees the parsed side.
            this.Initialize();
        }

        /// <summary>
        /// The side of the element on which the label is placed.
        /// </summary>
        public enum LabelPosition
        {
            Top = 0,
            Left = 1,
            Right = 2,
            Bottom = 3,
        }

        public LabelPosition Position
        {
            get { return this.position; }
            private set { this.position = value; }
        }

        public ScriptExpression ValueExpression
        {
            get { return this.valueExpression; }
            private set { this.valueExpression = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the label is placed above or below the element.
        /// </summary>
        public bool IsVertical
        {
            get
            {
                // True for Top and Bottom, false for Left and Right.
                if (this.Position != LabelPosition.Top)
                {
                    return this.Position == LabelPosition.Bottom;
                }

                return true;
            }
        }

        protected override string GetSetting(string key)
        {
            // Every key is prefixed with "Label", e.g. "Position" reads owner["LabelPosition"].
            return this.owner[string.Format("Label{0}", key)];
        }

        /// <summary>
        /// Takes over the part of the padding that lies on the side of the label.
        /// </summary>
        /// <param name="padding">The padding of the element.</param>
        public void TakePadding(DWPadding padding)
        {
            // Only the first call takes padding. Later calls log a warning and leave the element
            // padding untouched.
            if (this.takenPadding != null)
            {
                LogEntry.Warning("The label padding was already taken.");
                return;
            }

            switch (this.Position)
            {
                case LabelPosition.Top:
                    // The element loses only its top padding. Its side paddings are copied to the
                    // label but also stay on the element.
                    this.takenPadding = new DWPadding(padding.Top, padding.Right, 0, padding.Left);
                    padding.Top = 0;
                    return;
                case LabelPosition.Bottom:
                    this.takenPadding = new DWPadding(0, 0, padding.Bottom, 0);
                    padding.Bottom = 0;
                    return;
                case LabelPosition.Left:
                    // The gap toward the element is at least 5, e.g. a right padding of 2 becomes
                    // 5. The element keeps its right padding.
                    this.takenPadding = new DWPadding(0, Math.Max(padding.Right, 5), 0, padding.Left);
                    padding.Left = 0;
                    return;
                case LabelPosition.Right:
                    this.takenPadding = new DWPadding(0, padding.Right, 0, 0);
                    padding.Right = 0;
                    return;
                // An undefined position takes nothing, and takenPadding stays null.
                default:
                    return;
            }
        }

        /// <summary>
        /// Creates the layout cell of the label.
        /// </summary>
        /// <param name="weight">The weight of the cell.</param>
        /// <returns>The layout cell.</returns>
        public CellLayout CreateLayout(float weight = 1f)
        {
            CellLayout layout = new CellLayout();
            // The margin starts at zero, so the label spacing is exactly the padding taken from
            // the element.
            layout.Margin = new DWPadding(0);
            layout.Gravity = DWAlignment.Center;
            layout.Weight = weight;
            layout.Border = 0f;
            layout.Margin.Add(this.takenPadding);
            return layout;
        }
    }
}
