// HON is the name that the copy A/A.10 gives to VTQuestionType (the type of its SurveyQuestion); the alias makes both one class.
global using HON = Pelvedor.VTQuestionType;
