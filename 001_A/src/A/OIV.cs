// OIV is the name that the copy A/XIV gives to Pelvedor.VTAnswer; the alias makes both one class.
global using OIV = Pelvedor.VTAnswer;
