// RMO is the name that the copy A/CTE (of IVTQuestionTypeControl) gives to Pelvedor.VTQuestion; the alias makes both one class.
global using RMO = Pelvedor.VTQuestion;
