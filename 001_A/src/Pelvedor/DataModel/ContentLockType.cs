/*
 * Kinds of lock that can guard content, each with an odd number.
 */
namespace Pelvedor.DataModel
{
    enum ContentLockType
    {
        Password = 1,
        GpsLocation = 3,
        QRCode = 5,
        PinCode = 7
    }
}
