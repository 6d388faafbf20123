// UYJ is the record of ARO.O and CDO (as ICalendarService.Add(PropertyBag record)) and of SRO's one-or-list O (as
// IContactsService.Add): the alias makes UYJ the framework's Pelvedor.PropertyBag.
global using UYJ = Pelvedor.PropertyBag;
