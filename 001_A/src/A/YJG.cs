// YJG is the name that copies of the framework in this folder (ContactFormScreen, whose twin EHF names it JAF;
// ContactFormResultScreen; the sharing and form contracts of A.16 and Contracts) give the application item;
// the alias makes both names one class, Pelvedor.ApplicationItem.
global using YJG = Pelvedor.ApplicationItem;
