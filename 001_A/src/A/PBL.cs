// PBL is the name that BRF and HVF (copies of the framework's detail screens) give to the share template,
// Pelvedor.TextTemplate (DLDetailController.ShareTemplate); its Z is BuildText.
global using PBL = Pelvedor.TextTemplate;
