// XAU is the name that a copy in this folder of IVTQuestionTypeControl (IQuizQuestion, RVJ, IQuestion) gives to
// Pelvedor.VTQuestionType; the alias makes both one class.
global using XAU = Pelvedor.VTQuestionType;
