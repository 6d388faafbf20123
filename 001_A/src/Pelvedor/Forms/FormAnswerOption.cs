// FormAnswerOption is the name that Forms/QuestionAnswer (a copy of Pelvedor.VTAnswer) gives to VTAnswerOption
// (the class MZC); the alias makes both one class.
global using FormAnswerOption = MZC;
