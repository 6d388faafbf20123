// NMI is made from an element's attributes (new NMI(dictionary), as PropertyBag(Dictionary<string,string>)), is the
// record that PlatformServices adds to the calendar (ICalendarService.Add(PropertyBag record)) and the one-or-list of
// IContentPresenter.Show (IContactsService.Add): the alias makes NMI the framework's Pelvedor.PropertyBag.
global using NMI = Pelvedor.PropertyBag;
