/*
 * Builds an Android edit intent for a calendar event from a PropertyBag's "event.*" values and
 * starts it from the application's current activity. The calendar app then shows the prefilled
 * event to the user. Title, description, times and location are each added only when present. The
 * class is registered as a singleton and keeps no state between calls.
 */
using System;

using Android.Content;
using Android.Provider;

using Java.Util;

using MitaDex;
using Pelvedor;
using Pelvedor.IoC;



namespace Pelvedor.Services
{
  /// <summary>
  /// Service that adds events to the device calendar.
  /// </summary>
  [IoC.ServiceRegistration( typeof( ICalendarService ), RegistrationType.Singleton )]
  internal class CalendarService : ICalendarService
  {
    public CalendarService()
    {
    }

    public void Add( PropertyBag record )
    {
      AddInternal( record );
    }

    void AddInternal( PropertyBag record )
    {
      // A record without a title only logs a message, and no intent is started.
      if( string.IsNullOrEmpty( record[ "event.title" ] ) )
      {
        Log.Info( "Your event must have a title!" );

        return;
      }

      var calIntent = new Intent( Intent.ActionEdit );

      calIntent.SetType( "vnd.android.cursor.item/event" );

      if( !string.IsNullOrEmpty( record[ "event.title" ] ) )
        calIntent.PutExtra( "title", record[ "event.title" ] );

      if( !string.IsNullOrEmpty( record[ "event.notes" ] ) || !string.IsNullOrEmpty( record[ "event.url" ] ) )
      {
        var notes = record[ "event.notes" ];
        var url = record[ "event.url" ];

        var description = string.Empty;

        // The URL comes first and the notes follow after a blank line, so url "u" and notes "n"
        // give "u\n\nn". Either one alone is used unchanged.
        if( !url.IsNullOrEmpty() )
          description = url;

        if( !notes.IsNullOrEmpty() )
        {
          if( description != string.Empty )
            description += "\n\n";

          description += notes;
        }

        calIntent.PutExtra( "description", description );
      }

      var startDate = Global.DBDateTimeNull( record[ "event.startdate" ] );

      // A null result or DateTime.MinValue both mean there is no usable start date, so no time
      // extras are set.
      if( startDate != null )
      {
        if( startDate != DateTime.MinValue )
        {
          var before = "beginTime";
          var after = "endTime";

          // Times are passed as Java epoch milliseconds, taken from the converted Java Date.
          calIntent.PutExtra( before, DataExtensions.ToJavaDate( startDate.Value ).Time );

          var endDate = Global.DBDateTimeNull( record[ "event.enddate" ] );

          // Without a usable end date, the event is marked all-day at the start date instead of
          // getting an end time.
          if( endDate != null && endDate != DateTime.MinValue )
          {
            calIntent.PutExtra( after, DataExtensions.ToJavaDate( endDate.Value ).Time );
          }
          else
          {
            calIntent.PutExtra( before, DataExtensions.ToJavaDate( startDate.Value ).Time );
            calIntent.PutExtra( "allDay", true );
          }
        }
      }

      if( !string.IsNullOrEmpty( record[ "event.location" ] ) )
        calIntent.PutExtra( "eventLocation", record[ "event.location" ] );

      // The intent is started from whatever activity the runtime reports as current.
      Runtime.ApplicationInstance.CurrentActivity.StartActivity( calIntent );
    }
  }
}
