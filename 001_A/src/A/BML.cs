// BML is the name that copies in this folder (LayoutFragment, WorkFlow, SQN, THN, YUN, NZN, ...) give to
// Pelvedor.LayoutTemplate: their QL is FindControl<T> and, called on the class, LoadDefinition; V is DataBind
// (FindProxy<T> with a type argument). The alias makes both one class.
global using BML = Pelvedor.LayoutTemplate;
