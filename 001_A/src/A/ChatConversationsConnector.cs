/*
 * Builds the chat-conversations request for the current account and carries a stored number from
 * one response to the next request. NVW gives the cache key and AVW wraps it in a TUE request
 * whose URL comes from BuildRequestUrl. OnDataSetReceived writes a number from the response under
 * a fixed key, and BuildRequestUrl reads that key back into the URL.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
    [AW("Chat", 0, "Conversations for one user")]
    internal sealed class ChatConversationsConnector : HQE<RLE>, YOE
    {
        public FQE ApplicationItem { get => applicationItem; set => applicationItem = value; }
        private FQE applicationItem;

        /// <summary>
        /// The key depends only on the current account id and ignores item, so every item shares
        /// one cache key per account.
        /// </summary>
        protected override string NVW(FQE item)
        {
            return String.Format(HRV.W(260128), ILE.FPE.G.X.ApplicationUserInstance.AccountId);
        }

        protected override RLE AVW(FQE item)
        {
            string key = NVW(item);
            return
                new TUE(() => BuildRequestUrl(), key, String.Format(HRV.W(259502), key.ToLower()))
                {
                    PostProcessDataSetHandler = OnDataSetReceived,
                    Timeout = TimeSpan.FromMinutes(2),
                    au_ = { HRV.W(236442) }
                };

        }

        string BuildRequestUrl()
        {
            // Without a server id the request gets an empty URL after logging.
            if (!ApplicationItem.ServerId.HasValue)
            {
                MV log = MV.C(HRV.W(259539), Array.Empty<object>());
                return string.Empty;
            }
            // Reads the value that OnDataSetReceived stores with Y under the same key, passing 0
            // as the second argument.
            ulong number = HW.aej(ILE.FPE.G.X(HRV.W(260147), 0));
            return String.Format(HRV.W(260174), ILE.FPE.G.X.Id, null,
                ILE.FPE.G.X.ApplicationUserInstance.AccountId, number);
        }

        void OnDataSetReceived(TUE request, DataSet dataSet)
        {
            // When the table is missing, the stored number is left as it was, so the next request
            // reuses the previous value.
            if (!dataSet.Tables.Contains(HRV.W(24883)))
            {
                MV log = MV.X(HRV.W(259830), Array.Empty<object>());
                return;
            }
            using (var table = dataSet.Tables[HRV.W(24883)])
            {
                var number = HW.aej(HW.T(table, new[] { HRV.W(260026) }));
                ILE.FPE.G.Y(HRV.W(260147), number);
            }
        }

    }
}
