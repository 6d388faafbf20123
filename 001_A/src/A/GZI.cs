// GZI is the settings bag of ZXI (a copy of IAnalytics: Setup(PropertyBag), the session steps, EnterWidget(string)) and the
// record of HOV's one-or-list calls (as IContactsService.Add(PropertyBag)/Add(List<PropertyBag>)): the alias makes GZI
// the framework's Pelvedor.PropertyBag.
global using GZI = Pelvedor.PropertyBag;
