namespace A{internal delegate void VJE(KJE sender);}
