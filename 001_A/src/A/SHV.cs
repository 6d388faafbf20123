namespace A {
  /// <summary>
  /// Both take a CMI and a flag and return bool.
  /// </summary>
  internal interface SHV {
    bool RIV(CMI I,bool V);
    bool UIV(CMI I,bool V);
  }
}
