// FS is the name that copies of the framework give to ParallaxImageView, the top image that scrolls with the
// screen's container (Information and Contact set its ScrollView); the alias makes both one class.
global using FS = Pelvedor.Controls.ParallaxImageView;
