// DLN is the name that A/ELN (a VTHelper copy) and A/IQuestion give to VTQuestionType; the alias makes both one class.
global using DLN = Pelvedor.VTQuestionType;
