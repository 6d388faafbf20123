// TEW is the name that the copy A/CEW (of IVTQuestionTypeControl) gives to Pelvedor.VTQuestionType; the alias makes both one class.
global using TEW = Pelvedor.VTQuestionType;
