// HGL is the name that A/A.cs's PicasaProvider gives to A.GoogleImageLibrary (its data container, made from the user
// name, password and album); the alias makes both one class.
global using HGL = A.GoogleImageLibrary;
