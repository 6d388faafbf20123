// FormQuestion is the name that Forms/QuestionAnswer (a copy of Pelvedor.VTAnswer) gives to the survey question
// Pelvedor.VTQuestion; the alias makes both one class.
global using FormQuestion = Pelvedor.VTQuestion;
