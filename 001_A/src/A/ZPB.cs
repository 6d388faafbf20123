// ZPB is the name that the framework's IQuestion gives to an answer option of a question (its AnswerOptions,
// as VTQuestion.AnswerOptions holds VTAnswerOption, which is MZC): the alias makes both names one class.
global using ZPB = MZC;
