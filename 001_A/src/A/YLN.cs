// YLN is the name that A/ELN (a VTHelper copy) and A/IQuestion give to VTAnswerOption (the class MZC); the alias makes both one class.
global using YLN = MZC;
