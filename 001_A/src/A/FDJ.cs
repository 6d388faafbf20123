// FDJ is the name that a copy in this folder of IVTQuestionTypeControl (IQuizQuestion, RVJ, IQuestion) gives to
// Pelvedor.VTAnswer; the alias makes both one class.
global using FDJ = Pelvedor.VTAnswer;
