// The list screens' sectioned adapter (a header row per group, then the group's rows) under its older name:
// the same constructor (context, header layout, header view callback, header text view id), AddSection and Clear.
global using SeparatedListAdapter = Pelvedor.Components.Adapters.SectionsAdapter;
