/*
 * Carries the application item from before and after a change, plus a named-argument collection
 * that callers fill through chained WithArgument calls.
 */
using Pelvedor.IoC;

namespace Pelvedor
{
    internal sealed class ApplicationItemChangedEventArgs : System.EventArgs
    {
        public ApplicationItemChangedEventArgs(ApplicationItem oldApplicationItem, ApplicationItem newApplicationItem)
        {
            OldApplicationItem = oldApplicationItem;
            NewApplicationItem = newApplicationItem;

            Arguments = new PropertyCollection();
        }

        internal ApplicationItem OldApplicationItem { get; private set; }
        internal ApplicationItem NewApplicationItem { get; private set; }
        internal PropertyCollection Arguments { get; private set; }

        /// <summary>
        /// Checks the name with CheckNameNotNullNorEmpty, adds the pair to Arguments and returns
        /// this same instance so calls can be chained.
        /// </summary>
        internal ApplicationItemChangedEventArgs WithArgument(string name, object value)
        {
            AHelper.CheckNameNotNullNorEmpty("name", name);
            var item = this.Arguments.WithProperty(name, value);
            return this;
        }
    }
}
