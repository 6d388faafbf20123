/*
 * Hosts a child list fragment inside an empty FrameLayout and forwards its selections to
 * ItemSelected. When the base has an application item, OnViewCreated creates a child item of type
 * LFJ, copies one keyed value into it and registers OnItemSelected as one of its arguments. It
 * then defers AttachContentFragment through HX.SJ. YZI asks the attached LFJ to HNI, and
 * OnDestroyView destroys the child fragment and unlinks the child item.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor;
using static Pelvedor.Environment;

namespace A
{
    internal sealed class RUJ : YFJ
    {
        public RUJ(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public RUJ()
        {
        }

        /// <summary>
        /// The 0 only selects the base constructor that stores the container and runs QGI; UZI is
        /// empty here.
        /// </summary>
        internal RUJ(TEI dataContainer) : base(0, dataContainer)
        {
        }

        private LFJ AsListFragment(RA fragment)
        {
            return fragment as LFJ;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new FrameLayout(Activity);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // FZI is true only when DataContainer and its ApplicationItem are set; otherwise
            // contentItem stays null and OnDestroyView skips the unlinking.
            if (FZI())
            {
                contentItem = base.DataContainer.ApplicationItem.JW(base.DataContainer.ApplicationItem.Caption, typeof(LFJ), new KeyValuePair<string, string>[0]);
                contentItem[UXG.I(188342)] = base.DataContainer.ApplicationItem[UXG.I(188349)];
                contentItem.Arguments[UXG.I(188378)] = new Action<CMSListContent>(OnItemSelected);
                // contentItem must be fully set up before this call, because AttachContentFragment
                // reads it.
                HX.SJ(new Action(AttachContentFragment));
            }

            base.OnViewCreated(view, savedInstanceState);
        }

        protected override void YZI()
        {
            LFJ listFragment = AsListFragment(contentFragment);
            if (listFragment != null)
            {
                HX.SJ(delegate
                {
                    listFragment.HNI();
                });
            }
        }

        /// <summary>
        /// contentFragment is destroyed only when
        /// AttachContentFragment ran and produced an RA.
        /// </summary>
        public override void OnDestroyView()
        {
            if (contentFragment != null)
                contentFragment.Destroy(-1, -1, null);
            if (contentItem != null)
            {
                if (contentItem.Parent != null)
                {
                    bool removed = contentItem.Parent.Children.Remove(contentItem);
                }
                Pelvedor.ApplicationInfo application = CEI.WEI.O.QJ;
                if (application != null)
                {
                    bool removed = application.Items.Remove(contentItem);
                }
            }
            base.OnDestroyView();
        }

        protected override void UZI()
        {
        }

        internal override void EZI()
        {
        }

        internal override DataListView CZI
        {
            get
            {
                return DataListView.JavaScript;
            }
        }

        private void OnItemSelected(CMSListContent content)
        {
            // ItemSelected is invoked without a null check, so it must be assigned before the
            // child reports a selection.
            ItemSelected.Invoke(content);
        }

        private RA contentFragment;

        private ApplicationItem contentItem;

        private void AttachContentFragment()
        {
            // A result that is not an RA leaves contentFragment null, so nothing is attached and
            // OnDestroyView destroys nothing.
            contentFragment = HX.vo(contentItem) as RA;
            if (contentFragment != null)
            {
                RA rA = VGJ.J<RA>(contentFragment, View, -1, -1, false, null);
            }
        }
    }
}
