// MEW is the name that the copy A/CEW gives to VTAnswerOption (the class MZC); the alias makes both one class.
global using MEW = MZC;
