// MON is the name that the copy A/A.10 gives to VTAnswerOption (the class MZC; its SurveyQuestion's answer options); the alias makes both one class.
global using MON = MZC;
