/*
 * Carries an immutable drawing number plus full-update and auto-restart flags, set once at
 * construction.
 */
namespace Pelvedor
{
	internal class UpdateArguments
	{
		internal string DrawingNumber { get; private set; }

		internal bool ForceFullUpdate { get; private set; }

		internal bool ShouldAutoRestart { get; private set; }

		/// <summary>
		/// Both flags default to false.
		/// </summary>
		public UpdateArguments (string drawingNumber) : this(drawingNumber, false, false)
		{
		}

		public UpdateArguments (string drawingNumber, bool forceFullUpdate, bool shouldAutoRestart)
		{
			DrawingNumber = drawingNumber;
			ForceFullUpdate = forceFullUpdate;
			ShouldAutoRestart = shouldAutoRestart;
		}
	}
}
