// MQK is the name that A/ControlVideoView gives the busy view laid over its video until the player is ready
// (twin Pelvedor/Controls/DWMovie.Android.cs: its loader); the alias makes both one class.
global using MQK = Pelvedor.Controls.DWBusyView;
