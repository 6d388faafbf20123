// WN is the name that copies of the framework give to ICustomTopImage, the mark of a screen that places the
// item's top image itself (INJ is a Contact copy, WebSlideshow an Information copy, DataListController a
// DLController copy); the alias makes both one interface. [WN(...)] stays WNAttribute.
global using WN = Pelvedor.Core.Interfaces.ICustomTopImage;
