// VCI is what IUI (a copy of BaseUIManager) hands the new view's item to (if (resultType is VCI viewController)
// viewController.ApplicationItem = item), where the framework writes ISupportsApplicationItem; the alias makes VCI the
// framework's Pelvedor.ISupportsApplicationItem (as HD).
global using VCI = Pelvedor.ISupportsApplicationItem;
