namespace Pelvedor.CMS.Model
{
    /// <summary>
    /// An action that is executed with a value.
    /// </summary>
    internal abstract class ValueAction
    {
        /// <summary>
        /// Protected, so only derived actions can be created.
        /// </summary>
        protected ValueAction()
        {
        }

        public abstract void Execute(object value);
    }
}
