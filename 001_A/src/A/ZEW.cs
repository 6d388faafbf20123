// ZEW is the name that the copies A/CEW and Droid's voting screens give to Pelvedor.VTAnswer; the alias makes both one class.
global using ZEW = Pelvedor.VTAnswer;
