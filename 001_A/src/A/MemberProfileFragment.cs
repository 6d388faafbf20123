/*
 * Drives a member profile screen: once VYC has completed and the base UBC has run, it wires a chat
 * button and a member-items button. Chat opens the member's child item under the app's chat
 * widget, reusing an existing one or obtaining a new one captioned with the member's name, while
 * the items button builds a child item of type SWQ keyed by IIC's Id.
 */
namespace A {
	using Pelvedor;
	using Pelvedor.Scripting;
	using CJC.KFC.D;
	using CJC.NTZ;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	internal sealed class MemberProfileFragment : VFQ {
		private ControlProxy chatButtonProxy;
		private DWButton chatButton;
		private DWButton memberItemsButton;
		private static Func<ApplicationItem, Boolean> chatWidgetFilter;
		public MemberProfileFragment() {
		}
		/// <summary>
		/// Case-insensitive match of the profile's member id against the signed-in account id.
		/// </summary>
		protected Boolean IsCurrentUser {
			get {
				return String.Equals(this.IIC.GetValue(MGB.Q(153134)).amv(), AQ.ApplicationUserInstance.AccountId.ToString(), StringComparison.OrdinalIgnoreCase);
			}
		}
		protected String MemberId {
			get {
				return this.IIC.GetValue(MGB.Q(153134)).amv();
			}
		}
		protected String MemberName {
			get {
				return this.IIC.GetValue(MGB.Q(161541)).amv();
			}
		}
		protected override async void UBC() {
			await this.VYC();
			this.InitializeBase();
			this.chatButton = this.KB.WQ<DWButton>(MGB.Q(597387));
			this.chatButton.WO += this.OnChatButtonClicked;
			this.chatButtonProxy = this.KB.GQ<ControlProxy>(MGB.Q(597387));
			// Hidden when chat is disabled or the profile is the user's own.
			this.chatButtonProxy.Visible = AQ.IsChatEnabled && !this.IsCurrentUser;
			this.memberItemsButton = this.KB.WQ<DWButton>(MGB.Q(597402));
			this.memberItemsButton.WO += this.OnMemberItemsButtonClicked;
		}
		private void OnChatButtonClicked(Object sender, EventArgs e) {
			this.OpenChat();
		}
		private void OpenChat() {
			ApplicationItem a, b;
			List<ApplicationItem> f = AQ.Items;
			Func<ApplicationItem, Boolean> c = null;
			// The widget filter delegate is cached in a static field on first use.
			if (MemberProfileFragment.chatWidgetFilter == null) {
				MemberProfileFragment.chatWidgetFilter = MemberProfileFragment.IsChatWidget;
			}
			// With no chat widget among the items, nothing is opened.
			a = f.FirstOrDefault(MemberProfileFragment.chatWidgetFilter);
			if (a != null) {
				List<ApplicationItem> i = a.Children;
				if (c == null) {
					c = this.IsChatWithMember;
				}
				b = i.FirstOrDefault(c);
				// No existing child matches MemberId, so one comes from VYQ.IIC and gets the
				// member name as its caption.
				if (b == null) {
					b = VYQ.IIC(a, MemberId);
					b.Caption = MemberName;
				}
				this.QMC(b, true);
			}
		}
		private void OnMemberItemsButtonClicked(Object sender, EventArgs e) {
			this.OpenMemberItems();
		}
		private void OpenMemberItems() {
			String a = String.Format(MGB.Q(103905), this.IIC.Name);
			ApplicationItem b = ApplicationItem.CreateChild(L.S[MGB.Q(321696)], typeof(SWQ)).Z(MGB.Q(103837), this.IIC.Id).Z(a, this.IIC.Id);
			this.QMC(b, true);
		}
		private void InitializeBase() {
			base.UBC();
		}
		private static Boolean IsChatWidget(ApplicationItem item) {
			return String.Equals(item.WidgetId, MGB.Q(25335), StringComparison.OrdinalIgnoreCase);
		}
		private Boolean IsChatWithMember(ApplicationItem item) {
			return String.Equals(item[MGB.Q(162928)], this.MemberId, StringComparison.OrdinalIgnoreCase);
		}
	}
}
