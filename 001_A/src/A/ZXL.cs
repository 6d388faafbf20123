// ZXL is the record that KPE (the calendar service NPE: ICalendarService.Add(PropertyBag record)) reads by key into an
// intent, and the bag of ENE.VCL: the alias makes ZXL the framework's Pelvedor.PropertyBag.
global using ZXL = Pelvedor.PropertyBag;
