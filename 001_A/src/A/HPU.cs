/*
 * A question screen on a linear-layout view. CBI binds the question label and the answer
 * container, OnStart fills the label from Question, and ApplyTheme styles it from the item's
 * Style. QuestionType, Question and AnswerOptions are plain slots that outside code fills before
 * the screen shows, and RVI picks where the user goes next.
 */
using System.Collections.Generic;

namespace A
{
    #region HPU

    internal class HPU : TS<Android.Widget.LinearLayout>, XPU
    {
        #region Private Variables

        private Pelvedor.ApplicationItem nextItem;

        private Android.Widget.TextView questionLabel;

        private Android.Widget.LinearLayout answerContainer;

        private MQB questionType;

        private FQB question;

        private List<JQB> answerOptions;

        #endregion

        #region Constructors

        /// <summary>
        /// Unlike the handle constructor below, this one also runs NVB.Y(this) after the base
        /// constructor.
        /// </summary>
        public HPU() : base(2130903175, 2131427447)
        {
            NVB.Y(this);
        }

        /// <summary>
        /// Xamarin.Android calls this form to wrap an existing Java instance, and it does no setup
        /// of its own.
        /// </summary>
        public HPU(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        #endregion

        #region Private Properties

        protected Android.Widget.LinearLayout TZI
        {
            get
            {
                return this.answerContainer;
            }
        }

        #endregion

        #region TS Framework

        /// <summary>
        /// This is the only place questionLabel is assigned, so OnStart and ApplyTheme need CBI to
        /// have run first, or SetTextColor throws on null.
        /// </summary>
        protected override void CBI()
        {
            base.CBI();
            this.questionLabel = this.FindView<Android.Widget.TextView>(2131427781);
            this.answerContainer = this.FindView<Android.Widget.LinearLayout>(2131427488);
        }

        public override void OnStart()
        {
            base.OnStart();
            Android.Widget.TextView label = Pelvedor.AndroidExtensions.abc(this.questionLabel, this.Question.Question, true);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            Pelvedor.AndroidExtensions.Z(this.questionLabel, this.ApplicationItem.Style, "");
            this.questionLabel.SetTextColor(this.ApplicationItem.Style.BodyColor);
        }
        #endregion

        #region XPU Framework

        public MQB QuestionType
        {
            get
            {
                return this.questionType;
            }
            set
            {
                this.questionType = value;
            }
        }

        public FQB Question
        {
            get
            {
                return this.question;
            }

            set
            {
                this.question = value;
            }
        }

        public List<JQB> AnswerOptions
        {
            get
            {
                return this.answerOptions;
            }

            set
            {
                this.answerOptions = value;
            }
        }

        /// <summary>
        /// Callers get null, not an empty sequence, unless a subclass overrides this, so they must
        /// check for null before enumerating.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<OQB> WKI()
        {
            return null;
        }

        public virtual void RVI()
        {
            // There are three outcomes. If the next item equals what NVB.axf returns for this
            // item, an activity built by NVB.Y(ApplicationItem, typeof(NXU)) starts in its place.
            // Any other non-null item starts directly. With no next item, A.QJ.U is called with
            // two HGI.R strings and nothing is started.
            this.nextItem = NVB.Y(this, this.ApplicationItem);

            if (this.nextItem == NVB.axf(this.ApplicationItem))
            {
                StartActivity(NVB.Y(this.ApplicationItem, typeof(NXU)));
            }
            else if (this.nextItem != null)
            {
                StartActivity(this.nextItem);
            }
            else if (this.nextItem == null)
            {
                A.QJ.U(((VK)this).Context, HGI.R[""], HGI.R[WEB.U(217061)]);
            }
        }

        #endregion
    }

    #endregion
}
