// ALG is the name that the copy A/QuestionAnswer gives to VTQuestion (the question a VTAnswer copy answers); the alias makes both one class.
global using ALG = Pelvedor.VTQuestion;
