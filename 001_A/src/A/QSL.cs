/*
 * Immutable request carrying a drawing number and two flags, full update and auto restart; both
 * flags are false when only the number is given.
 */
namespace A
{
    internal sealed class QSL
    {
        public QSL(string drawingNumber) : this(drawingNumber, false, false)
        {
        }

        public QSL(string drawingNumber, bool forceFullUpdate, bool shouldAutoRestart)
        {
            this.DrawingNumber = drawingNumber;
            this.ForceFullUpdate = forceFullUpdate;
            this.ShouldAutoRestart = shouldAutoRestart;
        }

        internal string DrawingNumber { get; private set; }

        internal bool ForceFullUpdate { get; private set; }

        internal bool ShouldAutoRestart { get; private set; }
    }
}
