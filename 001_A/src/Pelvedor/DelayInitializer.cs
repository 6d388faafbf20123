/*
 * Queues display and finish messages and hands them on to a set of listeners through the UI
 * thread. Display and Finish enqueue an entry only while at least one listener is registered and
 * no close is running, then start a delayed action whose callback drains the queue through
 * UIThread.Run. Draining sends each entry, in queue order, to every registered listener according
 * to its type. Close drains what is left directly, then closes and drops every listener. New
 * messages are accepted again once listeners are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    internal sealed class DelayInitializer
    {
        #region Fields

        /// <summary>
        /// Holds the most recently started delayed action, and each accepted message replaces it.
        /// </summary>
        private DelayedAction hintTimer;

        private Queue<MessageEntry> queuedEntries;

        private List<DPMessageListener> listeners;

        /// <summary>
        /// Set only while Close runs, so messages sent during a close are dropped instead of
        /// queued.
        /// </summary>
        private bool finished;

        #endregion

        #region Constructor

        public DelayInitializer()
        {
            listeners = new List<DPMessageListener>();
            queuedEntries = new Queue<MessageEntry>();

            finished = false;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Null and already registered listeners are ignored, so each listener gets each message
        /// once.
        /// </summary>
        public void AddDisplayer( DPMessageListener listener )
        {
            if (listener != null)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        #endregion

        #region Finishing

        /// <summary>
        /// The finally block clears the flag even when a listener throws, so later messages are not
        /// blocked for good.
        /// </summary>
        public void Close()
        {
            finished = true;

            try
            {
                // The flush runs here, before the listeners below are closed and removed.
                ProcessQueuedEntries();

                List<DPMessageListener> copy = this.listeners;
                copy.ForEach((messageListener) =>
                {
                    messageListener.Close();
                });

                // With no listeners left, PutInSequence drops messages until AddDisplayer
                // registers a new one.
                listeners.Clear();
            }
            finally
            {
                finished = false;
            }
        }
        #endregion

        #region Private methods

        private void ProcessSequence()
        {
            UIThread.Run(ProcessQueuedEntries);
        }

        /// <summary>
        /// Called both through the delayed callback and directly by Close.
        /// </summary>
        private void ProcessQueuedEntries()
        {
            do
            {
                // A callback that fires after the queue is already drained, such as one started
                // before Close, returns here without doing any work.
                if (queuedEntries.Count < 1)
                {
                    return;
                }

                MessageEntry entry = queuedEntries.Dequeue();

                List<DPMessageListener> copy = this.listeners;
                foreach (DPMessageListener messageListener in copy)
                {
                    // Entry types that match no case are skipped for every listener.
                    switch (entry.Type)
                    {
                        case MessageType.Info:
                            messageListener.Info();
                            break;
                        case MessageType.UserInformation:
                            messageListener.Display(entry.Message);
                            break;
                        case MessageType.Finish:
                            messageListener.Finish();
                            break;
                        default:
                            break;
                    }
                }
            } while (queuedEntries.Count > 0);
        }

        /// <summary>
        /// Any drain empties the whole queue, so a single callback may deliver several messages
        /// queued by earlier calls.
        /// </summary>
        private void PutInSequence(int type, string message = null, int duration = 0)
        {
            if ((listeners.Count < 1) || finished) return;

            queuedEntries.Enqueue(new MessageEntry { Message = message, Type = type });
            
            hintTimer = DelayedAction.Start(100, ProcessSequence);
        }

        public void Display(string message)
        {
            PutInSequence(MessageType.UserInformation, message);
        }

        public void Finish()
        {
            PutInSequence(MessageType.Finish);
        }

        #endregion

        #region Message types

        private static class MessageType
        {
            public const int Info = 0;
            public const int UserInformation = 1;
            public const int Finish = 2;
        }

        #endregion

        #region Private class MessageEntry

        /// <summary>
        /// Type takes a MessageType constant, and Display and Finish fill in only Type and Message.
        /// </summary>
        internal sealed class MessageEntry
        {
            private int type;
            private string message;
            private int duration;

            public int Type { get { return type; } set { type = value; } }
            public string Message { get { return message; } set { message = value; } }
            public int Duration {  get { return duration; } set { duration = value; } }

        }

        #endregion
    }
}
