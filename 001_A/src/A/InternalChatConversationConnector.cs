/*
 * Builds the request for one conversation and stores a number for that conversation between
 * responses. Cache and request keys combine the account id with the value under one field of the
 * item. NVW and AVW both store the item in ApplicationItem because BuildRequestUrl and
 * GetLastNumberKey read that field from it later. OnDataSetReceived writes the number from the
 * response under GetLastNumberKey, and BuildRequestUrl reads it back for the next URL. Requests
 * are built with CanRefresh set to false.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
    [AW("InternalChatConversation", 0, "Conversation dataconnector for a conversation between two users")]
    internal sealed class InternalChatConversationConnector : HQE<RLE>, YOE
    {
        public FQE ApplicationItem { get => applicationItem; set => applicationItem = value; }
        private FQE applicationItem;

        protected override string NVW(FQE item)
        {
            // This must be set before the request runs, since BuildRequestUrl and GetLastNumberKey
            // take the conversation field from ApplicationItem rather than from an argument.
            ApplicationItem = item;
            return BuildCacheName(item);
        }

        string BuildCacheName(FQE item)
        {
            return String.Format(HRV.W(259392), ILE.FPE.G.X.ApplicationUserInstance.AccountId, item[HRV.W(236442)]);
        }

        protected override RLE AVW(FQE item)
        {
            ApplicationItem = item;
            // This key goes only into the third TUE argument. It is formatted differently from the
            // cache name passed as the second.
            string key = String.Format(HRV.W(259451), ILE.FPE.G.X.ApplicationUserInstance.AccountId, item[HRV.W(236442)]);
            return
                new TUE(() => BuildRequestUrl(), BuildCacheName(item), String.Format(HRV.W(259502), key.ToLower()))
                {
                    PostProcessDataSetHandler = OnDataSetReceived,
                    CanRefresh = false
                };

        }

        string BuildRequestUrl()
        {
            // Without a server id an empty URL is returned after logging.
            if (!ApplicationItem.ServerId.HasValue)
            {
                MV log = MV.C(HRV.W(259539), Array.Empty<object>());
                return string.Empty;
            }
            var ai = ILE.FPE.G.X;
            // The key is per account and per conversation, so each conversation keeps its own
            // stored number.
            ulong number = HW.aej(ILE.FPE.G.X(GetLastNumberKey(), 0));
            return
                String.Format(HRV.W(259707), ai.Id, null, ai.ApplicationUserInstance.AccountId,
                    ApplicationItem[HRV.W(236442)], number);
        }

        void OnDataSetReceived(TUE request, DataSet dataSet)
        {
            // When the table is absent, nothing is stored and the previous number stays in use.
            if (!dataSet.Tables.Contains(HRV.W(200355)))
            {
                MV log = MV.X(HRV.W(259830), Array.Empty<object>());
                return;
            }
            using (var table = dataSet.Tables[HRV.W(200355)])
            {
                var number = HW.aej(HW.T(table, new[] { HRV.W(260026) }));
                // The key is rebuilt from ApplicationItem at response time, so it matches the one
                // BuildRequestUrl read only while ApplicationItem still holds the same
                // conversation.
                ILE.FPE.G.Y(GetLastNumberKey(), number);
            }
        }

        string GetLastNumberKey()
        {
            return String.Format(HRV.W(260043), ILE.FPE.G.X.ApplicationUserInstance.AccountId,
                ApplicationItem[HRV.W(236442)]);
        }
    }
}
