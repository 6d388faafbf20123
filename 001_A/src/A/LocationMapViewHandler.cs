/*
 * Builds the data sources and handlers behind several content screens. CmsWidgetProvider maps a
 * widget id string to a known widget identifier and wraps it in an IQL. CommentsHandler builds
 * three HTTP data providers (list, add, remove) in PVL and gives them shared parameters. Before an
 * add or remove it attaches the signed-in account's credentials, and after a success it runs the
 * list provider again. The three Internal providers each return a DRL that builds its query
 * through a delegate when run, and two of them post-process or pre-process the returned DataSet.
 * LocationMapViewHandler only has an empty constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;

using Pelvedor;
using OM;

namespace A
{
   [YGE( "News", 1, "PelveDor CMS" )]
   [YGE("Intro")]
   [YGE("Pushberichten")]
   class CmsWidgetProvider : PLE<JFL>
   {
      public CmsWidgetProvider() { }

      /// <summary>
      /// Builds a description of the application from its widget and id; when Widget is null, the
      /// text from GPO.O(154607) takes its place.
      /// </summary>
      protected override string BPL(BHL application)
      {
         // Doubled braces are escapes in string.Format, so Widget "X" and Id 5 give: A json array:
         // [{"Widget: X, Id: 5"}].
         return string.Format( "A json array: [{{\"Widget: {0}, Id: {1}\"}}]", application.Widget ?? GPO.O(154607), application.Id);
      }

      /// <summary>
      /// WidgetId must be non-null because ToUpper is called on it; upper-casing lets lower-case
      /// GUID text match the upper-case case labels.
      /// </summary>
      protected override JFL WPL( BHL application )
      {
         Guid? widget = null;
         switch ( application.WidgetId.ToUpper() )
         {
            case "F4D4F807-98F8-449A-925F-F9C86F9970E2":
               widget = OM.FI.RE;
               break;

            case "6AC26315-4338-4D6D-A4AB-AC1CB0E6C101":
               widget = OM.FI.TE;
               break;

            case "793549A9-1069-4579-84BC-B6E4309F8B15":
               widget = OM.FI.ZE;
               break;

            case "FF662188-54B5-44E3-97A0-C98C47A6297B":
               widget = OM.FI.LE;
               break;

            case "87AC69F4-7E7F-4B1E-92B9-57E40B704D2D":
               widget = OM.FI.WE;
               break;

            case "02227B76-EB5B-49DC-927F-2AA47F16D63E":
               widget = OM.FI.Z;
               break;

            // Ids that match no case leave widget null, and the IQL is still built with that null.
            default:
               break;
         }
         return new IQL( application, widget, true);
      }
   }

   [KGE("CommentProvider")]
   [KGE("Comments")]
   class CommentsHandler : NCE
   {
      /// <summary>
      /// Set by the Create*Provider methods during PVL; each stays null if LHL.OP returns null.
      /// </summary>
      LHL addCommentProvider, commentListProvider, removeCommentProvider;

      /// <summary>
      /// Found in THE only after base.PVL has run, and then wired to OnSaveCommentClick.
      /// </summary>
      Pelvedor.DWButton saveCommentButton;

      public CommentsHandler( ) { }

      /// <summary>
      /// Constructor used when the object is bound to an existing Java-side handle.
      /// </summary>
      public CommentsHandler( IntPtr H, Android.Runtime.JniHandleOwnership O)
        : base( H, O) { }

      /// <summary>
      /// First looks for an application whose Id equals the Guid in ApplicationItem["Value"], then
      /// falls back to the first one that passes IsCommentsWidget. It is null when neither matches,
      /// and it is resolved again on every read with no caching.
      /// </summary>
      BHL CommentsApplication
      {
         get
         {
            BHL application = null;
            Guid guid;
            if ( Guid.TryParse( ApplicationItem["Value"], out guid ) )
            {
                application = TFL.MitaDex.OL.Items
                   .FirstOrDefault( app => Equals( app.Id, guid ) );
            }
            if ( application == null )
            {
               application = TFL.MitaDex.OL.Items
                  .FirstOrDefault( IsCommentsWidget );
            }
            return application;
         }
      }

      /// <summary>
      /// Recomputed on every read from the current ApiUrl, for example ApiUrl "B" gives
      /// "B/api/v2/comments/apps".
      /// </summary>
      string CommentsApiUrl =>
         $"{TFL.MitaDex.ApiUrl}/api/v2/comments/apps";

      void ShowMessage( String message )
      {
         // Shows the message with an empty title and one button whose caption is looked up in
         // DCL.D.
         TFL.XFL.G.X( String.Empty,
                      message,
                      new String[] { DCL.D[GPO.O(105456)] },
                      null,
                      false);
      }

      /// <summary>
      /// Gets or sets the application item.
      /// </summary>
      /// <value>The application item.</value>
      public override BHL ApplicationItem
      {
         get
         {
            return base.ApplicationItem;
         }
         // Resets the authorisation fields on the incoming item before base sees it, so no earlier
         // token or account id carries over into the handler.
         set
         {
            value["IsAuthorised"] = false.ToString();
            value["AccountId"]    = String.Empty;
            value["Token"]        = String.Empty;
            base.ApplicationItem = value;
         }
      }

      /// <summary>
      /// Delete Comment Visibility Check
      /// </summary>
      protected bool CanDeleteComment( CMSListContent content)
      {
         // Returns true only when a user is signed in and the comment's accountId parses to that
         // user's AccountId; no user or unparsable text gives false.
         Pelvedor.DataModel.ApplicationUser user = TFL.MitaDex.OL.ApplicationUserInstance;
         if ( user == null ) return false;
          
         Guid accountId;
         if ( !Guid.TryParse( A.GOL.amv( content["accountId"] ), out accountId ) ) return false;

         return Equals( user.AccountId, accountId );
      }

      /// <summary>
      /// Process Delete Comment
      /// </summary>
      /// <param name="content"></param>
      protected void DeleteComment( CMSListContent content )
      {
         // Does nothing when credentials are missing; in the no-user case TryGetAccountCredentials
         // has already started an authorization request.
         if ( ApplyAccountCredentials( removeCommentProvider ) )
         {
            removeCommentProvider.SetParameterValue( "commentId", A.GOL.amv( content["commentId"] ) );

            // Removing before adding keeps exactly one subscription, even when DeleteComment runs
            // several times.
            removeCommentProvider.WL -= OnDeleteCommentSucceeded;
            removeCommentProvider.WL += OnDeleteCommentSucceeded;

            ReadOnlyCollection<ZHL> items = removeCommentProvider.Execute( );
         }
      }
      
      private void OnDeleteCommentFailed( Object sender, UZE args)
      {}

      /// <summary>
      /// Detaches itself so each delete triggers one refresh, then reruns the list provider to
      /// reload the comments.
      /// </summary>
      private void OnDeleteCommentSucceeded( Object sender, QZE args)
      {
         removeCommentProvider.WL -= OnDeleteCommentSucceeded;
         removeCommentProvider.KL -= OnDeleteCommentFailed;

         ReadOnlyCollection<ZHL> items = commentListProvider.Execute( );
      }

      protected override bool SVL()
      {
         // The token comes from TOL.amm for "/changecomment" and must be stored before base.SVL
         // runs.
         ApplicationItem[ "Token"] = A.TOL.amm( "/changecomment" );
         return base.SVL();
      }

      /// <summary>
      /// Overriding to set the server related parameters within the DWDataProvider
      /// objects.
      /// </summary>
      protected override void PVL()
      {
         // Hands the visibility check and the delete action to the base through GHE and JHE.
         GHE = CanDeleteComment;
         JHE = DeleteComment;

         // When no comments application is found, an empty string is logged instead of a server
         // id.
         QXL logEntry = QXL.EE( CommentsApplication?.ServerId.ToString( ) ?? string.Empty );

         // WSL must be set before the providers are created, because ApplyProviderParameters reads
         // it to resolve parentAppKey.
         base.WSL = DCL.D[GPO.O(270087)];

         if ( CommentsApiUrl != null )
         {
            //commentList
            CreateCommentListProvider( );
            //AddComment
            CreateAddCommentProvider( );
            //RemoveComment
            CreateRemoveCommentProvider( );
         }
         else
         {
            QXL missingUrlEntry = QXL.LE( "Widget does not have the needed LoadingUrl" );
         }

         // A missing or empty count is stored as "0" before base.PVL reads the item.
         if ( String.IsNullOrEmpty( ApplicationItem["CommentCount"] ) )
         {
            ApplicationItem["CommentCount"] = "0";
         }
         // THE is read only after base.PVL has run.
         base.PVL( );
         if ( THE != null )
         {
            saveCommentButton = THE.CE<Pelvedor.DWButton>( "SaveComment" );
            if ( saveCommentButton != null )
            {
               saveCommentButton.SU += OnSaveCommentClick;
            }
         }
      }

      /// <summary>
      /// Returns false in three cases: no user or an empty AccountId, no Tokens, or no token under
      /// the fixed key. In the first case RequestAuthorization starts on the thread pool and is not
      /// awaited, so the current action ends and the user has to act again.
      /// </summary>
      private Boolean TryGetAccountCredentials( out String token, out String accountId)
      {
         token = null;
         accountId = null;
         Pelvedor.DataModel.ApplicationUser user = TFL.MitaDex.OL.ApplicationUserInstance;
         if ( user == null || Equals( user.AccountId, Guid.Empty ) )
         {
            Task<Boolean> authorization
               = Task.Run( () => RequestAuthorization( ) );

            return false;
         }

         // accountId is filled before the token checks, but callers only use the outputs when the
         // method returns true.
         accountId = user.AccountId.ToString();

         if ( user.Tokens == null )
         {
            QXL logEntry = QXL.LE( "ApplicationUser object does not have has a Tokens object set!!" );
            return false;
         }

         if ( !user.Tokens.TryGetValue( "FacebookAccessToken", out token ) )
         {
            QXL logEntry = QXL.LE( "ApplicationUser object does not have has a FacebookAccessToken parameter!!" );
            return false;
         }
         return true;
      }

      /// <summary>
      /// Sets accountToken and accountId on the provider only on success; on failure the provider
      /// is left as it was.
      /// </summary>
      private Boolean ApplyAccountCredentials( LHL provider )
      {
         string token, id;
         if ( TryGetAccountCredentials( out token, out id ) )
         {
            provider.SetParameterValue( "accountToken", token );
            provider.SetParameterValue( "accountId", id );
            return true;
         }
         return false;
      }

      /// <summary>
      /// Process the button click from the CommentList overview
      /// </summary>
      private void OnSaveCommentClick( object sender, System.EventArgs args )
      {
         // Flow: apply credentials, read the editor text, reject empty text with a message, set
         // the comment, attach handlers once, disable the button and execute. The button is
         // enabled again by EnableSaveButton after a failure or by OnCommentSaved after a success.
         if ( ApplyAccountCredentials( addCommentProvider ) )
         {
            string comment = null;
            if ( THE.VE.ContainsKey( "CommentEditor" ) )
            {
               comment = THE.VE[ "CommentEditor" ].Value;
            }

            // Null covers a missing CommentEditor entry as well as empty text; the message key is
            // GPO.O(313577).
            if ( string.IsNullOrEmpty( comment ) )
            {
               ShowMessage( DCL.D[GPO.O(313577)] );
               return;
            }
            addCommentProvider.SetParameterValue( "comment", comment );

            addCommentProvider.KL -= OnAddCommentFailed;
            addCommentProvider.KL += OnAddCommentFailed;

            addCommentProvider.WL -= OnAddCommentSucceeded;
            addCommentProvider.WL += OnAddCommentSucceeded;

            Pelvedor.Scripting.ButtonProxy button
               = THE.VE["SaveComment"] as Pelvedor.Scripting.ButtonProxy;

            // Disabled while the request runs; only the two result handlers turn it back on.
            button.Enabled = false;

            ReadOnlyCollection<ZHL> items = addCommentProvider.Execute( );
         }
      }

      /// <summary>
      /// Handling error on server for filling in comment
      /// </summary>
      private void OnAddCommentFailed(object sender, UZE args )
      {
         // Detaches this handler so it runs once per attempt, and passes the button update to
         // AV.GE instead of calling it directly.
         addCommentProvider.KL -= OnAddCommentFailed;

         AV.GE( EnableSaveButton );
      }

      /// <summary>
      /// Handling succesfull comment filling on server
      /// </summary>
      private void OnAddCommentSucceeded(Object sender, QZE args )
      {
         // Detaches itself, then passes OnCommentSaved to AV.GE, which resets the editor and
         // reloads the list.
         addCommentProvider.WL -= OnAddCommentSucceeded;

         AV.GE ( OnCommentSaved );
      }

      /// <summary>
      /// Sets the parameters that all three providers share: language, apiKey and parentAppKey.
      /// </summary>
      private void ApplyProviderParameters( LHL provider )
      {
         // The locale comes from the comments application, not from ApplicationItem;
         // when no app matches, CommentsApplication is null and the locale is read as empty.
         provider.SetParameterValue( "applicationLanguage", (OM.R)GOL.amu( CommentsApplication?[ "ApplicationLocaleCode"] ) );
         // ServerId is nullable; with no value, ToString gives an empty string.
         provider.SetParameterValue( "apiKey", ApplicationItem.ServerId.ToString() );
         var parentGroupCaption = ApplicationItem[ "ParentGroupCaption" ];
         // parentAppKey comes from WSL only when WSL exists and the caption is non-empty, for
         // example caption "G" gives WSL.GetValue("G"). In every other case it becomes "0" and a
         // log entry is written.
         if ( ((PW)this).WSL != null )
         {
            if (!String.IsNullOrEmpty(parentGroupCaption))
            {
               provider.SetParameterValue( "parentAppKey", ((PW)this).WSL.GetValue( parentGroupCaption ) );
               return;
            }
         }
         provider.SetParameterValue( "parentAppKey", "0" );
         QXL logEntry = QXL.LE( "DataProvider has no parent parameters specified" );
      }

      protected void CreateCommentListProvider()
      {
         // Unlike the add and remove providers, the list provider also gets the item and its
         // caption, and it uses GET.
         commentListProvider = LHL.OP( ApplicationItem,
                       ApplicationItem.Caption,
                       CommentsApiUrl,
                       "CommentList",
                       "Extra",
                       GOL.ams("http://pelvedor.mitadex.net/api/v2/comments/apps/"),
                       OM.DataProviderMethod.GET);

         if ( commentListProvider == null )
         {
            QXL logEntry = QXL.LE( "Could not create DWDataProvider for contentlist" );
            return;
         }
         ApplyProviderParameters( commentListProvider );
      }

      protected void CreateAddCommentProvider()
      {
         addCommentProvider = LHL.OP( "AddComment2",
                       CommentsApiUrl,
                       "Save",
                       "Extra",
                       OM.DataProviderMethod.POST );

         if ( addCommentProvider == null)
         {
            QXL logEntry = QXL.LE( "Could not create DWDataProvider for comment action" );
            return;
         }
         ApplyProviderParameters( addCommentProvider );
      }

      protected void CreateRemoveCommentProvider()
      {
         // The DELETE URL has a fixed extra path segment; the comment to remove is passed through
         // the commentId parameter set in DeleteComment.
         removeCommentProvider = LHL.OP( "removecomment",
                       string.Concat( CommentsApiUrl, "/commentid/temp-guid-place-holder"),
                       "Save",
                       "Extra",
                       OM.DataProviderMethod.DELETE );

         if ( removeCommentProvider == null)
         {
            QXL logEntry = QXL.LE( "Could not create DWDataProvider for comment action" );
            return;
         }
         ApplyProviderParameters( removeCommentProvider );
      }

      /// <summary>
      /// WidgetId must parse as a Guid, because Guid.Parse throws a FormatException otherwise.
      /// </summary>
      private static Boolean IsCommentsWidget( BHL application )
      {
         return Equals(
            System.Guid.Parse( application.WidgetId ),
            OM.XL.AO );
      }

      private static Boolean RequestAuthorization( )
      {
         // Asks for the Authorized level, passing true as the second argument.
         return TFL.XFL.G.Y( OM.AuthorizationLevel.Authorized, true );
      }

      private void EnableSaveButton()
      {
         Pelvedor.Scripting.ButtonProxy button
            = THE.VE["SaveComment"] as Pelvedor.Scripting.ButtonProxy;

         button.Enabled = true;
      }

      /// <summary>
      /// Runs after a successful add: clears the editor, enables the button, shows the confirmation
      /// and reloads the comment list.
      /// </summary>
      private void OnCommentSaved()
      {
         THE.VE["CommentEditor"].Value = string.Empty;
         Pelvedor.Scripting.ButtonProxy button
            = THE.VE["SaveComment"] as Pelvedor.Scripting.ButtonProxy;

         button.Enabled = true;


         ShowMessage( DCL.D[GPO.O(313711)] );

         ReadOnlyCollection<ZHL> items = commentListProvider.Execute( );
      }
   }

   [YGE("InternalRewards")]
   class InternalRewardsProvider : PLE<JFL>, GB
   {
      private BHL applicationItem;

      public BHL ApplicationItem
      {
         get { return applicationItem; }
         set { applicationItem = value; }
      }

      protected override string BPL(BHL application)
      {
         return string.Format("A json array: [{{\"Id: {0}\"}}]", application.Id);
      }

      protected override JFL WPL( BHL application)
      {
         // Returns null, so no data source, when the manager has no current application info.
         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

         Pelvedor.ApplicationInfo info = manager.JE;
         if ( info == null ) return null;

         // BuildScoreQuery is passed as a delegate, so ApplicationItem is read when the query is
         // built, not here.
         DRL ds = new DRL( BuildScoreQuery,
                           GPO.O(524020),
                           string.Format( GPO.O(524039), application.ServerId.Value ) );

         ds.PostProcessDataSetHandler = UpdateAvailableSpace;
         return ds;
      }

      /// <summary>
      /// Returns an empty query when ServerId has no value, no linked application matches, or no
      /// score service resolves. Otherwise it formats the query with ServerId and the stored score.
      /// </summary>
      string BuildScoreQuery()
      {
         if ( !ApplicationItem.ServerId.HasValue )
         {
            QXL logEntry = QXL.Z( "ApplicationItem has invalid OP for Extended connection for Rewards overview" );
            return string.Empty;
         }
         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

         BHL application = manager.JE.Items
                              .FirstOrDefault( MatchesLinkedApplication );

         if ( application == null )
         {
            QXL logEntry = QXL.Z( "Internal widget not found" );
            return string.Empty;
         }

         GJL scores = Pelvedor.IoC.ServiceLocator.Default.Resolve<GJL>( manager.JE.Id );
         if ( scores != null )
         {
            // The score is read from the score service, with 0 as the default, for the matched
            // application.
            ulong score = GOL.amq( scores.R( GPO.O(261009), 0, application ) );

            //This selects the total available scores done till now for the current app
            return string.Format( GPO.O(524365), 
                                  ApplicationItem.ServerId.Value,
                                  score); 
         }

         return string.Empty;
      }

      /// <summary>
      /// Works in two steps. First it sets AvailableSpace on each list item from the
      /// availableRewards table. Then it stores the table's AvailableScore back into the score
      /// service. Without the first table it logs and stops before both steps.
      /// </summary>
      private void UpdateAvailableSpace( DRL source, DataSet data)
      {
         if ( !data.Tables.Contains( GPO.O(107393) ) )
         {
            QXL logEntry = QXL.G( GPO.O(524418) );
            return;
         }

         if ( data.Tables.Contains("availableRewards"))
         {
            // ToDictionary throws on a repeated RewardId, so each RewardId may appear in only one
            // row.
            System.Collections.Generic.Dictionary<Guid, Int32> dictionary
               = data.Tables["availableRewards"].Rows.Cast<DataRow>( )
                                .Select( x => x )
                                .ToDictionary( x =>
                                                  {
                                                     return GOL.ams( x[ "RewardId" ] );
                                                  } ,
                                               x=> GOL.amu( x["availableRewards"] ) );
            if (source.DataObject is List<CMSListContent> list )
            {
               foreach ( var item in list )
               {
                  Int32 max = GOL.amu(item.GetValue("MaxNumberOfPersons"));
                  // Items with a MaxNumberOfPersons of 0 or less, or with no matching row, keep
                  // their current AvailableSpace.
                  if ( max > 0 )
                  {
                     if ( dictionary.ContainsKey( item.Id ) )
                     {
                        // For example, MaxNumberOfPersons 10 and availableRewards 3 give an
                        // AvailableSpace of 7.
                        item["AvailableSpace"] = max - dictionary[item.Id];
                     }
                  }
               }
            }
         }

         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

         BHL application = manager.JE.Items
                              .FirstOrDefault( MatchesScoreApplication );

         if (application == null )
         {
            QXL logEntry = QXL.Z( "Internal widget not found" );
            return;
         }

         GJL scores = Pelvedor.IoC.ServiceLocator.Default.Resolve<GJL>(manager.JE.Id);
         if ( scores != null)
         {
            using ( DataTable table = data.Tables[GPO.O(107393)] )
            {
               // Reads the AvailableScore column through GOL.Y and converts it to ulong before
               // storing it under the same key that BuildScoreQuery reads.
               object availableScore = GOL.Y( table, new [] { "AvailableScore" } );

               ulong points = GOL.amq( availableScore );

               scores.EE( GPO.O(261009), points, application );
            }
         }
      }

      /// <summary>
      /// ServerId must have a value, since .Value is read on every call.
      /// </summary>
      bool MatchesLinkedApplication(BHL application)
      {
         return application.Id == ApplicationItem.ServerId.Value;
      }

      bool MatchesScoreApplication(BHL application)
      {
         return application.Id == ApplicationItem.ServerId.Value;
      }
   }

   [YGE("InternalCCAccountHistory")]
   class AccountHistoryProvider : PLE<JFL>, GB
   {
      private BHL applicationItem;

      public BHL ApplicationItem
      {
         get { return applicationItem; }
         set { applicationItem = value; }
      }

      protected override string BPL(BHL application)
      {
         // A missing AccountId falls back to Guid.Empty through QCL.H.
         Guid accountId = QCL.H<Guid>(application, "AccountId", Guid.Empty);

         return string.Format("A json array: [{{\"AccountId: {0}, Id: {1}\"}}]", accountId, application.ServerId.Value);
      }

      protected override JFL WPL( BHL application)
      {
         Guid accountId = QCL.H<Guid>(application, "AccountId", Guid.Empty);

         CJL.H( "AccountHistory accountId", accountId );

         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

         Pelvedor.ApplicationInfo info = manager.JE;
         if ( info == null ) return null;

         DRL ds = new DRL( BuildHistoryQuery,
                           GPO.O(524744),
                           string.Format(GPO.O(524773), accountId, application.ServerId.Value));
         ds.PreProcessDataSetHandler = AddScoreColumns;

         return ds;
      }

      /// <summary>
      /// Adds four columns and fills them per row from AddScore. 5 gives InnerScore 5 and
      /// ScoreAdded. -3 with no TotalPersons gives InnerScore 3 and ScoreUsed. -3 with TotalPersons
      /// set gives ScoreReset.
      /// </summary>
      private void AddScoreColumns( DRL source, DataSet data)
      {
         if ( data == null ) return;
         DataTable table = data.Tables[GPO.O(524744)];
         if ( table == null) return;

         // Columns.Add throws if these columns already exist, so this can run only once per table.
         DataColumn scoreAdded = table.Columns.Add( "ScoreAdded", typeof(Boolean));
         DataColumn scoreUsed = table.Columns.Add( "ScoreUsed", typeof(Boolean) );
         DataColumn scoreReset = table.Columns.Add( "ScoreReset", typeof(Boolean) );
         DataColumn innerScore = table.Columns.Add( "InnerScore", typeof(Int32) );

         foreach ( DataRow row in table.Rows )
         {
            Int32 score = GOL.amu( row["AddScore"] );
            row["InnerScore"] = Math.Abs( score );
            if ( score > 0 )
            {
               row["ScoreAdded"] = true;
               row["ScoreUsed"] = false;
               row["ScoreReset"] = false;
            }
            else if ( score < 0 )
            {
               row["ScoreAdded"] = false;
               if ( !Convert.IsDBNull( row["TotalPersons"] ) )
               {
                  row["ScoreUsed"] = false;
                  row["ScoreReset"] = true;
               }
               else
               {
                  row["ScoreUsed"] = true;
                  row["ScoreReset"] = false;
               }
            }
            else
            {
               // A zero score sets the flags only when TotalPersons is set; otherwise the three
               // flags stay DBNull.
               if ( !Convert.IsDBNull( row["TotalPersons"] ) )
               {
                  row["ScoreAdded"] = false;
                  row["ScoreUsed"] = false;
                  row["ScoreReset"] = true;
               }
            }
         }
      }

      /// <summary>
      /// Returns an empty query when ServerId has no value or no score service resolves; otherwise
      /// it formats the query with the item's AccountId.
      /// </summary>
      string BuildHistoryQuery()
      {
         if ( !ApplicationItem.ServerId.HasValue )
         {
            QXL logEntry = QXL.Z( "ApplicationItem has invalid OP for Extended connection for Account history" );
            return string.Empty;
         }

         Guid accountId = QCL.H<Guid>(ApplicationItem, "AccountId", Guid.Empty);

         CJL.H( "AccountHistory accountId", accountId );


         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();
         GJL scores = Pelvedor.IoC.ServiceLocator.Default.Resolve<GJL>(manager.JE.Id);
         if ( scores != null)
         {
            return string.Format( GPO.O(525165), accountId);
         }

         return string.Empty;
      }
   }

   [YGE("InternalCCRegisteredUsers")]
   class RegisteredUsersProvider : PLE<JFL>, GB
   {
      private BHL applicationItem;

      public BHL ApplicationItem
      {
         get { return applicationItem; }
         set { applicationItem = value; }
      }

      protected override string BPL(BHL application)
      {
         return string.Format("A json array: [{{\"Id: {0}\"}}]", application.Id);
      }

      protected override JFL WPL( BHL application)
      {
         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

         Pelvedor.ApplicationInfo info = manager.JE;
         if ( info == null ) return null;

         // Returns null before any query is built when there is no current application info.
         return new DRL( BuildUsersQuery,
                         GPO.O(525214),
                         string.Format(GPO.O(525245), application.ServerId.Value), 
                         true);
      }

      string BuildUsersQuery( )
      {
         // An item with no ServerId gives an empty query.
         if ( !ApplicationItem.ServerId.HasValue )
         {
            QXL logEntry = QXL.Z( "ApplicationItem has invalid OP for Extended connection for Rewards overview" );
            return string.Empty;
         }
         FML manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();

         return string.Format(GPO.O(525308), 
                              manager.JE.Id);
      }
   }

   /// <summary>
   /// Holds no state or behaviour besides its parameterless constructor.
   /// </summary>
   class LocationMapViewHandler
   {
      public LocationMapViewHandler() { }
   }
}
