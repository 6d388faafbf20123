// OEW is the name that the copies A/CEW and Droid's QuestionActivity give to Pelvedor.VTQuestion; the alias makes both one class.
global using OEW = Pelvedor.VTQuestion;
