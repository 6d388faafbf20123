using System;
using System.Linq;
using Xunit;

namespace Tests
{
	// The view tree that the host's "tree" command prints: one view a line, indented two spaces a level.
	internal static class Tree
	{
		/// <summary>Asserts that the last tree in the output has these views, one below the other in this order (each
		/// line is the start of a view's line without its indent, such as `TextView #tvTitle "News"`).</summary>
		internal static void Shows(string output, params string[] views)
		{
			int start = output.LastIndexOf("\nFrameLayout\n", StringComparison.Ordinal);
			Assert.True(start >= 0, "no tree in:\n" + output);
			var lines = output.Substring(start + 1).Split('\n').Select(l => l.Trim()).ToList();
			int at = 0;
			foreach (var view in views)
			{
				int found = lines.FindIndex(at, l => l.StartsWith(view, StringComparison.Ordinal));
				Assert.True(found >= 0, "no " + view + " after line " + at + " of the screen:\n" + output.Substring(start));
				at = found + 1;
			}
		}
	}
}
