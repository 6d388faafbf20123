/*
 * Shows one poll question with its answer choices and moves on once an answer is picked. RVJ finds
 * the question text and a content layout in CCT and writes Question.Question into the text on
 * start. In HPT it resolves the next item through SAU and passes it to YKT. BVJ adds a ListView of
 * AnswerOptions to that layout; tapping an option records it and calls HPT, and JKT reports it as
 * a single KAU.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    class RVJ :
        MY<LinearLayout>, XVJ
    {
        XGT targetItem;
        TextView questionText;
        LinearLayout contentLayout;

        protected LinearLayout YKT
        {
            get { return contentLayout; }
        }

        /// <summary>
        /// Uses the pollquestion_view layout and calls SAU.N(this) before CCT or OnStart can run.
        /// </summary>
        public RVJ() : base(
            Resource.Layout.pollquestion_view,
            2131427447)
        {
            SAU.N(this);				
        }

        public RVJ(System.IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer) :
            base(handle, transfer)
        { }
                
        protected override void CCT()
        {
            base.CCT();
            questionText = this.VKT<TextView>(
                Resource.Id.textViewQuestion);
            contentLayout = this.VKT<LinearLayout>(
                Resource.Id.linLayout);
        }

        public override void OnStart()
        {
            base.OnStart();
            questionText.abh(Question.Question, true);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            questionText.H(ApplicationItem.DP);
            questionText.SetTextColor(ApplicationItem.DP.BodyColor);
        }

        public XAU QuestionType { get; set; }

        public QAU Question { get; set; }

        /// <summary>
        /// Question and AnswerOptions are read in CreateList and OnStart, so both must be set
        /// before those run.
        /// </summary>
        public List<MAU> AnswerOptions { get; set; }       

        public virtual IEnumerable<KAU> JKT()
        {
            // The base type picks no answer and returns null, not an empty sequence.
            return null;
        }

        public virtual void HPT()
        {
            targetItem = SAU.N(this, ApplicationItem);
            // There are three outcomes. A target equal (==) to SAU.axl(ApplicationItem) is swapped
            // for the item SAU.N gives for IVJ, and any other non-null target goes to YKT as is. A
            // null target leads to a DR.J call instead.
            if (targetItem == SAU.axl(ApplicationItem))
            {
                ((PN)this).YKT(SAU.N(ApplicationItem, typeof(IVJ)));
            }
            else if (targetItem != null)
            {
                ((PN)this).YKT(targetItem);
            }
            else
            {
                DR.J(((PN)this).Context, IZT.U[""], IZT.U[QSS.NNH]);
            }
        }        
    }

    [OLJ("E5177D8A-5140-E211-B5B0-00155D130A1E", "Best")]
    sealed class BVJ : RVJ
    { 
        bool showImages;
        protected MAU selectedOption;
        protected ListView optionList;
        protected VAJ<MAU> optionAdapter;

        public BVJ()
        { }

        public BVJ(System.IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer) :
            base(handle, transfer)
        { }        

        protected override void CCT()
        {
            // base.CCT must run first, because CreateList adds the list to the content layout that
            // base.CCT looks up.
            base.CCT();            
            CreateList();
        }        

        public override void OnStart()
        {
            base.OnStart();
            BindOptions();
        }

        void CreateList()
        {
            // showImages is fixed from Question when the views are created, so Question must
            // already be set at that point.
            showImages = SAU.axo(Question);
            optionList = new ListView(((PN)this).Context);
            optionList.CacheColorHint = DCJ.T(QSS.RAT);
            optionList.LayoutParameters = new LinearLayout.LayoutParams(
                -1, -1);
            base.YKT.AddView(optionList);
        }

        void BindOptions()
        {
            // A new adapter is built on every OnStart, wrapping the current AnswerOptions with
            // BindOption for data and PrepareOptionView for per-view setup.
            optionAdapter = new VAJ<MAU>(
                ((PN)this).Context,
                Resource.Layout.activity_upload_listitem,
                AnswerOptions,
                BindOption,
                PrepareOptionView);
            optionList.Adapter = optionAdapter;
        }

        void PrepareOptionView(ref View view)
        {
            var button = view.FindViewById<DWButton>(Resource.Id.buttonUpload);
            // Detaching before attaching keeps exactly one OnOptionClicked handler per button,
            // even when a row view is prepared more than once.
            button.QI -= OnOptionClicked;
            button.QI += OnOptionClicked;
            if (!showImages)
            {
                var icon = view.FindViewById<DWImageView>(
                    Resource.Id.imageViewIcon);
                icon.Visibility = ViewStates.Gone;
            }
        }

        void OnOptionClicked(object sender, EventArgs e)
        {
            DWButton button = sender as DWButton;
            if (button != null)
            {
                // The option travels on the button's DWTag, set in BindOption; a tag that is not
                // an MAU is ignored.
                if (button.DWTag is MAU)
                {
                    selectedOption = button.DWTag as MAU;
                    HPT();
                }
            }
        }

        void BindOption(int position, View view, MAU option)
        {            
            var button = view.FindViewById<DWButton>(Resource.Id.buttonUpload);
            button.DWTag = option;
            using (var text = view.FindViewById<TextView>(
                Resource.Id.textViewTitle))
            {
                text.abh(option.Description, false);
                text.H(ApplicationItem.DP);
                text.SetTextColor(ApplicationItem.DP.TitleColor);
            }

            using (var text = view.FindViewById<TextView>(
                Resource.Id.textViewMessage))
            {
                text.abh(option.LongDescription, false);
                text.H(ApplicationItem.DP);
                text.SetTextColor(ApplicationItem.DP.BodyColor);
            }            

            if (showImages)
            {
                var icon = view.FindViewById<DWImageView>(
                    Resource.Id.imageViewIcon);
                icon.RequestedDimensions = new System.Drawing.Size(80, 80);
                icon.ImageUrl = option.ImageUrl;
            }
        }

        public override IEnumerable<KAU> JKT()
        {
            List<KAU> answers = new List<KAU>();
            // Exactly one KAU is returned, holding selectedOption, which stays null until an
            // option has been clicked.
            answers.Add(new KAU(Question,
                selectedOption,
                1));
            return answers;
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            optionList.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
        }
    }    
}
