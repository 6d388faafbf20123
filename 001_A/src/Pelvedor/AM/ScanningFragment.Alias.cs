// ScanningFragment is the name that the copy AM/PluginScannerFragment gives to the ZXing capture fragment; the alias
// makes it Pages.BarcodeScannerFragment, which takes the same callback, options and laser flag.
global using ScanningFragment = Pages.BarcodeScannerFragment;
