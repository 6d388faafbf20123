// AMO is the name that the copy A/CTE gives to VTAnswerOption (the class MZC); the alias makes both one class.
global using AMO = MZC;
