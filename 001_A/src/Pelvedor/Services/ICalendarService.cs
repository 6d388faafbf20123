/*
 * Contract for adding one record, given as a property bag, to the calendar.
 */
using Android.Content;

namespace Pelvedor.Services
{
   internal interface ICalendarService
    {
        void Add(PropertyBag record);
    }
}
