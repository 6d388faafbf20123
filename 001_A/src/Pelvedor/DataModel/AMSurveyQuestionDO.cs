// AMSurveyQuestionDO is the name that DataModel/AMSurveyQuestionAnswerDO (a copy of Pelvedor.VTAnswer) gives to
// the survey question Pelvedor.VTQuestion; the alias makes both one class.
global using AMSurveyQuestionDO = Pelvedor.VTQuestion;
