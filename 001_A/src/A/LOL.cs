// LOL is the name that copies of the framework give to PerformanceTimer: `using (new LOL(name, false))`
// measures a request or file access from creation to disposal, as DataManager does.
global using LOL = Pelvedor.PerformanceTimer;
