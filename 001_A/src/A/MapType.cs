/*
 * Map display type: Normal is the zero default, or Satellite.
 */
namespace A {
    internal enum MapType {
        Normal = 0,
        Satellite = 1,
    }
}
