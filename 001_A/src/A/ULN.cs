// ULN is the name that A/ELN (a VTHelper copy) gives to the question page it fills, IVTQuestionTypeControl; the alias makes both one class.
global using ULN = Pelvedor.IVTQuestionTypeControl;
