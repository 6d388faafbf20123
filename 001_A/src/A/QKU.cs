/*
 * Pages through the entries of a CMSList with one VP fragment per entry, starting at the entry
 * whose Id matches a value in ApplicationItem. OnViewCreated calls LoadContent, which loads the
 * list, picks the starting entry, builds the visible field list and wires up the pager and the
 * navigation buttons. Swipes and the previous and next buttons all end in ShowCurrent. ShowCurrent
 * keeps curPosition, currentItem, the pager and ApplicationItem.KeyValue in step and records a
 * TJI.LU call for the entry left and the one entered. IRI builds a share intent from
 * ShareTemplate's text and the entry's image field.
 */
using JQU = Pelvedor.Util;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Pelvedor;
using Pelvedor.Components.Animation.Transition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace A
{
    internal sealed class QKU : VK
    {
        /// <summary>
        /// List being paged: ApplicationItem.DataObject when that is set, otherwise the list
        /// LoadContent loads.
        /// </summary>
        CMSList contents;
        CMSListContent currentItem;
        CustomViewPager viewPager;
        Pelvedor.Controls.CirclePageIndicator circlePageIndicator;

        int curPosition;
        private List<XCU> serviceParameters;
        /// <summary>
        /// Built once from the share template text and then reused; ShareTemplate creates it on
        /// first read.
        /// </summary>
        private XEI bootstrapTitle;

        public QKU()
            : base(2130903144, 2131427447)
        {
            this.curPosition = 0;
        }

        public QKU(IntPtr javaReference, JniHandleOwnership transfer)
          : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Read from ApplicationItem through JV.H on every access; None turns off swiping and
        /// animated page changes.
        /// </summary>
        private TransitionEffect transitionEffect
        {
            get
            {
                return JV.H(this.ApplicationItem, WEB.U(120284));
            }
        }
        #region "partial onActionBarPreferenceFragment methods"

        /// <summary>
        /// Shares currentItem. The text is the entry formatted by bootstrapTitle and HTML-decoded,
        /// and the image is the value of the first field of type IL.II.BU or IL.II.RU. With both
        /// empty nothing happens. With text only, QLU.U builds the intent; otherwise QLU.R also
        /// receives raw-size and mobile-size image cache URLs.
        /// </summary>
        internal override void IRI()
        {
            CMSListContent page = this.currentItem;
            if (page == null)
                return;

            var requestDataText = "";
            // Reading ShareTemplate is what creates bootstrapTitle for the next line. The getter
            // never returns null, so this branch always runs.
            if (this.ShareTemplate != null)
            {
                requestDataText = this.bootstrapTitle.GU((object)page);
                requestDataText = HttpUtility.HtmlDecode(requestDataText);
            }
            var imageId = "";
            var photo = ((CMSList<CMSListContent>)this.TZI).DataFields.FirstOrDefault((Func<XCU, bool>)(field =>
            {
                if (!(field.DataTypeId == IL.II.BU))
                    return field.DataTypeId == IL.II.RU;
                return true;
            }));
            if (photo != null)
            {
                var photoValue = ZRI.amv(NAI.T<CMSListContent>(page, photo));
                ZWI.UU(WEB.U(173424), new object[] { photoValue });
                imageId = photoValue;
            }
            if (string.IsNullOrEmpty(requestDataText) && string.IsNullOrEmpty(imageId))
                return;

            var imageUrl = HBU.I(imageId) ? null : YV.SB.ImageCache.FU(imageId, ImageRequestSize.Raw);
            var Url = HBU.I(imageId) ? null : YV.SB.ImageCache.FU(imageId, ImageRequestSize.Mobile);
            Intent intent = string.IsNullOrEmpty(imageId) ? QLU.U(requestDataText, string.Concat(HGI.R[WEB.U(104414)], WEB.U(91875))) : QLU.R(requestDataText, string.Concat(HGI.R[WEB.U(104414)], WEB.U(91875)), imageUrl, Url);
            this.StartActivity(intent);
        }
        #endregion "partial onActionBarPreferenceFragment methods"

        /// <summary>
        /// Under a lock on OR, fills in empty template text. It formats the text from the title
        /// field, and also from a field with one specific name when that field exists. Without a
        /// title field, it falls back to a string from HGI.R. bootstrapTitle is built from the
        /// stored text only once, so later changes to that text do not rebuild it.
        /// </summary>
        protected XEI ShareTemplate
        {
            get
            {
                lock (this.OR)
                {
                    if (string.IsNullOrEmpty(this[WEB.U(159943)]))
                    {
                        XCU titleField = this.FindTitleField();
                        if (titleField != null)
                        {
                            var Name = ((CMSList<CMSListContent>)this.TZI).DataFields.FirstOrDefault<XCU>((Func<XCU, bool>)(field => string.Equals(field.Name, WEB.U(102010), StringComparison.OrdinalIgnoreCase)));
                            if (Name == null)
                                this[WEB.U(159943)] = string.Format(WEB.U(84241), (object)titleField.Name);
                            else
                                this[WEB.U(159943)] = string.Format(WEB.U(173445), (object)titleField.Name, (object)Name.Name);
                        }
                        else
                            this[WEB.U(159943)] = HGI.R[WEB.U(173510)];
                    }
                    if (this.bootstrapTitle == null)
                        this.bootstrapTitle = new XEI(this[WEB.U(159943)]);
                    return this.bootstrapTitle;
                }
            }
        }

        /// <summary>
        /// Returns the first field whose Name or DisplayName matches one of four candidates,
        /// ignoring case. Failing that, it returns the first field of type IL.II.N, or null if
        /// neither exists.
        /// </summary>
        protected XCU FindTitleField()
        {
            string[] options = {
                    WEB.U(173577),
                    WEB.U(85645),
                    WEB.U(173586),
                    WEB.U(83940)
                };
            var f = ((CMSList<CMSListContent>)this.TZI).DataFields.FirstOrDefault<XCU>((Func<XCU, bool>)(field =>
            {
                string lower = field.Name.ToLower();
                string displayLower = field.DisplayName.ToLower();
                return options.Contains(lower, (IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase)
                    || options.Contains(displayLower, (IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
            }));
            if (f == null)
                f = ((CMSList<CMSListContent>)this.TZI).DataFields.FirstOrDefault<XCU>((Func<XCU, bool>)(field => field.DataTypeId == IL.II.N));
            return f;
        }

        /// <summary>
        /// Finds the pager and indicator by resource id. Swiping is enabled unless the transition
        /// is None. The page margin is 20 dip when HBU.N returns true for the transition and a
        /// one-element array holding the enum's default value, and 0 otherwise.
        /// </summary>
        protected override void CBI()
        {
            base.CBI();
            this.viewPager = this.OZI<CustomViewPager>(2131427607);
            if (!AndroidExtensions.aay((View)this.viewPager))
            {
                this.viewPager.EnableSwipe = !(this.transitionEffect == TransitionEffect.None);
                this.viewPager.PageMargin = HBU.N<TransitionEffect>(this.transitionEffect, new TransitionEffect[1]) ? AndroidExtensions.Dip(20, (Context)null) : 0;
            }
            this.circlePageIndicator = this.OZI<Pelvedor.Controls.CirclePageIndicator>(2131427608);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            this.LoadContent();
        }

        /// <summary>
        /// Each failure path logs through ZWI.C and returns before an adapter is set. Any exception
        /// is logged through ZWI.H instead of propagating.
        /// </summary>
        private void LoadContent()
        {
            try
            {
                ApplicationItem store = JQU.Z(this.ApplicationItem);
                if (store == null)
                {
                    ZWI.C(WEB.U(173597), new object[0]);
                    return;
                }
                string input = string.Empty;
                // A non-empty Guid in the arguments selects the list through NAI.O; otherwise
                // NAI.T is called without an id.
                Guid guid = (Guid)WDI.Z<string, object>(this.ApplicationItem.Arguments, WEB.U(173686), (object)Guid.Empty);
                if (guid != Guid.Empty)
                    input = guid.ToString();
                CMSList loadedContents;
                if (!string.IsNullOrEmpty(input))
                    loadedContents = NAI.O(store, new Guid?(guid), true);
                else
                    loadedContents = NAI.T(store, true, default(Guid?));
                // A DataObject overrides the loaded list, yet the loaded list must still be
                // non-null to continue. A DataObject that is not a CMSList becomes null and stops
                // setup.
                this.contents = this.ApplicationItem.DataObject == null ? loadedContents : this.ApplicationItem.DataObject as CMSList;
                if (loadedContents == null || this.contents == null)
                {
                    ZWI.C(WEB.U(173711), new object[0]);
                    return;
                }
                // Compares each Id's string form with the value under WEB.U(174209); a missing
                // value is compared as the empty string.
                currentItem = contents.FirstOrDefault(c => c.Id.ToString() == (ApplicationItem[WEB.U(174209)] ?? string.Empty));

                if (currentItem == null)
                {
                    ZWI.C(WEB.U(173987), new object[0]);
                    return;
                }
                this.curPosition = this.contents.IndexOf(currentItem);
                this.LoadVisibleFields();
                // The adapter creates pages through CreatePage, so serviceParameters must be
                // filled before this line.
                this.viewPager.Adapter = (PagerAdapter)new WP<CMSListContent>(this.ChildFragmentManager, (IList<CMSListContent>)this.contents, new WP<CMSListContent>.JP(this.CreatePage), (WP<CMSListContent>.FP)null);
                AndroidExtensions.Z((View)this.circlePageIndicator, false, true);
                new QD((ViewPager)this.viewPager, this.transitionEffect, 1000);
                this.viewPager.PageSelected += new EventHandler<ViewPager.PageSelectedEventArgs>(this.OnPageSelected);
                // Navigation buttons are added only when there is more than one entry, the same
                // guard UpdateNavigationButtons uses.
                if (this.contents.Count > 1)
                {
                    this.AMActionBar.AddPreviousButton(new Action(this.ShowPrevious));
                    this.AMActionBar.AddNextButton(new Action(this.ShowNext));
                }
                this.SetPosition(this.curPosition);
                this.ShowCurrent();
            }
            catch (Exception ex)
            {
                ZWI.H(WEB.U(174070), new object[1]
                {
                    (object) ex.ToString()
                });
            }
        }

        /// <summary>
        /// Handles swipes.
        /// </summary>
        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs args)
        {
            this.SetPosition(args.Position);
            this.ShowCurrent();
        }

        /// <summary>
        /// Keeps visible fields whose lower-cased Name is not among five excluded names, sorted by
        /// Order and then by Name. A null Order sorts first, because OrderBy on int? places nulls
        /// before values.
        /// </summary>
        private void LoadVisibleFields()
        {
            List<XCU> list = ((IEnumerable<XCU>)((CMSList<CMSListContent>)contents).DataFields).ToList<XCU>();
            string[] excludedNames = new string[]
            {
                WEB.U(85645),
                WEB.U(174133),
                WEB.U(174150),
                WEB.U(174167),
                WEB.U(174186)
            };
            this.serviceParameters = list.Where<XCU>((Func<XCU, bool>)(field =>
            {
                if (field.IsVisible)
                    return SDI.N(excludedNames, field.Name.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase) == -1;
                return false;
            })).OrderBy<XCU, int?>((Func<XCU, int?>)(field => field.Order)).ThenBy<XCU, string>((Func<XCU, string>)(field => field.Name)).ToList<XCU>();
        }

        private Fragment CreatePage(int position, IList<CMSListContent> cmsContents)
        {
            return (Fragment)new VP(cmsContents[position], this.serviceParameters, this.ApplicationItem, new Action(this.IRI));
        }

        private void SetPosition(int position)
        {
            this.curPosition = position;
        }

        /// <summary>
        /// Relies on UpdateNavigationButtons having disabled this button at index 0.
        /// </summary>
        private void ShowPrevious()
        {
            this.SetPosition(this.curPosition - 1);
            this.ShowCurrent();
        }

        /// <summary>
        /// With 3 entries, position 0 enables only SegmentPageDown, position 2 only SegmentPageUp,
        /// and position 1 both.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            if (this.contents.Count <= 1)
                return;
            this.AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, this.curPosition > 0);
            this.AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, this.curPosition < this.contents.Count - 1);
        }

        private void ShowNext()
        {
            this.SetPosition(this.curPosition + 1);
            this.ShowCurrent();
        }

        /// <summary>
        /// Moves the pager first and clears KeyValue. When the entry at curPosition is a different
        /// object, TJI.LU is called with UJI.Q for the old entry and UJI.R for the new one before
        /// currentItem is replaced. KeyValue then takes the new entry's Name.
        /// </summary>
        private void ShowCurrent()
        {
            this.UpdateNavigationButtons();
            this.viewPager.SetCurrentItem(this.curPosition, this.transitionEffect != TransitionEffect.None);
            this.ApplicationItem.KeyValue = (string)null;
            if (!object.ReferenceEquals((object)this.currentItem, (object)this.contents[this.curPosition]))
            {
                if (this.currentItem != null)
                    TJI.LU(TJI.NJI.N, TJI.UJI.Q, AJI.EU.BV, this.currentItem.Name, (string)null, new Guid?(), new Guid?());
                if (this.contents[this.curPosition] != null)
                    TJI.LU(TJI.NJI.N, TJI.UJI.R, AJI.EU.BV, this.contents[this.curPosition].Name, (string)null, new Guid?(), new Guid?());
                this.currentItem = this.contents[this.curPosition];
            }
            if (this.currentItem != null)
                this.ApplicationItem.KeyValue = this.currentItem.Name;
        }

        /// <summary>
        /// Repeats the UJI.R call for the shown entry, pairing with the UJI.Q call in OnPause.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (this.currentItem == null)
                return;
            TJI.LU(TJI.NJI.N, TJI.UJI.R, AJI.EU.BV, this.currentItem.Name, (string)null, new Guid?(), new Guid?());
        }

        public override void OnPause()
        {
            base.OnPause();
            LY.V(XZ.I);
            if (this.currentItem == null)
                return;
            TJI.LU(TJI.NJI.N, TJI.UJI.Q, AJI.EU.BV, this.currentItem.Name, (string)null, new Guid?(), new Guid?());
        }

        /// <summary>
        /// NotDestroyed guards the pager while OnPageSelected is detached and the pager destroyed,
        /// all before the base teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            AndroidExtensions.NotDestroyed<CustomViewPager>(this.viewPager, (Action<CustomViewPager>)(pager =>
            {
                pager.PageSelected -= new EventHandler<ViewPager.PageSelectedEventArgs>(this.OnPageSelected);
                AndroidExtensions.Destroy((ViewPager)pager);
            }));
            base.OnDestroyView();
        }
    }
}
