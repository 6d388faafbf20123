// PIV is the name that the copy A/XIV (of IVTQuestionTypeControl) gives to Pelvedor.VTQuestionType; the alias makes both one class.
global using PIV = Pelvedor.VTQuestionType;
