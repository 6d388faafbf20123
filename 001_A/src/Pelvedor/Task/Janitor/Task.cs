using System;
using Pelvedor.Serialization;

namespace Pelvedor.Tasks.Janitor
{
    /// <summary>
    /// A class that stores janitor task information.
    /// </summary>
    [DataContract(AllMembers = true)]
    internal sealed class Task
    {
        /// <summary>
        /// The creation date.
        /// </summary>
        public DateTime Created;
        /// <summary>
        /// The last tried date.
        /// </summary>
        public DateTime LastTry;
        /// <summary>
        /// The number of tries.
        /// </summary>
        public int MaxTries;
        /// <summary>
        /// The interval this task is supposed to be repeated.
        /// </summary>
        public double Interval;
        /// <summary>
        /// The timeout.
        /// </summary>
        public double Timeout;
        /// <summary>
        /// The delay.
        /// </summary>
        public double Delay;
        /// <summary>
        /// The tag.
        /// </summary>
        public string Tag;
        /// <summary>
        /// The name.
        /// </summary>
        public string Name;
        /// <summary>
        /// The command.
        /// </summary>
        public string Command;
        /// <summary>
        /// The parameters.
        /// </summary>
        public string Parameters;
        /// <summary>
        /// A value indicating whether this instance is expecting result.
        /// </summary>
        public bool IsExpectingResult;
        /// <summary>
        /// The result.
        /// </summary>
        public string Result;
        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvedor.Tasks.Janitor.Task"/> class.
        /// </summary>
        public Task()
        {
            // Text fields start as empty strings rather than null, so a task saved with nothing
            // set still writes values for every text column.
            this.Tag = this.Name = this.Command = this.Parameters = this.Result = string.Empty;
            // An Interval of zero makes the task run once; the service treats any nonzero interval
            // as a repeat period and puts the task back in the queue after each run.
            this.Interval = this.Timeout = this.Delay = 0.0d;
            this.IsExpectingResult = false;
        }
    }
}
