// OHW is the bag that ICommandSchedulingAdapter.Schedule takes (a copy of IAnalytics.Setup(PropertyBag settings), with
// its session steps and EnterWidget(string)) and ICommandProxy.Execute (as ICalendarService.Add(PropertyBag record)):
// the alias makes OHW the framework's Pelvedor.PropertyBag.
global using OHW = Pelvedor.PropertyBag;
