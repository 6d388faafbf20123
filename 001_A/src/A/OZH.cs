// OZH is the name that copies of the framework in this folder give to Pelvedor.PropertyBag (what a content presenter
// shows and a monitoring service is configured with, as ZXL and MSC): the alias makes both names one class.
global using OZH = Pelvedor.PropertyBag;
