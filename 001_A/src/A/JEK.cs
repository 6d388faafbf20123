// JEK is the name that a copy of the framework's extension methods (A/IMI.cs) gives to a web service column,
// Pelvedor.DataModel.WSDataField (an AMDataField with the Path it is read from).
global using JEK = Pelvedor.DataModel.WSDataField;
