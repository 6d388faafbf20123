// QAU is the name that a copy in this folder of IVTQuestionTypeControl (IQuizQuestion, RVJ, IQuestion) gives to
// Pelvedor.VTQuestion; the alias makes both one class.
global using QAU = Pelvedor.VTQuestion;
