/*
 * Shows push messages as a list for the current user. Only a user whose IsBoss flag is set gets an
 * action-bar button for creating messages and a tap dialog for deleting them. Everyone else sees
 * the list under a different title. WHT sets up grouping and data binding, then awaits the
 * application user. If that user is a boss, it creates the create button, which the EDH and DDH
 * overrides add to and remove from the action bar. Dates are compared against the local clock, so
 * a message whose SendDate is later than now counts as a future message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Runtime;
using Android.Views;
using Pelvedor;
using Pelvedor.DataModel;

    namespace A {
        using static global::Pelvedor.AndroidExtensions;

        [DataSourceApplication("Messages")]
        internal sealed class Messages : ListViewApplication<CMSListContent> {
            private AXO createButton;
            private View createButtonView;
            /// <summary>
            /// Item layout: a bold label bound to the message field, then a label with SendDate
            /// formatted in local time.
            /// </summary>
            private const string ItemTemplate = "<container direction=\"vertical\" margin=\"8\">   <label field=\"message\" height=\"wrap_content\" width=\"fill_parent\" bold=\"true\" margin=\"2\" />   <label value=\"AM:FormatDateTimeLocal([{data:SendDate}])\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" /></container>";
            /// <summary>
            /// Read through CurrentUser, which fills it on first use. WHT later overwrites it with
            /// the user returned by GetApplicationUserAsync.
            /// </summary>
            private ApplicationUser currentUser;
            /// <summary>
            /// Built once on the first CreateNewMessage call and reused afterwards.
            /// </summary>
            private ApplicationItem createMessagesItem;
            #region Constructors

            public Messages() {
                ApplicationPrefix = "Messages";
            }

            public Messages(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {

            }

            #endregion

            protected override void PBT() {
                base.PBT();
                // Bosses get the plain messages title. Other users get a title saying the messages
                // come from the management.
                TitleLabel = this.CurrentUser.IsBoss ? Strings.Messages : Strings.TheseMessagesAreProvidedByTheManagement;
            }

            protected override void VTT() {
                LongClickEnabled = true;
                base.VTT();
            }

            /// <summary>
            /// Declared async void, so callers cannot await it. The user lookup finishes after the
            /// override has already returned.
            /// </summary>
            protected override async void WHT() {
                base.WHT();
                this.OrderGroupsBy = group => string.Empty;
                // SetupGrouping runs before the await below, so it reads CurrentUser as filled
                // from the facade, not the user fetched here.
                this.SetupGrouping();
                this.GTT<object>(data => data as List<CMSListContent>, true);
                var user = await this.CurrentUser.GetApplicationUserAsync();
                if (user != null) {
                    this.currentUser = user;
                    if (this.currentUser.IsBoss) {
                        this.createButton = new AXO(this.OnAddMessageClicked, 17301584);
                        // If the view is not shown yet, the button is only created here. The EDH
                        // override adds it to the action bar once the view is shown.
                        if (this.IsShown) {
                            this.createButtonView =
                                AddButton(this.AMActionBar.AddAction(this.createButton, true, GravityFlags.CenterVertical),
                                    Ios(28),
                                    Ios(28));
                        }
                    }
                }
            }
            #region actionbar menu
            public override void EDH() {
                base.EDH();
                // createButton stays null for non-boss users and until WHT has finished, so
                // nothing is added in those cases.
                if (this.createButton != null) {
                    this.createButtonView =
                        AddButton(this.AMActionBar.AddAction(this.createButton, true, GravityFlags.CenterVertical),
                         Ios(28),
                        Ios(28));
                }

            }

            public override void DDH() {
                base.DDH();
                if (this.createButton != null) {
                    int removed = this.AMActionBar.RemoveAction(this.createButton);
                }

            }

            public override void OnResume() {
                base.OnResume();
                // Resubmits the current query so the list is reloaded when the view comes back,
                // for example after a message was created or deleted.
                if (this.queryString != null) {
                    this.queryString.OnQuerySubmit(true);
                }
            }

            #endregion

            #region Push Message deatils or delete

            protected override void QHT(ItemTapEventArgs<CMSListContent> args) {
                base.QHT(args);
                if (this.CurrentUser.IsBoss) {
                    // Dialog option 0 is Delete. Any other result, including Cancel, does nothing.
                    // After the delete the indicator is hidden and CTT is called whether or not
                    // the delete succeeded.
                    ERH.MRH.W.Q(Strings.WhatDoYouWantToDoWithThisMessage, Strings.Message, new string[] { Strings.Delete, Strings.CANCEL }, async result => {
                        if (result == 0) {
                            this.ShowActivityIndicator(null);
                            await this.DeleteMessageAsync(args.DataObject);
                            this.HideActivityIndicator();
                            this.CTT();
                        }
                    }, false);
                }
            }

            protected ApplicationUser CurrentUser {
                get {
                    // Lazy fill from the DUT facade. Once the field is non-null it is never
                    // fetched again here.
                    if (this.currentUser == null) {
                        var facade = A.CTT.bc_.Z<DUT>();
                        this.currentUser = facade.Z.ApplicationUserInstance;
                    }
                    return this.currentUser;
                }
            }

            protected override IEnumerable<IGrouping<string, CMSListContent>> UTT(IList<CMSListContent> items) {
                // The sort key is a bool, and descending order puts true first. A group whose
                // first item is later than now (true) therefore comes before the passed group
                // (false). Only each group's first item is checked.
                return base.UTT(items).OrderByDescending(group => group.First().GetValue("SendDate").AsDateTimeOffset() > DateTimeOffset.Now);
            }

            protected void SetupGrouping() {
                if (this.CurrentUser.IsBoss) {
                    // Only bosses get the future/passed grouping. For other users
                    // GroupByExpression is left as it was.
                    this.GroupByExpression = this.GetGroupName;
                }
                ((YZ<CMSListContent>)this).RYT(new UZH<CMSListContent>(AKH.T, item => PT.aes(item.GetValue("SendDate"))));
            }

            private string GetGroupName(CMSListContent message) {
                if (message == null)
                    return string.Empty;
                // The comparison is strict, so a message sent exactly now is grouped as passed.
                if (message.GetValue("SendDate").AsDateTimeOffset() > DateTimeOffset.Now)
                    return Strings.futureMessages;
                return Strings.passedMessages;
            }

            protected void OnAddMessageClicked(object sender, EventArgs e) {
                CreateNewMessage();
            }

            /// <summary>
            /// Editable only for a boss, and only while the message's SendDate is still in the
            /// future.
            /// </summary>
            protected bool CanEditMessage(CMSListContent message) {
                if (this.CurrentUser.IsBoss) {
                    return message.GetValue("SendDate").AsDateTimeOffset() > DateTimeOffset.Now;
                }
                return false;
            }

            protected Task<bool> DeleteMessageAsync(CMSListContent message) {
                // The work runs on a pool thread. A non-boss user, a failed delete or any
                // exception each yield false. Only a non-null result from DeletePushMessage yields
                // true.
                var task = Task.Run(() => {
                    if (!this.CurrentUser.IsBoss) {
                        Log.Debug("Delete Messages not Allowed");
                        return false;
                    }
                    try {
                        // A null result from DeletePushMessage counts as failure. The error dialog
                        // then asks whether to try again.
                        if (ERH.MRH.W.DeletePushMessage(ERH.MitaDex.DH.Id, message.Id) == null) {
                            ERH.MRH.W.Q(Strings.ErrorOccurred, Strings.DeleteMessageHasFailed,
                                            new string[] { "Yes", "No" },
                                            result => {
                                                // Option 0 starts a new delete without awaiting it,
                                                // and its result is not used. The dialog's second
                                                // option is never acted on.
                                                if (result == 0) {
                                                    this.DeleteMessageAsync(message);
                                                }
                                            }, false);
                            return false;
                        }
                        // On success the query is resubmitted so the deleted message disappears
                        // from the list.
                        if (this.queryString != null) {
                            this.queryString.OnQuerySubmit(true);
                        }
                        return true;
                    } catch {
                    }
                    return false;
                });
                return task;

            }

            protected void ShowDetails(CMSListContent message) {
                if (!this.CurrentUser.IsBoss) {
                    Log.Debug("Can not see Messages Details not Allowed");
                    return;
                }
            }

            protected void CreateNewMessage() {
                if (!this.CurrentUser.IsBoss) {
                    Log.Debug("Can not see Create Messages not Allowed");
                    return;
                }
                // The item is cached, so the OpenSameApplication argument is set only once, when
                // it is first created.
                if (this.createMessagesItem == null) {
                    this.createMessagesItem = ApplicationItem.CreateApplicationItem("CreateMessages", typeof(CreateMessages));
                    this.createMessagesItem.Arguments["OpenSameApplication"] = true;
                }
                this.GOT(this.createMessagesItem, true);
            }

            /// <summary>
            /// Parameterless overload that forwards to the event-handler form, so both paths end in
            /// CreateNewMessage.
            /// </summary>
            private void OnAddMessageClicked() {
                OnAddMessageClicked(null, null);
            }
            #endregion
        }
    }
