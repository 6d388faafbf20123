using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor;

namespace A
{
    [MQF("InternalChatConversation", 0, "Conversation controller")]
    sealed class ChatConversationFragment : TemplateBaseList<CMSListContent>
    {
        bool showSendButton;
        int ItemSize = 0;
        protected string Placeholder = string.Empty;
        EditText ConversationEntry;
        Button Send;
        bool userHasSent;
        PulseTimer _userIsTypingTask;
        bool _hasNewItems;
        bool _isCurrentlySending;

        public ChatConversationFragment() : base(2130903094) { }
        public ChatConversationFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this[IPC.D(121770)] = false.ToString();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            ListView.TranscriptMode = TranscriptMode.Normal;
            base.Template = TEL.D(this[IPC.D(85963)], QLL.jvh(IPC.D(163419)));
            EmptyText = BEL.D[IPC.D(163522)];
            AllowAlternatingColors = false;

            if (ALL.C(this[IPC.D(163593)]))
            {
                if (((PS)this).RS != null)
                {
                    Placeholder = string.Format(BEL.D[IPC.D(163632)], ((PS)this).RS.GetValue(IPC.D(163669)));
                }
                else if (ApplicationItem.Arguments.ContainsKey(IPC.D(162782)))
                {
                    CMSListContent contact = ApplicationItem.Arguments[IPC.D(162782)] as CMSListContent;
                    if (contact != null)
                        Placeholder = string.Format(BEL.D[IPC.D(163632)], contact.GetValue(IPC.D(160381)));
                }
            }
            else
            {
                Placeholder = string.Empty;
            }

            UpdateLastSeen();

            showSendButton = ALL.C(TEL.D(this[IPC.D(163690)], true.ToString()));
            Send = FindView<Button>(2131427549);
            if (showSendButton)
                Send.Visibility = ViewStates.Visible;
            else
                Send.Visibility = ViewStates.Gone;

            Send.Text = BEL.D[IPC.D(163719)];
            AndroidExtensions.D(Send, ApplicationItem.Style, "");
            Send.Click += OnSend;

            ConversationEntry = FindView<EditText>(2131427548);
            AndroidExtensions.D(ConversationEntry, ApplicationItem.Style, "");
            ConversationEntry.Hint = Placeholder;
            AndroidExtensions.SetBorder(ConversationEntry, Color.Black, 2);

            if (showSendButton)
            {
                ConversationEntry.ImeOptions = ImeAction.None;
                return;
            }

            ConversationEntry.ImeOptions = ImeAction.Send;
            ConversationEntry.EditorAction += OnSend;
        }

        public override void OnResume()
        {
            base.OnResume();
            ApplySortOrder();
            _hasNewItems = true;
            HC<List<CMSListContent>>(null, true);
            InitiateRefreshTimer();
            UpdateLastSeen();
        }

        public override void OnShow()
        {
            base.OnShow();
            InitiateRefreshTimer();
            UpdateLastSeen();
        }

        public override void OnHide()
        {
            base.OnHide();
            StopRefreshTimer();
        }

        void ScrollToBottom()
        {
            OE.D(ScrollList);
        }

        void OnSend(Object sender, EventArgs e)
        {
            string message = ConversationEntry.Text;
            if (string.IsNullOrWhiteSpace(message))
                return;

            CMSListContent content = new CMSListContent();
            content.Name = message;
            var data = content;
            data[IPC.D(163728)] = message;
            data[IPC.D(163743)] = DateTimeOffset.UtcNow;
            data[IPC.D(163756)] = true;
            data[IPC.D(163775)] = true;

            if (Data != null)
            {
                Data.Add(data);
            }
            else
            {
                OC(new List<CMSListContent> { data });
                FZ();
            }

            _isCurrentlySending = true;
            OE.C(LoadChat);
            ConversationEntry.Text = string.Empty;

            Task task = SendToserver(message);
            _hasNewItems = true;
        }

        internal override void ShowBusyView()
        {
            if (Data != null)
                return;
            
            base.ShowBusyView();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            if (ListView != null)
                ListView.DividerHeight = 0;
        }

        public override void OnDestroyView()
        {
            AndroidExtensions.NotDisposed(Send, (o) => o.Click -= OnSend);
            AndroidExtensions.NotDisposed(ConversationEntry, (o) => o.EditorAction -= OnSend);
            base.OnDestroyView();
        }

        void BackgroundRequestRefresh()
        {
            LPF.D(250L);
            LPF.C();
        }

        protected override void HandleResult(IList<CMSListContent> dataObject)
        {
            KTL.D(IPC.D(122560), dataObject);
            if (_isCurrentlySending)
                return;

            foreach (var item in dataObject)
            {
                if (!item.ExtraFields.ContainsKey(IPC.D(163775)))
                {
                    item[IPC.D(163775)] = false;
                    var name = ALL.jvq(item.GetValue(IPC.D(163792)));
                    OEL.D(name, (o) => item[IPC.D(163775)] = string.Equals(o, this[IPC.D(160340)], StringComparison.OrdinalIgnoreCase));
                }
            }

            base.HandleResult(dataObject);
        }

        void ApplySortOrder()
        {
            SN<CMSListContent> sorting = ((SN<CMSListContent>)this).RS(new POL<CMSListContent>(default(VXL), (o) => ALL.jvu(o.GetValue(IPC.D(163743)))));
        }

        Task SendToserver(string message)
        {
            return Task.Run(async () =>
            {
                string usersId = message;
                string queryConnneciton = string.Format("SELECT dictionary from cms_list WHERE application={0} AND list_id = (SELECT id from users WHERE name = '{1}')", ApplicationItem.Id, usersId.Replace("'", "''"));
                System.Data.DataSet ds = await new TLF(API.Token).Query(queryConnneciton, false);

                userHasSent = false;
            });
        }

        void UpdateLastSeen()
        {
            List<JAF> items = AVL.TVL.D.C.Items;
            JAF chatWidget = items.FirstOrDefault(x => string.Equals(x.WidgetId, IPC.D(24069), StringComparison.OrdinalIgnoreCase));
            string key = ConversationKey(this[IPC.D(160340)]);
            AVL.TVL.D.X(key, DateTimeOffset.Now, chatWidget);
        }

        void StopRefreshTimer()
        {
            lock (yv)
            {
                if (_userIsTypingTask != null)
                {
                    _userIsTypingTask.StopAt = DateTime.Now.AddSeconds(-10);
                    _userIsTypingTask = null;
                }
            }
        }

        void InitiateRefreshTimer()
        {
            lock (yv)
            {
                if (_userIsTypingTask == null)
                {
                    int tickInterval = 5000;
                    _userIsTypingTask = PulseTimerManager.CreateRepeatingTimer(tickInterval, IS);
                }
            }
        }

        internal static string ConversationKey(string id)
        {
            return string.Format(IPC.D(163813), id);
        }

        void ScrollList()
        {
            AndroidExtensions.NotDestroyed(ListView, RunScroll);
        }

        private static void RunScroll(ListView list)
        {
            list.SetSelection(list.Adapter.Count - 1);
        }

        void LoadChat()
        {
            try
            {
                HandleResult(Data);
                TC();
            }
            catch (Exception ex)
            {
                ex.Debug(null, true);
            }
        }
    }
}
