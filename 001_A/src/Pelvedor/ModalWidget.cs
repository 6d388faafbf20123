/*
 * Hosts an application item's form inside a modal fragment: setting ApplicationItem, either
 * directly or through the item constructor, also replaces the hosted Fragment with a new form that
 * UIManager creates for that item.
 */
namespace Pelvedor
{
	using System;
	using Pelvedor.Components.Fragments;
	using global::Android.Content;
	using Pelvedor.Core.Navigation;
	using global::Android.Content.PM;

	class ModalWidget : ModalFragment, ISupportsApplicationItem
	{
		private ApplicationItem _applicationItem;
		public ApplicationItem ApplicationItem
		{
			get
			{
				return _applicationItem;
			}
			set
			{
				_applicationItem = value;
				Fragment = UIManager.CreateForm(value);
			}
		}
		public ModalWidget(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
		internal ModalWidget() { }
		internal ModalWidget(ApplicationItem item)
		{
			ApplicationItem = item;
		}
	}
}
