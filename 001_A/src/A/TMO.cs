// TMO is the name that the copy A/CTE gives to Pelvedor.VTQuestionType; the alias makes both one class.
global using TMO = Pelvedor.VTQuestionType;
