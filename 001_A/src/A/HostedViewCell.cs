/*
 * Hosts caller-supplied content in a navigation cell. CreateItem stores a HostedViewContent in a
 * new child item's DataObject. OnInitialize creates a HostedView, lets that content fill it using
 * the item's style, and adds it to the root ViewGroup. OnDestroyView runs the content's optional
 * CleanUp before the base teardown.
 */
using System;
using System.Collections.Generic;

using Android.Runtime;
using Android.Views;

namespace A
{
	internal sealed class HostedViewCell : Cell
	{
		private HostedView _view;

		public HostedViewCell()
		{
		}

		public HostedViewCell( IntPtr intPtr, JniHandleOwnership jniHandleOwnership ) : base( intPtr, jniHandleOwnership )
		{
		}

		public HostedViewContent Content
		{
			get
			{
				// Null when the item's DataObject is not a HostedViewContent.
				return ApplicationItem.DataObject as HostedViewContent;
			}
		}

		public override void OnDestroyView()
		{
			if( Content.CleanUp != null )
			{
				Content.CleanUp();
			}
			base.OnDestroyView();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_view = new HostedView( HostContext );
			Content.Populate( _view, ApplicationItem.Style );
			FindRoot<ViewGroup>( false ).AddView( _view );
		}

		internal static NavigationItem CreateItem( NavigationItem parent, string title, HostedViewContent content )
		{
			NavigationItem item = parent.AddChild( title, typeof( HostedViewCell ), Array.Empty<KeyValuePair<string, string>>() );
			item.DataObject = content;
			return item;
		}
	}
}
