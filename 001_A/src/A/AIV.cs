// AIV is the name that the copy A/XIV gives to Pelvedor.VTQuestion; the alias makes both one class.
global using AIV = Pelvedor.VTQuestion;
