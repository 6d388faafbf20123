/*
 * Drives a message title widget. Once layout is done it wires a back button that opens the chat
 * channel of the widget's account and a message button that opens a new channel screen. It also
 * shows a separator only when chat is enabled and the widget's account differs from the signed-in
 * user's, compared ignoring case. The channel is looked up under the home card by its chat.jid
 * value and created there when missing. WidgetTypeHelper reads a card's widget.type value,
 * trimmed, or gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Pelvedor.Scripting;
using Pelvedor;

namespace Pelvedor
{
	internal sealed class MessageTitle_WidgetDelegate : WidgetDelegate
	{
		private Pelvedor.Scripting.ControlProxy SeparatorControl;
		private Pelvedor.DWButton BackButton;
		private Pelvedor.DWButton MessageButton;
		protected bool CanChat
		{
			get
			{
				return string.Equals( ValueConverter.ToText( this.Widget.GetValue( StringTable.Get( 152715 ) ) ), Platform.Ui.Current.ApplicationData.ApplicationUserInstance.AccountId.ToString(), StringComparison.OrdinalIgnoreCase );
			}
		}
		protected string AccountId
		{
			get
			{
				return ValueConverter.ToText( this.Widget.GetValue( StringTable.Get( 152715 ) ) );
			}
		}
		protected string Name
		{
			get
			{
				return ValueConverter.ToText( this.Widget.GetValue( StringTable.Get( 161089 ) ) );
			}
		}
		/// <summary>
		/// Control lookups wait for layout to finish, and base.OnInitialize also runs only after
		/// that wait.
		/// </summary>
		protected override async void OnInitialize()
		{
			await this.WaitForLayoutAsync();
			base.OnInitialize();
			this.BackButton = control.FindControl<Pelvedor.DWButton>( "back" );
			this.BackButton.Click += this.OnBackClick;
			this.SeparatorControl = control.FindProxy<Pelvedor.Scripting.ControlProxy>( "back" );
			this.SeparatorControl.Visible = Platform.Ui.Current.ApplicationData.IsChatEnabled && !this.CanChat;
			this.MessageButton = control.FindControl<Pelvedor.DWButton>( "create_message" );
			this.MessageButton.Click += this.OnMessageClick;
		}
		private void OnBackClick( object sender, System.EventArgs e )
		{
			this.OpenChannel();
		}
		/// <summary>
		/// When there is no home card, nothing is shown. An existing child whose chat.jid matches
		/// AccountId, ignoring case, is reused. Otherwise a new channel item is created under the
		/// home card and captioned with Name before it is shown.
		/// </summary>
		private void OpenChannel()
		{
			CardItem homeCard = ( from card in Platform.Ui.Current.ApplicationData.Items
						   where IsHome( card )
						   select card ).FirstOrDefault();

			if ( homeCard != null )
			{
				var channelWidget = homeCard.Children.FirstOrDefault( IsChannelOfAccount );
				if ( channelWidget == null )
				{
					channelWidget = ChannelItem.Create( homeCard, AccountId );

					channelWidget.Caption = Name;
				}

				this.ShowFromTabStack( channelWidget, true );
			}
		}
		private void OnMessageClick( object sender, System.EventArgs e )
		{
			CreateMessage();
		}
		private void CreateMessage()
		{
			// The template is built from the ChannelScreen class with a localized title and tagged
			// twice with this widget's Id before it is shown. A new item is built on every click.
			string caption = string.Format( StringTable.Get( 104124 ), this.Widget.Name );
			CardItem widget = CardItemExtensions.SetProperty( CardItemExtensions.SetProperty( ApplicationItem.CreateTemplateFromClass( Localization.Texts[ StringTable.Get( 323589 ) ], typeof( ChannelScreen ), new KeyValuePair<string, string>[ 0 ] ), StringTable.Get( 104056 ), this.Widget.Id ), caption, this.Widget.Id );
			this.ShowFromTabStack( widget, true );
		}

		private static bool IsHome( CardItem element )
		{
			return string.Equals( element.WidgetId, "home", StringComparison.OrdinalIgnoreCase );
		}
		private bool IsChannelOfAccount( CardItem individual )
		{
			return string.Equals( individual [ "chat.jid" ], AccountId, StringComparison.OrdinalIgnoreCase );
		}
	}
	internal static class WidgetTypeHelper
	{
		/// <summary>
		/// Null cards and missing or unreadable widget.type values give an empty string, never
		/// null.
		/// </summary>
		internal static string GetWidgetType( CardItem widget )
		{
			if ( widget == null )
			{
				return string.Empty;
			}

			string widgetType;

			if ( TextHelper.TryGetText( ValueConverter.ToText( widget[ "widget.type" ] ), out widgetType ) == true )
			{
				return widgetType.Trim();
			}

			return string.Empty;
		}
	}
}
