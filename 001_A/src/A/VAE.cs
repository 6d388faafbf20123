namespace A{internal delegate void VAE(object ex);}
