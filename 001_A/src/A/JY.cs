// JY is the name that ActionCollection (a copy of ActionList) gives to an action-bar entry: the alias makes both names
// one class, Pelvedor.AMAction.
global using JY = Pelvedor.AMAction;
