/*
 * Runs a form screen, from submission through to the result. The form record is looked up lazily
 * from an id stored on the screen. Submission events switch the OK button on and off and update a
 * progress value. A successful submission shows a result item and then resets the form. A failed
 * one shows a dialog obtained from the service locator and lets the user try again. Button
 * changes, result display and completion are passed as delegates to OE.C rather than run inline.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Pelvedor;
    using Java.Lang;
    
    [MQF("Form", 0, "form")]
    [LEF(2131427434)]
    [DEF(2130903160)]
    internal sealed partial class EHF : HVF {
        // Fields
        private ZAF formInstance;
        
        protected EHF(IntPtr D, JniHandleOwnership C) : 
                base(D, C) {
        }
        
        public EHF() {
        }
        
        public override void PF() {
            this.JS();
            base.PF();
        }
        
        public override void BF() {
            this.US();
            base.BF();
        }
        
        public override void OnPause() {
            base.OnPause();
            OE.R();
        }
        
        private void DisableOkButton() {
            SetOkButtonEnabled(false);
        }
        
        /// <summary>
        /// Takes a fraction and passes whole percent, truncated by the int cast, so 0.375 becomes
        /// 37.
        /// </summary>
        private void SetProgress(float D) {
            ((PS)(this)).RS(((int)((D * 100f))));
        }
        
        private void SetOkButtonEnabled(bool D) {
            OE.C(() => {
                // A missing button is skipped, so this has no effect when the view holds no such
                // button.
                Button button = this.edy.Z<Button>(IPC.D(243171));
                if (button != null) {
                    OE.R();
                    button.Enabled = D;
                }
            });
        }
        
        private void ShowResult() {
            OE.C(ApplicationItem);
            KL(CreateResultItem(), true);
        }
        
        internal ZAF FormInstance {
            get {
                if ((this.formInstance == null)) {
                    // When the stored value yields no id, nothing is cached and null is returned,
                    // so every later access repeats the lookup.
                    Guid? formId = ALL.jvo(this[IPC.D(154681)]);
                    if (formId.HasValue) {
                        this.formInstance = AVL.MitaDex.D.jte(formId.Value);
                    }
                }
                return this.formInstance;
            }
        }
        
        internal string ResultCaption {
            get {
                return TEL.D(this[IPC.D(164641)], BEL.D[IPC.D(188211)]);
            }
        }
        
        internal string ResultMessage {
            get {
                return this[IPC.D(164668)];
            }
        }
        
        protected override Task ZK() {
            return base.ZK();
        }
        
        private void OnSubmitFailed(object D, YWF C) {
            ZBF dialog = Pelvedor.IoC.ServiceLocator.Default.Resolve<ZBF>();
            dialog.D(BEL.D[IPC.D(158390)], BEL.D[IPC.D(188230)]);
            // Progress goes back to zero and OK is re-enabled, so the user can submit again after
            // the error dialog.
            SetProgress(0f);
            SetOkButtonEnabled(true);
        }
        
        private void OnSubmitted(object D, IWF C) {
            OE.C(this.CompleteSubmission);
        }

        private void OnSubmitEnabled(object D, EventArgs C) {
            SetOkButtonEnabled(true);
        }

        private void ResetForm() {
            ((PS)(this)).ScreenProxy.Reset();
            SetProgress(0f);
            SetOkButtonEnabled(true);
        }
        
        /// <summary>
        /// OK is disabled while a submission runs so it cannot be pressed twice. Only the failure,
        /// enable and reset paths turn it back on.
        /// </summary>
        private void OnSubmitting(object D, EventArgs C) {
            DisableOkButton();
        }
        
        private void OnProgress(object D, NWF C) {
            // Percentage comes on a 0 to 100 scale, and dividing by 100 matches the fraction
            // SetProgress expects, so 40 ends up as about 40.
            SetProgress(C.Percentage / 100f);
        }
        
        private JAF CreateResultItem() {
            // The caption falls back to ApplicationItem.Caption when no result caption is stored.
            // The item gets type VRF and an empty list of extra pairs.
            JAF resultItem = ApplicationItem.G(( this[IPC.D(164641)] ?? ApplicationItem.Caption), typeof(VRF), new KeyValuePair<string,string>[0]);
            resultItem.CopyProperties((JAF)null);
            return resultItem;
        }

        private void CompleteSubmission() {
            // The result item is built and shown before ResetForm resets the screen proxy,
            // progress and the OK button.
            this.ShowResult();
            this.ResetForm();
        }
    }
}
