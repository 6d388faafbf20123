// CJB is the name that the copy of the log in this folder (A/Logger.cs) gives to System.DebuggableException,
// which it writes for an exception as the framework's Log does (new DebuggableException(ex)).
global using CJB = System.DebuggableException;
