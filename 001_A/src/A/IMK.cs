// IMK is the name that the copy A/BMK gives to VTAnswerOption (the class MZC); the alias makes both one class.
global using IMK = MZC;
