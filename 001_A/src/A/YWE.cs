// YWE is the name that the HRV screens (CustomerCardWidgetController, QRCodeScannerPage, QRCodeScanForResultPage) give to the scanner fragment, Pages.BarcodeScannerFragment (callback, options, laser; Text); the alias makes both one class.
global using YWE = Pages.BarcodeScannerFragment;
