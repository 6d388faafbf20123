// MWI is the name that copies of the framework in this folder give to Pelvedor.PerformanceTimer (a using
// block that measures a named step: new MWI(name, false) where CacheStorage writes new PerformanceTimer).
global using MWI = Pelvedor.PerformanceTimer;
