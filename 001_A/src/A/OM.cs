// OM is the name that copies of the framework (DataListView, CheckoutFragment, ExpressionUtils, ...) give to
// Pelvedor.Environment, the holder of the shared enums (DataListView, DataProviderMethod, Currency, ...); the alias
// makes both names one class.
global using OM = Pelvedor.Environment;
