// CLG is the name that the copy A/QuestionAnswer gives to VTAnswerOption (the class MZC); the alias makes both one class.
global using CLG = MZC;
