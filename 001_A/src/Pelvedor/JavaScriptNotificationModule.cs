/*
 * Declares an internal class with no fields or methods.
 */
using System;
using Pelvedor.DataModels;
using Environment = System.Environment;
using static Android.Provider.CalendarContract;

namespace Pelvedor
{
    class JavaScriptNotificationModule
    {
    }
}
