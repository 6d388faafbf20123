// WIV is the name that the copy A/XIV gives to VTAnswerOption (the class MZC); the alias makes both one class.
global using WIV = MZC;
