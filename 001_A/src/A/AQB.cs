// AQB is the name that NXU (a copy of VTFinishActivity) gives to Pelvedor.VTSurvey, the survey whose thank-you
// page it shows; the alias makes both one class.
global using AQB = Pelvedor.VTSurvey;
