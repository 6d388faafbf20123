// XLN is the name that A/ELN (a VTHelper copy) and A/IQuestion give to VTAnswer; the alias makes both one class.
global using XLN = Pelvedor.VTAnswer;
