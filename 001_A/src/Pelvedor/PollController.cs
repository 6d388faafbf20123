/*
 * Runs a live poll screen over a SignalR hub named "votingHub". A host picks a question, every
 * joined device receives it with a deadline and votes on one of its choices, and then all devices
 * see the tallied results. Setup reads the settings, builds three in-memory lists (questions,
 * choices, votes) and connects; once the connection starts, the device joins the current item's
 * voting room. The "poll.mode" setting decides which list RefreshData shows and what a row tap
 * does, while Template decides how rows are drawn, so each screen change sets both and then calls
 * UpdateScreen. Hub callbacks and the 500 ms countdown timer pass their screen changes through
 * UIManager.Execute.
 */
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;
    using global::Android.Runtime;
    using global::Android.Text.Method;
    using global::Android.Views;
    using global::Android.Views.InputMethods;
    using global::Android.Widget;

    using Pelvedor.IoC;
    using Pelvedor.Services;


    using MitaDex;

    using Microsoft.AspNet.SignalR.Client;

    /// <summary>
    /// The controller that supports polling using SignalR to a pollserver
    /// </summary>
    [Widget("Poll", 0, "default")]
    [PelvedorID("21E976E8-FAA2-43A5-B281-937A4E4E1BD6", "Poll")]
    class PollController : BaseList<CMSListContent, LinearLayout, DWViewHolder<CMSListContent>>
    {
        /// <summary>
        /// List of modes the controller will be in - used for lists of CmsTypes
        /// </summary>
        public enum PollMode
        {
            /// <summary>
            /// Unknown is -1 so that a failed lookup in PollModes casts straight to it. The other
            /// members follow the order of PollModes, so index 0 is Question, 1 is Choice and 2 is
            /// Votes.
            /// </summary>
            Unknown = -1,
            Question,
            Choice,
            Votes
        }

        /// <summary>
        /// List of Polltypes - used for cmstype propertybags
        /// </summary>
        public static readonly string[] PollModes = new[] { "question", "choice", "votes" };

        /// <summary>
        /// Type ids given to the three in-memory lists that Setup creates for questions, choices
        /// and votes.
        /// </summary>
        public static readonly Guid CmsQuestionType = new Guid("96bcb588-041f-43c3-bc5f-156a1e1f265e");
        public static readonly Guid CmsChoicesType = new Guid("eb5d723b-30b9-4d9a-97a0-889256841089");
        public static readonly Guid CmsVotesType = new Guid("39dc0490-3f54-4754-ae4f-49cb1510a5c2");

        /// <summary>
        /// These lists are created once in Setup and afterwards only cleared and refilled, so the
        /// lists array built in RefreshData keeps pointing at the current contents.
        /// </summary>
        CMSList questions, choices, votes;
        /// <summary>
        /// Slot 0 is an empty list for Unknown mode, and slots 1 to 3 line up with Question, Choice
        /// and Votes shifted by one.
        /// </summary>
        CMSList[] lists;

        /// <summary>
        /// Poll length in seconds, sent with NewQuestion. Setup keeps it between 3 and 30.
        /// </summary>
        int defaultTimeout = 10;

        /// <summary>
        /// Also acts as a property bag: "remaining", "total" and "chosen" are set here and bound by
        /// the header and result templates.
        /// </summary>
        public CMSListContent CurrentQuestion { get; set; }
        /// <summary>
        /// Set only by ShowPollSelection. Receiving a question or a result sets it back to false.
        /// </summary>
        bool IsPollMaster;

        public PollMode Mode
        {
            get
            {
                // The "poll.mode" setting is matched against PollModes ignoring case, so "Choice"
                // and "choice" both give index 1. A null or unknown value gives -1, which is
                // Unknown.
                var pollindex = PollModes.IndexOf(this["poll.mode"], StringComparison.OrdinalIgnoreCase);
                var mode = (PollMode)pollindex;
                return mode;
            }
        }

        /// <summary>
        /// Password remembered from the item's "poll" setting. PickPoll compares it with the
        /// configured "password" to skip the lock screen.
        /// </summary>
        string password = string.Empty;

        void Setup()
        {
            // Settings are resolved per app and stored per current item, so each poll item
            // remembers its own password.
            var svc = ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id);
            password = (string)svc.LoadValue("poll", string.Empty, AppData.CurrentItem);
            this.EmptyText = L.S["Please wait for the host to start poll."];

            // Each of the five templates can be replaced from settings; an empty setting keeps the
            // built-in markup.
            if (!string.IsNullOrEmpty(this["questiontemplate"])) this.QuestionTemplate = this["questiontemplate"];
            if (!string.IsNullOrEmpty(this["votetemplate"])) this.VoteTemplate = this["votetemplate"];
            if (!string.IsNullOrEmpty(this["voteheadertemplate"])) this.VoteHeaderTemplate = this["voteheadertemplate"];
            if (!string.IsNullOrEmpty(this["resulttemplate"])) this.ResultTemplate = this["resulttemplate"];
            if (!string.IsNullOrEmpty(this["resultheadertemplate"])) this.ResultHeaderTemplate = this["resultheadertemplate"];

            // The connection starts before the lists below exist. EnterPoll only runs after Start
            // completes, on another thread, and does not touch these lists.
            this.StartConnection(AppData.MitaDex.LiveServiceUrl);

            IsPollMaster = false;
            // Each non-empty line of the "questions" setting is one question type. With no lines,
            // a single yes/no question is used.
            var lines = (this["questions", "questionTypes"] ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (lines == null || lines.Count < 1 || string.IsNullOrEmpty(lines[0]))
            {
                lines = new List<string>(new[] { "yes/no,Yes,No" });
            }

            var order = 0;
            this.questions = new CMSList(ApplicationItem) { Id = Guid.NewGuid(), CmsListTypeId = CmsQuestionType };
            lines.ForEach(questionType =>
                {

                    // The first ',', ';' or '|' splits a line. For "yes/no,Yes,No" the Name is
                    // "yes/no" and the Description is "Yes,No", and the Description is later sent
                    // as the choices. Lines without any separator are skipped, and the Order of
                    // the kept lines counts 1, 2, 3 and so on.
                    var idx = questionType.IndexOfAny(",;|".ToCharArray());
                    if (idx < 0) return;
                    this.questions.Add(new CMSListContent
                    {
                        Name = questionType.Substring(0, idx),
                        Description = questionType.Substring(idx + 1),
                        Order = ++order,
                    });
                });

            this.choices = new CMSList(ApplicationItem) { Id = Guid.NewGuid(), CmsListTypeId = CmsChoicesType };
            this.votes = new CMSList(ApplicationItem) { Id = Guid.NewGuid(), CmsListTypeId = CmsVotesType };


            // A setting below 2, such as empty or 0, falls back to 10. The value is then clamped
            // to 3..30: 2 becomes 3, 45 becomes 30 and 12 stays 12.
            defaultTimeout = Global.DBInt(this["timeout"]);
            if (defaultTimeout < 2) defaultTimeout = 10;
            defaultTimeout = Math.Min(30, Math.Max(3, defaultTimeout));

            // Rows are sorted by Order ascending. For results, Order is total minus amount, so the
            // choice with the most votes comes first.
            AddSortExpression(item => item.Order);


            // BuildForm needs the view hierarchy, and ShowWaitScreen needs the wait screen that
            // BuildForm creates, so this order must be kept.
            this.BuildForm();
            this.ShowWaitScreen(L.S["Connecting"]);
        }

        private void PickPoll()
        {
            // While a countdown is still running, remaining is positive and tapping "New" does
            // nothing. It unblocks once UpdateCountdown or VotesReceived sets remaining to zero.
            if ((int)remaining.TotalMilliseconds > 0) return;

            // Compares the configured "password" setting with the remembered entry. When they
            // match, the lock screen is skipped.
            if (this["password"].Equals(password))
            {
                ShowPollSelection();
                return;
            }

            ShowPasswordEntry();
        }

        public override void RefreshData()
        {
            // Built once, on the first refresh.
            if (lists == null)
                lists = new[] { new CMSList(), questions, choices, votes };

            // Picks the list for the current mode: Unknown (-1) gives slot 0, the empty list;
            // Question (0) gives questions; Choice (1) gives choices; Votes (2) gives votes.
            HandleResult(lists[1 + (int)Mode]);
            base.RefreshData();
        }

        void StartPoll(CMSListContent question)
        {
            // The mode is switched and the old choices, votes and "chosen" are cleared before the
            // hub call. That way a tap or a redraw before the server's reply cannot show or count
            // the last poll's data.
            this["poll.mode"] = PollMode.Choice.ToString().ToLower();
            votes.Clear();
            choices.Clear();
            CurrentQuestion = question;
            CurrentQuestion["chosen"] = null;

            ShowWaitScreen(L.S["Starting poll"]);

            Log.Info("[Poll] Start ({0}s): '{1}'->{2}", defaultTimeout, question.Name, question.Description);
            // The server is expected to broadcast "newQuestion" back, and QuestionReceived handles
            // it. The Description carries the choices and the timeout is in seconds.
            hub.Invoke("NewQuestion", AppData.CurrentItem.Id.ToString(), question.Name, question.Description, defaultTimeout);
        }

        void CleanUpInternal()
        {
            // Clearing the mode makes RefreshData fall back to the empty list, and clearing
            // ticking stops further countdown UI updates.
            this["poll.mode"] = null;
            ticking = false;
            if (this.connection != null)
            {
                // The old connection is stopped and dropped here. A later StartConnection builds a
                // new one.
                this.connection.Stop();
                connection = null;
            }
        }

        void ShowPollSelection()
        {
            // Only this path enters Question mode, where a row tap starts a poll with that
            // question.
            this["poll.mode"] = PollMode.Question.ToString().ToLower();
            IsPollMaster = true;
            ClearDockView();
            UpdateScreen(QuestionTemplate);
        }

        // Standard template for poll choices
        string QuestionTemplate = @"<div data-type=""container"" data-alignment=""horizontal"">  <div data-fontsize=""36"" data-width=""fill_parent"" data-height=""wrap_content"" data-type=""label"" data-field=""Name"" padding=""5"">  </div></div>";

        // Standard template for poll choices
        string VoteTemplate = @"<div data-type=""container"" data-alignment=""horizontal"">  <div data-fontsize=""36"" data-width=""fill_parent"" data-height=""wrap_content"" data-type=""label"" data-field=""Name"" padding=""5"">  </div></div>";

        // Voting header template        
        string VoteHeaderTemplate = @"<container direction=""H"" ><label data-field=""Name"" fontSize=""16"" padding=""5""/><label data-field=""remaining"" fontSize=""24"" gravity=""Right"" width=""80"" /></container>";

        // Original result / choice template
        string ResultTemplateOrg = @"<div data-type=""container"" data-width=""fill_parent"" data-alignment=""horizontal""> <div data-width=""wrap_content"" data-height=""wrap_content"" data-type=""label"" data-field=""Name"" data-fontsize=""36"" padding=""5"">  </div>  <div data-fontsize=""24"" data-width=""wrap_content"" data-height=""wrap_content"" data-gravity=""Right"" data-contentalignment=""Right"" maxlines="""" data-type=""label"" data-field=""percentage"" padding=""5""></div></div>";

        // Result / choice template with new markup
        string ResultTemplate = @"<container width=""fill_parent"" direction=""H"">" +
                                  @"<container direction=""H"" visible=""AM:Not([{data:chosen}])"">" +
                                    @"<label width=""wrap_content"" height=""wrap_content"" data-field=""Name"" fontsize=""34"" padding=""5"" /></container>" +
                                  @"<container direction=""H"" visible=""{data:chosen}"">" +
                                    @"<label width=""wrap_content"" height=""wrap_content"" data-field=""Name"" fontsize=""36"" padding=""5"" textcolor=""#003399"" /></container>" +
                                  @"<label fontsize=""24"" width=""wrap_content"" height=""wrap_content"" gravity=""Right"" contentalignment=""Right"" maxlines="""" data-field=""percentage"" padding=""5"" /></container>";

        /// <summary>
        /// Binds Name and Total of CurrentQuestion. VotesReceived stores the vote count in "total".
        /// </summary>
        string ResultHeaderTemplate = @"<container direction=""H""><label data-field=""Name"" fontSize=""16"" bold=""1"" padding=""5""/><label data-field=""Total"" fontSize=""24"" gravity=""Right"" width=""80"" /></container>";

        /// <summary>
        /// Read only in CreateCell, so it affects cells created after it changes. UpdateScreen
        /// handles that.
        /// </summary>
        internal string Template { get; set; }

        /// <summary>
        /// Built in BuildForm into linResultHeader and bound to CurrentQuestion by FinishPoll and
        /// on every timer tick.
        /// </summary>
        LayoutTemplate ResultHeader;

        /// <summary>
        /// Bound to CurrentQuestion, so its "remaining" label follows the countdown values that
        /// TimerTick writes.
        /// </summary>
        LayoutTemplate VoteHeader;

        /// <summary>
        /// The "New" action bar button. Each tap goes through PickPoll.
        /// </summary>
        View NewPollButton;

        TextView waitMessage, timeRemaining;

        LinearLayout waitScreen, lockScreen;
        LinearLayout linResultHeader;
        LinearLayout linVoteHeader;

        global::Android.Widget.EditText txtPassword;

        /// <summary>
        /// Resource ids of the page layout, list container, cell layouts and empty view used by the
        /// base list.
        /// </summary>
        public PollController()
            : base(Resource.Layout.WallMessageView_7f0a007e, Resource.Id.pageContainerList_7f080123, Resource.Layout.AMListCell_7f0a0040, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.empty_view_7f080209)
        { }

        /// <summary>
        /// Constructor the Android runtime uses to wrap an existing Java instance.
        /// </summary>
        public PollController(IntPtr ptr, JniHandleOwnership owner)
            : base(ptr, owner)
        { }

        public override void OnPause()
        {
            base.OnPause();
            // Stops countdown UI updates while paused. The timer itself is not stopped here.
            ticking = false;
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            // Switches to template view holders so that CreateCell can hand them the current
            // Template.
            viewHolderType = typeof(DWTemplateViewHolder);
            this.CellLayout = Resource.Layout.TemplateRowLayout;
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();
            // Setup runs on every widget start, after the base start.
            Setup();
        }

        protected override void CreateCell(DWViewHolder<CMSListContent> view)
        {
            var dwView = view as DWTemplateViewHolder;

            // Only template view holders take a template. Any other holder is created unchanged.
            if (dwView != null)
                dwView.SetItemTemplate(this.Template);

            base.CreateCell(view);
        }

        protected override void DrawCell(int position, DWViewHolder<CMSListContent> view, CMSListContent item)
        {
            base.DrawCell(position, view, item);
            // Refreshes the holder after the base binds the item, so template fields like
            // "percentage" show the new values.
            view.Update();
        }

        protected override void ItemClick(DWViewHolder<CMSListContent> view)
        {
            base.ItemClick(view);

            // Taps only act in Question mode, where they start the tapped question, and in Choice
            // mode, where they vote for the tapped choice. In Votes and Unknown modes a tap does
            // nothing beyond the base handling.
            switch (this.Mode)
            {
                case PollMode.Question: StartPoll(view.DataObject); break;
                case PollMode.Choice: Vote(view.DataObject); break;
            }
        }

        public override void OnDestroyView()
        {
            // Stops the countdown and the hub connection before the base tears the view down.
            this.CleanUpInternal();
            base.OnDestroyView();
        }

        private void BuildForm()
        {
            // The question layout is the starting template. UpdateScreen later swaps it for the
            // vote or result layout.
            Template = QuestionTemplate;

            linResultHeader = FindViewById<LinearLayout>(Resource.Id.linResultHeader);
            linVoteHeader = FindViewById<LinearLayout>(Resource.Id.linVoteHeader);

            // Both headers are built once from their template strings into their layout
            // containers. Their visibility is switched later by ShowVoteScreen, FinishPoll and
            // ClearDockView.
            ResultHeader = LayoutManager.BuildView(LayoutTemplate.LoadDefinition(this.ResultHeaderTemplate), this.Context, linResultHeader, this.ApplicationItem.Style, this);
            VoteHeader = LayoutManager.BuildView(LayoutTemplate.LoadDefinition(this.VoteHeaderTemplate), this.Context, linVoteHeader, this.ApplicationItem.Style, this);

            // Adds the "New" button to the action bar; a tap runs PickPoll.
            NewPollButton = ((IActionBarActivity)this).AMActionBar.AddButton(L.S["New"], () => { PickPoll(); });

            // Wait Screen
            waitMessage = new TextView(Context)
            {
                Text = L.S["Waiting for results"],
                Gravity = GravityFlags.CenterHorizontal,
            };

            var waitParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            waitParams.SetMargins(10, 10, 10, 10);

            waitMessage.LayoutParameters = waitParams;

            // Starts hidden. ShowWaitScreen makes it visible and hides the list and the lock
            // screen.
            waitScreen = new LinearLayout(Context)
            {
                Visibility = ViewStates.Gone,
                Orientation = Orientation.Vertical,
            };

            waitScreen.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            waitScreen.AddView(waitMessage);

            // Shows the countdown seconds while the wait screen is visible. TimerTick writes it.
            timeRemaining = new TextView(Context)
            {
                Text = L.S[" "],
                Gravity = GravityFlags.CenterHorizontal,
                TextSize = 30,
            };

            var remainingParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            remainingParams.SetMargins(10, 10, 10, 10);
            timeRemaining.LayoutParameters = remainingParams;

            waitScreen.AddView(timeRemaining);

            (rootview as LinearLayout).AddView(waitScreen);

            // Lock screen
            lockScreen = new LinearLayout(Context)
            {
                Visibility = ViewStates.Gone,
                Orientation = Orientation.Vertical,
            };

            lockScreen.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            // The password field hides its text and shows a Done key, which fires OnDoneAction.
            txtPassword = new global::Android.Widget.EditText(Context);
            txtPassword.InputType = global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationPassword;
            txtPassword.TransformationMethod = global::Android.Text.Method.PasswordTransformationMethod.Instance;
            txtPassword.ImeOptions = ImeAction.Done;
            txtPassword.EditorAction += OnDoneAction;
            txtPassword.Hint = L.S["Please enter the password"];

            var pwParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            pwParams.SetMargins(10, 10, 10, 10);

            txtPassword.LayoutParameters = pwParams;

            lockScreen.AddView(txtPassword);

            (rootview as LinearLayout).AddView(lockScreen);
        }

        /// <summary>
        /// Shows only the lock screen and hides the empty-view text, so no hint appears behind the
        /// password field.
        /// </summary>
        void ShowPasswordEntry()
        {
            waitScreen.Visibility = ViewStates.Gone;
            listview.Visibility = ViewStates.Gone;
            lockScreen.Visibility = ViewStates.Visible;
            HideEmptyView();
        }

        /// <summary>
        /// Runs after joining the room: the list shows with its empty text, "Please wait for the
        /// host to start poll.", until a question arrives.
        /// </summary>
        void EnterVoteRoom()
        {
            waitScreen.Visibility = ViewStates.Gone;
            listview.Visibility = ViewStates.Visible;
            lockScreen.Visibility = ViewStates.Gone;

            ShowEmptyView();
        }

        private void ShowWaitScreen(string message)
        {
            // Hides both headers, then shows only the wait screen with the given message.
            this.ClearDockView();
            waitMessage.Text = message;
            waitScreen.Visibility = ViewStates.Visible;
            lockScreen.Visibility = ViewStates.Gone;
            listview.Visibility = ViewStates.Gone;
        }

        private void ShowVoteScreen()
        {
            // Binds the question first so the vote header shows its name and remaining time as
            // soon as it appears.
            this.VoteHeader.DataBind(this.CurrentQuestion);
            linVoteHeader.Visibility = ViewStates.Visible;
            linResultHeader.Visibility = ViewStates.Gone;
            this.UpdateScreen(this.VoteTemplate);
        }

        private void FinishPoll()
        {
            // Shows the result header with CurrentQuestion's total and redraws the list as results
            // with ResultTemplate.
            this.ResultHeader.DataBind(this.CurrentQuestion);
            linVoteHeader.Visibility = ViewStates.Gone;
            linResultHeader.Visibility = ViewStates.Visible;
            this.UpdateScreen(this.ResultTemplate);
        }

        void TimerTick()
        {
            // Nothing is updated once the countdown has ended, the poll was paused, or it was
            // cleaned up.
            if (!ticking) return;

            try
            {
                // Rounds to the nearest second: 3.4 s gives (int)3.9 = 3, and 3.6 s gives (int)4.1
                // = 4.
                var amount = (int)(this.remaining.TotalSeconds + .5);

                if (this.CurrentQuestion != null)
                {
                    this.CurrentQuestion["remaining"] = amount.ToString();
                }
                // Both headers are rebound each tick, visible or not, so whichever one shows next
                // has the current time.
                this.VoteHeader.DataBind(this.CurrentQuestion);
                this.ResultHeader.DataBind(this.CurrentQuestion);

                if (this.waitScreen.Visibility == ViewStates.Visible)
                {
                    // At zero or below, a blank is shown instead of a number.
                    this.timeRemaining.Text = amount < 1 ? "  " : amount.ToString();
                }
            }
            catch
            {

            }
        }

        private void ShowContent()
        {
            waitScreen.Visibility = ViewStates.Gone;
            lockScreen.Visibility = ViewStates.Gone;
            listview.Visibility = ViewStates.Visible;
        }

        void ClearDockView()
        {
            linResultHeader.Visibility = ViewStates.Gone;
            linVoteHeader.Visibility = ViewStates.Gone;
        }

        // Updates the screen whithout having to visit the webserver
        private void UpdateScreen(string template)
        {
            Template = template;
            // Dropping the adapter before refreshing keeps rows built with the previous template
            // from being reused with the new one.
            listview.SetAdapter(null);
            RefreshData();
            ShowContent();
        }

        #region voting

        void Vote(CMSListContent choice)
        {
            // Marks the tapped row, then votes with the Order of the choice with the same name.
            // Choices get Order 0, 1, 2 and so on in the order they arrived.
            choice["selected"] = "true";
            Vote(choices.FirstOrDefault(item => choice.Name == item.Name).Order);
        }

        void Vote(int vote)
        {
            // Without a connection the vote is dropped and the mode stays Choice, so the user can
            // tap again.
            if (!Connected)
            {
                Log.Info("Not connected yet.");
                return;
            }

            if (vote < 0)
            {
                Log.Info("Invalid vote");
                return;
            }
            // With no current question nothing is sent, but the screen still moves to waiting for
            // results.
            if (this.CurrentQuestion == null)
            {
                Log.Info("No valid question selected");
            }
            else
            {
                // The chosen number is kept so that VotesReceived can flag the matching result
                // row.
                CurrentQuestion["chosen"] = vote;
                hub.Invoke("SendAnswer", AppData.MitaDex.DreamApp.ApplicationUser, AppData.CurrentItem.Id, CurrentQuestion.Id, vote);
            }
            // Votes mode makes further taps do nothing. The wait screen is shown on the UI thread.
            this["poll.mode"] = PollMode.Votes.ToString().ToLower();
            UIManager.Execute(() => { ShowWaitScreen(L.S["Waiting for results"]); });
        }
        #endregion
        #region SignalR events

        void QuestionReceived(string question)
        {
            // question ist TimerId_Question_duration_now_choices (chopped)
            // 68412be0-d8ed-45e1-9baa-51e2cb3cba6a_YesNo_10000_634243328546517587429;-;-
            Log.Info("Got question: {0}", question);
            // Fields are split on '_'. At least five are needed: id, name, remaining milliseconds,
            // server ticks and the choices.
            var parts = (question ?? string.Empty).Split('_');
            if (parts.Length < 5)
            {
                Log.Warning("Got invalid question.");
                return;
            }
            this.IsPollMaster = false;
            // A known question name reuses its entry and takes the new id. An unknown name is
            // added to the questions list with the id from the message.
            var q = this.questions.Find(existing => existing.Name == parts[1]);
            if (q == null)
            {
                q = new CMSListContent { Id = Global.DBGuid(parts[0]) };
                this.questions.Add(q);
                q["choices"] = new List<string>();
            }
            else
            {
                q.Id = Global.DBGuid(parts[0]);
            }
            q.Name = parts[1];
            var duration = Global.DBInt(parts[2]); // remaining time in ms
            var dt = new DateTime(Global.DBLong(parts[3])); // servertime
            // Since UtcNow is read once, the sum simplifies to local UtcNow plus duration. With a
            // duration of 10000 ms, the poll ends 10 s after this line runs, whatever the server
            // clock says.
            this.endTime = dt.AddMilliseconds(duration).Add(DateTime.UtcNow - dt); // when the question ends (true UTC time adjusted for clockskew)

            Log.Info(string.Format("[Poll] ends {4}, (server:{2},duration:{0}ms,delay:{3}ms)",
                duration,                       // How long the poll is running
                dt,                             // The time the question was created (servertime)
                dt,                             // The time the question was created (servertime)
                (int)(DateTime.UtcNow - dt).TotalMilliseconds, // How long it took us to receive the question afterwards
                endTime)); //What time this question will end
            // Stored on the question so that templates and headers can bind these values. "total"
            // and "remaining" are reset for the new round.
            q["servertime"] = dt;
            q["duration"] = duration;
            q["endtime"] = endTime;
            q["total"] = string.Empty;
            q["remaining"] = string.Empty;

            CurrentQuestion = q;

            // If the time has been forwarded.
            if (duration < 500)
            {
                // With less than half a second left, no vote is offered and the device waits for
                // results.
                Log.Info("[Poll] poll already closed.");
                UIManager.Execute(() => { ShowWaitScreen(L.S["Waiting for results"]); });
            }
            else
            {
                ticking = true;
                // Every 500 ms UpdateCountdown recomputes the time left. VotesReceived stops this
                // timer.
                countdown = PulseTimerManager.CreateRepeatingTimer(500, UpdateCountdown);

                this["poll.mode"] = (this.IsPollMaster ? PollMode.Votes : PollMode.Choice).ToString().ToLower();

                if (IsPollMaster)
                {
                    UIManager.Execute(() => { ShowWaitScreen(L.S["Waiting for votes"]); });
                }
                else
                {
                    // Choices are split on ';' or ','. "Yes;No" gives Yes with Order 0 and No with
                    // Order 1, and Vote sends those numbers.
                    this.choices.Clear();
                    var order = 0;
                    this.choices.AddRange(Global.DBString(parts[4]).Split(";,".ToCharArray()).Select(name => new CMSListContent { Name = name, Order = order++ }));
                    UIManager.Execute(() => { ShowVoteScreen(); });
                }
            }
        }

        #endregion

        #region countdown
        /// <summary>
        /// Deadline in UTC, set by QuestionReceived.
        /// </summary>
        DateTime endTime;
        /// <summary>
        /// Gates TimerTick and UpdateCountdown. It is set when a question with time left arrives,
        /// and cleared by the end of the countdown, a result, a pause or cleanup.
        /// </summary>
        bool ticking;
        PulseTimer countdown;

        /// <summary>
        /// Time left until endTime. While it is positive, PickPoll refuses to start another poll.
        /// </summary>
        TimeSpan remaining;

        void UpdateCountdown()
        {
            this.remaining = (endTime - DateTime.UtcNow);
            // Once the deadline has passed, remaining is pinned to zero and ticking is cleared.
            // This tick and the later ones then update nothing.
            if (this.endTime <= DateTime.UtcNow)
            {
                this.remaining = TimeSpan.Zero;
                ticking = false;
            }
            if (!ticking) return;
            try
            {
                // The following code is running in the background and therefore needs to invoke on the UI-tread to update things on the screen.
                UIManager.Execute(() =>
                {
                    TimerTick();
                });
            }
            catch
            {
                // An error while scheduling the tick is only logged, so the timer keeps running.
                Log.Info("Errored");
            }
        }

        void VotesReceived(string outcome)
        {
            // A result ends the countdown at once, even before the deadline.
            this.ticking = false;
            this.remaining = TimeSpan.Zero;

            if (this.countdown != null)
            {
                // Setting StopAt in the past stops the repeating timer.
                this.countdown.StopAt = DateTime.UtcNow.AddDays(-1);
                this.countdown = null;
            }

            Log.Info("Outcome: {0}", outcome);
            // Fields are split on '_': [1] is the milliseconds left, [2] the total vote count and
            // [3] the name/count pairs. Field [0] is not read.
            var parts = outcome.Split('_');
            if (parts.Length < 4)
            {
                Log.Warning("Invalid results: {0}", outcome);
                return;
            }
            var expire = Global.DBInt(parts[1]);
            // A result sent with more than 50 ms left is logged as intermediate, but it is shown
            // the same way as a final one.
            if (expire > 50)
            {
                Log.Info("Intermediate results ({0}ms remaining.", expire);
            }
            var total = Global.DBInt(parts[2]);
            // Pairs are split on ';' or ',', and each name from its count on '=' or ':'.
            var votings = PropertyBag.From(Global.DBString(parts[3]), ";,", "=:");
            votes.Clear();
            this["poll.total"] = parts[2];
            // A result can arrive with no current question, for example on a device that joined
            // late. A new one is made so that the result header still binds.
            if (CurrentQuestion == null) CurrentQuestion = new CMSListContent();
            CurrentQuestion["total"] = parts[2];
            int myvote = -1; //-1 = no vote.
            // The stored "chosen" is the vote number, or null when this device did not vote, in
            // which case myvote stays -1 and no row is flagged.
            if (Global.DBIntNull(CurrentQuestion["chosen"]).HasValue)
                myvote = Global.DBInt(CurrentQuestion["chosen"]);

            int index = -1;
            // All is used as a loop and always returns true, so every pair is visited. index
            // counts pairs from 0, so a row is flagged "chosen" when its position equals this
            // device's vote number.
            votings.All(kvp =>
            {
                var amount = Global.DBInt(kvp.Value);
                votes.Add(new CMSListContent
                {
                    Name = kvp.Key,
                    Order = total - amount,
                    ["chosen"] = myvote == ++index,
                    ["amount"] = amount,
                    ["percentage"] = string.Format("{0:D}%", total > 0 ? 100 * amount / total : 0),
                });
                return true;
            });

            this.IsPollMaster = false;
            this["poll.mode"] = PollMode.Votes.ToString().ToLower();

            // Results are shown on the UI thread with ResultTemplate, which colors the chosen row.
            UIManager.Execute(() => { FinishPoll(); });
        }
        #endregion

        /// <summary>
        /// Last valid hub URL, without a trailing slash. ConnectionErrored reconnects with it.
        /// </summary>
        string _url;
        #region websocket & SignalR-stuff

        HubConnection connection;
        IHubProxy hub;

        /// <summary>
        /// True only between a successful Start and a close or error. Vote and EnterPoll refuse to
        /// act while it is false.
        /// </summary>
        bool Connected;

        internal virtual void ConnectionErrored(Exception error)
        {
            Connected = false;
            Log.Warning("[Poll] {0} ", error.Message);
            // After an error, the code waits half a second, then builds a new connection to the
            // same URL. This repeats on each error.
            System.Threading.Thread.Sleep(500);
            StartConnection(this._url);
        }

        void HandleConnectionClosed()
        {
            // A close only clears the flag. Unlike an error, it does not reconnect.
            Connected = false;
            Log.Info("Connection closed.");
        }

        void EnterPoll()
        {
            if (!Connected)
            {
                Log.Info("Not connected yet.");
                return;
            }
            // Called from the Start continuation, so the view switch goes through
            // UIManager.Execute.
            UIManager.Execute(() =>
            {
                this.EnterVoteRoom();
            });
            Log.Info("[Poll] Entering the votingroom({0}) as {1}.", AppData.CurrentItem.Id, AppData.MitaDex.DreamApp.ApplicationUser);
            // Joins the room of the current item as the current app user. The hub's later
            // "newQuestion" and "pollResult" calls for this room reach QuestionReceived and
            // VotesReceived.
            hub.Invoke("join", AppData.MitaDex.DreamApp.ApplicationUser, AppData.CurrentItem.Id.ToString(), string.Empty);
        }

        void StartConnection(string url)
        {
            Log.Info("[Poll] Connecting to {0}", url);
            Connected = false;
            if (this.connection != null)
            {
                // The old connection is detached before it is stopped, so its handlers no longer
                // fire for this controller.
                var old = connection;
                connection = null;
                old.UnwireEvents();
                old.Stop();
            }
            try
            {
                string tmp = null;
                // An unparsable URL keeps the previous _url, so a reconnect with a bad value still
                // uses the last good address.
                if (Validation.TryParseUrl(url, out tmp, false, true))
                {
                    if (tmp.EndsWith("/") || tmp.EndsWith("\\"))
                        tmp = tmp.Remove(tmp.Length - 1, 1);
                    this._url = tmp;
                }

                if (string.IsNullOrEmpty(this._url))
                {
                    Log.Warning("[Poll] Cannot connect to {0}. Aborting", this._url);
                    return;
                }

                if (connection != null) return;

                connection = new HubConnection(this._url);
                hub = connection.CreateHubProxy("votingHub");

                // Server calls to "newQuestion" and "pollResult" pass one '_'-separated string
                // each, which the two handlers parse.
                hub.On<string>("newQuestion", QuestionReceived); //Question
                hub.On<string>("pollResult", VotesReceived); //Answers

                connection.Error += ConnectionErrored;
                connection.Closed += HandleConnectionClosed;

                // Start runs asynchronously. When it succeeds, the continuation marks the
                // connection live and joins the room; when it fails, this is only logged and no
                // retry follows.
                connection.Start().ContinueWith(task =>
                {
                    if (task.IsFaulted)
                    {
                        Log.Info("SignalR went away.");
                    }
                    else
                    {
                        Connected = true;
                        EnterPoll();
                    }
                });
            }
            catch (System.Exception ex)
            {
                // Errors while building or starting the connection are logged and leave Connected
                // false.
                Log.Error(ex);
            }
        }

        private void OnDoneAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The keyboard is hidden and the field loses focus before the check, so an error alert
            // is not covered by the keyboard.
            var inputManager = (InputMethodManager)this.Context.GetSystemService(global::Android.Content.Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(txtPassword.WindowToken, HideSoftInputFlags.None);
            txtPassword.ClearFocus();

            var pw = txtPassword.Text;

            // A matching entry is remembered, in the item's setting "poll" too, so later "New" taps and
            // reopens skip the password screen.
            if (this["password"].Equals(pw))
            {
                password = pw;
                ServiceLocator.Default.Resolve<IApplicationSettingsService>(AppData.MitaDex.DreamApp.Id).SaveValue("poll", pw, AppData.CurrentItem);
                lockScreen.Visibility = ViewStates.Gone;
                ShowPollSelection();
                return;
            }

            // On a wrong entry the field is cleared and the lock screen stays up for another try.
            DWAlertView.Show(L.S["Incorrect password"], L.S["The password is incorrect."]);
            txtPassword.Text = string.Empty;

        }

        #endregion
    }
}
