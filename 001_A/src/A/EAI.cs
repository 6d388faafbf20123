// EAI is the name that NSI, NAI and TrackListHelper (copies of Pelvedor.SortExpression and its callers) give to a
// sort direction (Ascending, Descending): the alias makes both names one enum, Pelvedor.SortDirection.
global using EAI = Pelvedor.SortDirection;
