// FON is the name that the copy A/A.10 gives to VTSurvey (the survey of its SurveyQuestion, a VTQuestion copy); the alias makes both one class.
global using FON = Pelvedor.VTSurvey;
