// MAU is the name that a copy in this folder of IVTQuestionTypeControl (IQuizQuestion, RVJ, IQuestion) gives to
// MZC; the alias makes both one class.
global using MAU = MZC;
