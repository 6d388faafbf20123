// SD is the name that copies in this folder (JQL, XQL, DZN, DEN, XEN, RangeSlider, AttendeesTabController) give to
// Pelvedor.DWLabel, their LPN being its Text; the alias makes both one class.
global using SD = Pelvedor.DWLabel;
