// SLN is the name that A/ELN (a VTHelper copy) and A/IQuestion (an IVTQuestionTypeControl copy) give to VTQuestion; the alias makes both one class.
global using SLN = Pelvedor.VTQuestion;
