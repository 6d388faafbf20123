/*
 * Plain property classes for wall-post data. A WallMessage carries its text fields, its author as
 * an Edge, and its comments, likes and attachments as WProperty objects, each holding a list of
 * Edge items plus a Paging cursor. The setters do no validation; the only logic is Edge's
 * read-only display form of its creation time.
 */
using System;
using Android.Text;
using Android.Text.Method;
using System.Collections.Generic;
namespace Pelvedor
{
    public partial class FacebookModel
    {
        public class MessageAttachment
        {
        public string url { get; set;} //text
        public string description { get; set;} //text
        public string title { get; set;} //text 
        public string media_url { get; set; }//text 
        public string media_type { get; set; }//text
        }

        public partial class WallMessage
        {
        public string id { get; set; }//text
        public string message { get; set; }//text
        public string description { get; set; }//text
        public string source { get; set; }//text
        public string picture { get; set; }//text
        public string link { get; set; }//text 
        public string full_picture { get; set; }//text
        public string created_time { get; set; }//text
        public string updated_time { get; set; }//text
        public string caption { get; set; }//text
        public Paging paging { get; set; }
        /// <summary>
        /// Comments, likes and attachments share one list-plus-paging shape.
        /// </summary>
        public WProperty comments { get; set; }
        public WProperty likes { get; set; }
        public WProperty attachments { get; set; }
        public Edge from { get; set; }
        public string object_id { get; set; }
        public string type { get; set; }//text
        }
        public class Paging
        {
            /// <summary>
            /// The only paging field kept is the reference to the next page.
            /// </summary>
            public string next { get; set; }
        }
        public class WProperty
        {
            public List<Edge> data { get; set; }//Edge
            public Paging paging { get; set; }
        }
        public class Edge
        {
            public string id { get; set; }//text
            public string picture { get; set; }//text
            public string full_picture { get; set; }//text
            public string name { get; set; }//text
            public string description { get; set; }//text
            
            public string caption { get; set; }//text
            public string created_time { get; set; }//text
            public string menu_picture { get; set; }//text
            public string message { get; set; }//text
            public string menu_message { get; set; }//text
            public string category { get; set; }//text
            public string createdTimeFormatted { 
                get
                {
                    try{ 
                        // Parses the stored text together with its offset and converts it to the
                        // device's local time before comparing.
                        DateTime created_time_dt = System.DateTimeOffset.Parse(created_time).LocalDateTime;
                        // Comparing day.month.year strings tests for the same calendar day: a post
                        // from earlier today yields TodayText, while one from any other day yields
                        // its dd.MM.yyyy text.
                        if (DateTime.Now.ToString("dd.MM.yyyy") == created_time_dt.ToString("dd.MM.yyyy")) 
                              return Resource.TodayText; 
                          else 
                              return created_time_dt.ToString("dd.MM.yyyy");
                    }catch{ 
                        // A null, empty or unparsable created_time throws, and the raw value is
                        // returned unchanged, so null stays null.
                        return created_time;
                    }}
            }
        }
    }
}
