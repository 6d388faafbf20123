/*
 * Shows a pageable set of content items, one child page per item, starting at the item whose Id
 * matches a value stored on ApplicationItem. OnViewCreated runs LoadContent, which resolves the
 * list, finds the start index, builds the pager adapter and adds navigation buttons. Swipes and
 * the previous and next buttons all set currentIndex and then call ShowCurrentPage.
 * ShowCurrentPage moves the pager, updates the buttons, calls HTN.N for the item left and the item
 * entered, and records the current item's name. MN builds a share intent from the current item
 * using a lazily built text template and the first image field.
 */
using Pelvedor.Controls.ActionBar;
namespace Pelvedor
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Android.OS;
    using global::Android.Support.V4.View;
    using global::Android.Views;
    using System;
    using global::Android.Runtime;
	using Pelvedor.Components.Animation.Transition;
	using Pelvedor.Controls;
	using A;

    sealed class GenericMasterDetailView : IP
    {
        NGN contentList;
        /// <summary>
        /// currentContent and currentIndex must stay in step with contentList; ShowCurrentPage
        /// reconciles them after each index change.
        /// </summary>
        CMSListContent currentContent;
        CustomViewPager viewPager;
        Controls.CirclePageIndicator pageIndicator;
        int currentIndex;
        List<RYF> detailFields;
        SSN sharingTemplate;

        public GenericMasterDetailView() : base(2130903142, 2131427434)
        {
            currentIndex = 0;
        }

        public GenericMasterDetailView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// True when the field's Name or DisplayName equals any target, ignoring case; both must be
        /// non-null because ToLower is called on them first.
        /// </summary>
        static bool Compare(RYF f, params String[] target)
        {
            string f_name = f.Name.ToLower();
            string f_displayname = f.DisplayName.ToLower();
            if (target.Contains(f_name, StringComparer.OrdinalIgnoreCase) || target.Contains(f_displayname,StringComparer.OrdinalIgnoreCase)) {
                return true;
            }
            return false;
        }

        TransitionEffect Transition
        {
            get
            {
                return A.KS.G( ApplicationItem, XVA.G(121835));
            }
        }

        internal override void MN()
        {
            var cmsContent = currentContent;
            if (cmsContent == null) { return; }
            // Stays empty when no template exists; together with an empty image URL this ends the
            // method without starting anything.
            var sharingHtml = "";
            // Reading the property builds and caches the template in the sharingTemplate field,
            // which the next line reads, so this check must come first.
            if (SharingTemplate != null)
            {
                sharingHtml = sharingTemplate.O(cmsContent);
                sharingHtml = System.Web.HttpUtility.HtmlDecode(sharingHtml);
            }
            var imageUrl = "";
            // Only the first field that IsImageField accepts is used, even if several exist.
            var photoField = ((EBF<CMSListContent>)JP).O.FirstOrDefault(IsImageField);
            if (photoField != null)
            {
                var url = GAN.jvr(IQN.G<CMSListContent>(cmsContent, photoField));
                LLN.I(XVA.G(170317), new object[] { url });
                imageUrl = url;
            }
            if (string.IsNullOrEmpty(sharingHtml) && string.IsNullOrEmpty(imageUrl)) { return; }
            // Both sizes are resolved through the image cache, and both stay null when HAF.O
            // returns true for the URL.
            var imageRawURL = HAF.O(imageUrl) ? null : RS.C.ImageCache.H(imageUrl, ImageRequestSize.Raw);
            var imageMobileURL = HAF.O(imageUrl) ? null : RS.C.ImageCache.H(imageUrl, ImageRequestSize.Mobile);
            // With no image URL only the text goes into the intent; otherwise the text is sent
            // together with both image URLs.
            var intent = string.IsNullOrEmpty(imageUrl) ? FIF.N(sharingHtml, MMN.G[XVA.G(105814)] + XVA.G(93158)) : FIF.I(sharingHtml, MMN.G[XVA.G(105814)] + XVA.G(93158), imageRawURL, imageMobileURL);
            StartActivity(intent);
        }

        protected SSN SharingTemplate
        {
            get
            {
				// The lock makes concurrent readers compute the template text and create the SSN
				// instance only once.
				lock (yv)
				{
					// The template text is kept on the view under a key and only derived when that
					// entry is empty, so a value already present takes precedence.
					if (string.IsNullOrEmpty(this[XVA.G(156836)]))
					{
                        var nameField = FindNameField();
                        if (nameField != null)
                        {
                            var secondField = ((EBF<CMSListContent>)JP).O.FirstOrDefault(IsSecondaryField);
                            if (secondField == null)
                            {
                                // With a name field but no secondary field, the format gets one
                                // argument; with both fields it gets the two field names.
                                this[XVA.G(156836)] = string.Format(XVA.G(85203), nameField.Name);
                            }
                            else
                            {
                                this[XVA.G(156836)] = string.Format(XVA.G(170338), nameField.Name, secondField.Name);
                            }
                        }
                        else
                        {
                            // Without any name field, the text comes from MMN.G instead of a
                            // format string.
                            this[XVA.G(156836)] = MMN.G[XVA.G(170403)];
                        }
                    }

                    // Created once; later changes to the stored text do not rebuild the cached
                    // instance.
                    if (sharingTemplate == null)
                    {
                        sharingTemplate = new SSN(this[XVA.G(156836)]);
                    }
					return sharingTemplate;
				}
            }
        }

        protected RYF FindNameField()
        {
            // Matches on the listed names, checked against both Name and DisplayName, win over the
            // data-type fallback below.
            var names = new[] { XVA.G(170470), XVA.G(86569), XVA.G(170479), XVA.G(84902) };
            var field = ((EBF<CMSListContent>)JP).O.FirstOrDefault(f => Compare(f, names));
            if (field == null)
            {
                field = ((EBF<CMSListContent>)JP).O.FirstOrDefault(IsDefaultNameField);
            }
            return field;
        }

        protected override void IN()
        {
            base.IN();
            viewPager = ZP<CustomViewPager>(2131427592);
            // EnableSwipe is off only for TransitionEffect.None; PageMargin is 20 dip or 0,
            // depending on what HAF.G returns.
            if (!AndroidExtensions.jkn(viewPager))
            {
                viewPager.EnableSwipe = Transition != TransitionEffect.None;
                viewPager.PageMargin = HAF.G(Transition, new TransitionEffect[1]) ? AndroidExtensions.Dip(20, null) : 0;
            }
            pageIndicator = ZP<Controls.CirclePageIndicator>(2131427593);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            LoadContent();
        }

        void LoadContent()
        {
            try
            {
                var structure = NVF.I(ApplicationItem);
                if (structure == null)
                {
                    LLN.N(XVA.G(170490), new object[0]);
                    return;
                }
                var contentId = string.Empty;
                // A missing argument defaults to Guid.Empty, which leaves contentId empty and
                // selects the other IQN call below.
                var contentGuid = (Guid)OJN.G<string, object>(ApplicationItem.Arguments, XVA.G(170579), Guid.Empty);
                if (contentGuid != Guid.Empty)
                {
                    contentId = contentGuid.ToString();
                }
                NGN content = null;
                if (!string.IsNullOrEmpty(contentId))
                {
                    content = IQN.N(structure, contentGuid, true);
                }
                else
                {
                    content = IQN.G(structure, true, null);
                }
                // A DataObject on ApplicationItem replaces the loaded list. If it is not an NGN,
                // the cast gives null and the next check stops loading; that check also requires
                // content itself to be non-null.
                contentList = ApplicationItem.DataObject == null ? content : ApplicationItem.DataObject as NGN;
                if (content == null || contentList == null)
                {
                    LLN.N(XVA.G(170604), new object[0]);
                    return;
                }
                // The start item is the one whose Id text matches the value IsSelectedContent
                // reads from ApplicationItem; with no match, loading ends before any adapter is
                // set.
                currentContent = contentList.FirstOrDefault(IsSelectedContent);
                if (currentContent == null)
                {
                    LLN.N(XVA.G(170880), new object[0]);
                    return;
                }
                currentIndex = contentList.IndexOf(currentContent);
                LoadDetailFields();
                // Pages are created on demand by CreatePage from their list position.
                viewPager.Adapter = new KC<CMSListContent>(ChildFragmentManager, contentList, new KC<CMSListContent>.WC(CreatePage), null);
                AndroidExtensions.G(pageIndicator, false, true);
                new OZ(viewPager, A.KS.G(ApplicationItem, XVA.G(121835)), 1000);
                // Unsubscribed again in ReleaseViewPager when the view is destroyed.
                viewPager.PageSelected += OnPageSelected;
                // Navigation buttons are only added for more than one item;
                // UpdateNavigationButtons uses the same condition.
                if (contentList.Count > 1)
                {
                    AMActionBar.AddPreviousButton(ShowPrevious);
                    AMActionBar.AddNextButton(ShowNext);
                }
                SelectPage(currentIndex);
                ShowCurrentPage();
            }
            catch (Exception e)
            {
                // Any exception during loading is passed as text to LLN.G rather than propagated.
                LLN.G(XVA.G(170963), new object[] { e.ToString() });
            }
        }

        void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            SelectPage(e.Position);
            ShowCurrentPage();
        }

        void LoadDetailFields()
        {
            var fields = ((EBF<CMSListContent>)contentList).O.ToList();
            var excludedNames = new[] { XVA.G(86569), XVA.G(171026), XVA.G(171043), XVA.G(171060), XVA.G(171079) };
            // Keeps visible fields for which IJN.G returns -1 against the excluded names, then
            // sorts by Order and then Name; fields with a null Order sort ahead of numbered ones.
            detailFields = fields
                .Where(f => f.IsVisible && IJN.G(excludedNames, f.Name.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase) == -1)
                .OrderBy(FieldOrder)
                .ThenBy(FieldName)
                .ToList();
        }

        global::Android.Support.V4.App.Fragment CreatePage(int position, IList<CMSListContent> items)
        {
            // Each page gets its item, the shared detail field list, ApplicationItem, and MN as
            // its action.
            return new AC(items[position], detailFields, ApplicationItem, new Action(MN));
        }

        void SelectPage(int position)
        {
            currentIndex = position;
        }

        void ShowPrevious()
        {
            // currentIndex must stay within contentList, because ShowCurrentPage indexes the list
            // directly.
            SelectPage(currentIndex - 1);
            ShowCurrentPage();
        }

        void UpdateNavigationButtons()
        {
            if (contentList.Count > 1)
            {
                // With 3 items, index 0 disables page-up and enables page-down; index 2 does the
                // reverse; index 1 enables both.
                AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, currentIndex > 0);
                AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, currentIndex < contentList.Count - 1);
            }
        }

        void ShowNext()
        {
            SelectPage(currentIndex + 1);
            ShowCurrentPage();
        }

        void ShowCurrentPage()
        {
            UpdateNavigationButtons();
            // The move is animated only when a transition other than None is configured.
            viewPager.SetCurrentItem(currentIndex, Transition != TransitionEffect.None);
            // KeyValue is cleared first and set again only when there is a current item, so a null
            // entry leaves it null.
            ApplicationItem.KeyValue = null;
            // Compared by reference, so HTN.N is called only when the item actually changes: with
            // VTN.V for the item being left and VTN.I for the item being entered.
            if (currentContent != contentList[currentIndex])
            {
                if (currentContent != null)
                {
                    HTN.N(HTN.ITN.G, HTN.VTN.V, YTN.G.V, currentContent.Name, null, null, null);
                }
                if (contentList[currentIndex] != null)
                {
                    HTN.N(HTN.ITN.G, HTN.VTN.I, YTN.G.V, contentList[currentIndex].Name, null, null, null);
                }
                currentContent = contentList[currentIndex];
            }
            if (currentContent != null)
            {
                ApplicationItem.KeyValue = currentContent.Name;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            if (currentContent != null)
            {
                // Repeats the VTN.I call made when an item is entered.
                HTN.N(HTN.ITN.G, HTN.VTN.I, YTN.G.V, currentContent.Name, null, null, null);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            AR.G(DW.O);
            if (currentContent != null)
            {
                // Mirrors the VTN.V call made when an item is left.
                HTN.N(HTN.ITN.G, HTN.VTN.V, YTN.G.V, currentContent.Name, null, null, null);
            }
        }

        public override void OnDestroyView()
        {
            // The pager's handler is removed and the pager destroyed before the base teardown
            // runs.
            AndroidExtensions.NotDestroyed(viewPager, ReleaseViewPager);
            base.OnDestroyView();
        }

        static bool IsImageField(RYF field)
        {
            return field.DataTypeId == AI.NN.AF || field.DataTypeId == AI.NN.OF;
        }

        static bool IsSecondaryField(RYF field)
        {
            return string.Equals(field.Name, XVA.G(103410), StringComparison.OrdinalIgnoreCase);
        }

        static bool IsDefaultNameField(RYF field)
        {
            return field.DataTypeId == AI.NN.G;
        }

        bool IsSelectedContent(CMSListContent content)
        {
            // A missing value is replaced by an empty string, so the comparison never sees null.
            return content.Id.ToString() == (ApplicationItem[XVA.G(171102)] ?? string.Empty);
        }

        static int? FieldOrder(RYF field)
        {
            return field.Order;
        }

        static string FieldName(RYF field)
        {
            return field.Name;
        }

        void ReleaseViewPager(CustomViewPager pager)
        {
            pager.PageSelected -= OnPageSelected;
            AndroidExtensions.Destroy(pager);
        }
    }
}
