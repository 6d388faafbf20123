namespace A
{
	/// <summary>
	/// Pelvedor.VTHelper under the names that copies of the survey screens in this folder call it by: T is
	/// GetCurrentSurvey, the survey of the current application item.
	/// </summary>
	internal static class NVB
	{
		internal static Pelvedor.VTSurvey T()
		{
			return Pelvedor.VTHelper.GetCurrentSurvey();
		}
	}
}
