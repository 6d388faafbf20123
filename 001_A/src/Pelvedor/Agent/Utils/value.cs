namespace	Pelvedor.Agent.Utils
	{
	/// <summary>
	/// Texts that the data-set dumps and merge logs of DataTableExtensions show in place of a null: a data set or
	/// table without a name, and a field without a value.
	/// </summary>
	internal	static	class	value
		{
		internal	const	string	NullNoName			= "(no name)";
		internal	const	string	NullNotApplicable	= "(n/a)";
		}
	}
