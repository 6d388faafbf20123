// NSB is the name that the data connector copies (GBC<NSB>) give the framework's data source interface.
global using NSB = Pelvedor.IDataSource;
