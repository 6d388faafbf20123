/*
 * Loads a RET item and can cancel or reset, reporting errors as strings.
 */
using System;

namespace A
{
	internal interface IContentLoader
	{
		string Identifier { get; }

		void Load(RET item);

		void Cancel();

		event Action<string> Error;

		event Action Finished;

		void Reset();
	}
}
