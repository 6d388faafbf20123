// AMQuestionAnswerOptionDO is the name that DataModel/AMSurveyQuestionAnswerDO (a copy of Pelvedor.VTAnswer) gives
// to VTAnswerOption (the class MZC); the alias makes both one class.
global using AMQuestionAnswerOptionDO = MZC;
