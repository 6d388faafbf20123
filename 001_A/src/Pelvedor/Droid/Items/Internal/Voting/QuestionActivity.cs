/*
 * Base screen for one voting question. It finds the question text view and a container that
 * subclasses fill, shows Question.Question on start, and themes that text. Question, QuestionType
 * and AnswerOptions are plain settable properties, and Question must be assigned before OnStart
 * reads it. StartNextActivity asks XEW.I for the flow matching this activity, then opens the
 * thank-you screen, that flow, or a dialog.
 */
using A;

namespace Pelvedor.Droid.Items.Internal.Voting
{
    using global::Android.Widget;
    using System.Collections.Generic;

    internal class QuestionActivity : ScaleUpSuperActivity<LinearLayout>, IChosenAnswer
    {
        private FlowObject bestMatchingFlow = null;
        private TextView questionTextView;
        /// <summary>
        /// Exposed to subclasses only through MainContainer, and null until OnCreateManager runs.
        /// </summary>
        private LinearLayout MainLayout;
        private QuestionType questionType;
        private OEW question;
        private List<AnswerOption> answerOptions;

        public QuestionActivity() : base(2130903183, 2131493001)
        {
            XEW.I(this);
        }

        public QuestionActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {

        }

        protected LinearLayout MainContainer
        {
            get { return this.MainLayout; }
        }

        protected override void OnCreateManager()
        {
            base.OnCreateManager();

            this.questionTextView = this.FindView<TextView>(2131493342);
            this.MainLayout = this.FindView<LinearLayout>(2131493042);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Question must already be assigned here, or Question.Question throws a
            // NullReferenceException.
            AndroidExtensions.ajh(this.questionTextView, Question.Question, true);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            AndroidExtensions.ApplyTypefaceFilter(questionTextView, ApplicationItem.Style, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));
            questionTextView.SetTextColor(ApplicationItem.Style.BodyColor);
        }

        public QuestionType QuestionType
        {
            get { return questionType; }
            set { questionType = value; }
        }

        public OEW Question
        {
            get { return question; }
            set { question = value; }
        }

        public List<AnswerOption> AnswerOptions
        {
            get { return answerOptions; }
            set { answerOptions = value; }
        }

        public virtual IEnumerable<ZEW> CreateVotingIdentifiers()
        {
            // Subclasses override this; the base returns null rather than an empty sequence.
            return null;
        }

        public virtual void StartNextActivity()
        {
            this.bestMatchingFlow = XEW.I(this, this.ApplicationItem);
            // When the matching flow equals the one XEW.arw returns, the thank-you activity opens
            // instead of that flow. Otherwise a non-null flow opens directly and null leads to a
            // dialog, so exactly one of the three outcomes happens.
            if (this.bestMatchingFlow == XEW.arw(this.ApplicationItem))
            {
                this.StartActivity(XEW.I(this.ApplicationItem, typeof(ThankYouActivity)));
                return;
            }
            if (this.bestMatchingFlow != null)
            {
                this.StartActivity(this.bestMatchingFlow);
                return;
            }
            ET.ShowDialog(this.CurrentActivity, KV.J[""], KV.J[HRV.W(79816)]);
        }
    }
}
