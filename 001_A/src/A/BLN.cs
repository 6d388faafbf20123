// BLN is the name that A/ELN (a copy of Pelvedor.VTHelper) gives to a survey, VTSurvey; the alias makes both one class.
global using BLN = Pelvedor.VTSurvey;
