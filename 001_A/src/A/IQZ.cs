// IQZ is the name that a copy of the framework's extension methods (A/IMI.cs) gives to the CMS list screen,
// Pelvedor.Widgets.PelveDorCMS.CMSListController (DataManager tests the parent's controller against it at the
// same place).
global using IQZ = Pelvedor.Widgets.PelveDorCMS.CMSListController;
