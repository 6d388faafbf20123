/*
 * Turns binding text into DNN connections and wraps connections with display conversions.
 * I(string, ...) trims the text and sorts it into three cases. A leading "{" is a view-model
 * binding resolved by VCL.V. An inner "{" gives an IYL, or a constant when the text starts with an
 * escaped "\{". Anything else becomes a constant RNN. The I(DNN, ...) overloads pick one static
 * converter for a display type and wrap the connection in a BNN, which applies that converter and
 * the format string to each evaluated value. Most converters hand back the input unchanged when it
 * cannot be converted.
 */
using System;
using Pelvedor.Expressions;
using Pelvedor.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Pelvedor.Globalization;

namespace A {
    static class UNN {
        //Create a connection.
        internal static DNN I ( string s, VCL viewModel, ENN resolver = null ) {
            // Doubled braces are collapsed before the leading-brace test. "{{Name}}" becomes
            // "{Name}", is treated as a binding, and reaches VCL.V as "Name}" because only the
            // first character is removed. Any exception while building the connection falls back
            // to a constant holding the raw text.
            try {
                if ( string.IsNullOrEmpty( s ) ) {
                    return EmptyConnection;
                }
                // Only space, newline, tab and carriage return are trimmed (TrimChars); other
                // whitespace stays and can stop the leading "{" from being seen.
                var scr = s.Trim( TrimChars );
                scr = scr.Replace( "{{", "{" );
                scr = scr.Replace( "}}", "}" );
                // binding expression
                if ( scr.StartsWith( "{" ) ) {
                    scr = scr.Substring( 1 );
                    return viewModel.V( scr, resolver );
                }
                if ( scr.Contains( "{" ) ) {
                    // The escape branch builds the constant from the untrimmed input s, not from
                    // scr. So "\{a}" yields the constant "{a}", while surrounding whitespace and
                    // doubled braces in the input are kept.
                    if ( scr.StartsWith( "\\{" ) ) {
                        return new RNN( s.Replace( "\\{", "{" ) );
                    } else {
                        return new IYL( scr );
                    }
                }
            } catch ( Exception e ) {
                // The error object is created and the raw input is still returned as a constant,
                // so callers never see the exception.
                YK evaluationError = YK.G( Resources.Could_not_create_binding_for_ZD0ZE1, e );
                return new RNN( s );
            }
            // constant expression
            return new RNN( s );
        }

        //Converts the value to a date.
        static object ToDate ( object value, string format ) {
            // BN.aex yields a nullable date; when it has no value the input is returned as is.
            // Named formats are matched case-insensitively. An empty format goes to NDL.Z, and any
            // other text is used as a custom DateTime format string.
            var dt = BN.aex( value );
            if ( !dt.HasValue ) {
                return value;
            }
            if ( string.Equals( format, "ShortDate", StringComparison.OrdinalIgnoreCase ) ) {
                return dt.Value.ToShortDateString();
            } else if ( string.Equals( format, "LongDate", StringComparison.OrdinalIgnoreCase ) ) {
                return dt.Value.ToLongDateString();
            } else if ( string.Equals( format, "ShortTime", StringComparison.OrdinalIgnoreCase ) ) {
                return dt.Value.ToShortTimeString();
            } else if ( string.Equals( format, "LongTime", StringComparison.OrdinalIgnoreCase ) ) {
                return dt.Value.ToLongTimeString();
            } else if ( string.Equals( format, "DateTimeLong", StringComparison.OrdinalIgnoreCase ) ) {
                return string.Format( "{0} {1}", dt.Value.ToLongDateString(), dt.Value.ToLongTimeString() );
            } else if ( string.Equals( format, "DateTimeDisplay", StringComparison.OrdinalIgnoreCase ) ) {
                return string.Format( "{0} {1}", dt.Value.ToShortDateString(), dt.Value.ToShortTimeString() );
            } else if ( string.Equals( format, "DateTimeRelative", StringComparison.OrdinalIgnoreCase ) ) {
                return NDL.X( dt.Value );
            } else if ( string.Equals( format, "DateDisplay", StringComparison.OrdinalIgnoreCase ) ) {
                // DateDisplay compares against DateTime.Now. A value from today shows only the
                // short time, one from yesterday shows "Yesterday" plus the time, and anything
                // else shows the short date and time.
                if ( dt.Value.Date == DateTime.Now.Date ) {
                    return dt.Value.ToShortTimeString();
                }
                if ( dt.Value.Date == DateTime.Now.Date.AddDays( -1 ) ) {
                    return string.Format( "Yesterday {0}", dt.Value.ToShortTimeString() );
                }
                return string.Format( "{0} {1}", dt.Value.ToShortDateString(), dt.Value.ToShortTimeString() );
            } else if ( string.IsNullOrEmpty( format ) ) {
                return NDL.Z( dt.Value );
            }
            return dt.Value.ToString( format );
        }

        //Converts the value to a UTC date.
        static object ToUtcDate ( object value, string format ) {
            // The offset value is moved to local time with LocalDateTime and then formatted
            // exactly like ToDate.
            var dt = BN.aet( value );
            if ( !dt.HasValue ) {
                return value;
            }
            return ToDate( dt.Value.LocalDateTime, format );
        }

        //Converts a object to a timespan readable.
        public static object Y ( object value, string format ) {
            // The mask follows the shape of the text. With one colon, length 4 ("9:30") uses
            // "H:mm" and other lengths use "HH:mm". With two or more colons, length 7 uses
            // "H:mm:ss". Without colons, odd lengths get a leading zero ("930" becomes "0930",
            // mask "HHmm"). Lengths other than 2, 4 or 6 return null. Parsing uses the invariant
            // culture, returns null on failure, and the result is then formatted by ToDate.
            var s = BN.aeo( value );
            var sc = s.Trim();
            if ( string.IsNullOrEmpty( sc ) ) {
                return null;
            }
            string mask;
            if ( sc.Count( r => r == ':' ) == 1 ) {
                mask = sc.Length == 4 ? "H\\:mm" : "HH\\:mm";
            } else if ( sc.Count( r => r == ':' ) >= 2 ) {
                mask = sc.Length == 7 ? "H\\:mm\\:ss" : "HH\\:mm\\:ss";
            } else {
                if ( sc.Length % 2 == 1 ) {
                    sc = "0" + sc;
                }
                if ( sc.Length == 2 ) {
                    mask = "HH";
                } else if ( sc.Length == 4 ) {
                    mask = "HHmm";
                } else if ( sc.Length == 6 ) {
                    mask = "HHmmss";
                } else {
                    return null;
                }
            }
            try {
                var to = DateTimeOffset.ParseExact( sc, mask, CultureInfo.InvariantCulture );
                var t = to.LocalDateTime;
                return ToDate( t, format );
            } catch {
                return null;
            }
        }

        //Converts the value to a decimal.
        static object ToDecimal ( object value, string format ) {
            // With no format the value is shown with two decimals, so 3.14159 becomes "3.14".
            // Unconvertible input is returned unchanged.
            var dt = BN.aeu( value );
            if ( dt.HasValue ) {
                if ( !string.IsNullOrEmpty( format ) ) {
                    return dt.Value.ToString( format );
                }
                return dt.Value.ToString( "F2" );
            }
            return value;
        }

        //Converts the value to a number.
        static object ToNumber ( object value, string format ) {
            // The format argument is ignored and the value is shown as a whole number, so 12.7
            // becomes "13".
            var dt = BN.aeu( value );
            if ( dt.HasValue ) {
                return dt.Value.ToString( "0" );
            }
            return value;
        }

        //Converts the value to a distance.
        static object ToDistance ( object value, string format ) {
            // The input is treated as metres. When MOL.ML is set, 1100 and above is shown in
            // kilometres (1500 passes 1.5 to distance_km) and smaller values in metres. Otherwise
            // it is multiplied by 0.0006214, so 1609 gives about 1.0 mile. The format argument is
            // ignored.
            var d = BN.aev( value );
            if ( MOL.ML ) {
                if ( d >= 1100 ) {
                    return string.Format( LocalizedStrings.distance_km, d / 1000 );
                } else {
                    return string.Format( LocalizedStrings.distance_m, d );
                }
            } else {
                var m = d * 0.0006214;
                return string.Format( LocalizedStrings.distance_miles, m );
            }
        }

        //Converts the value to a duration.
        static object ToDuration ( object value, string format ) {
            // The input is seconds. 3725 gives "1h 2m 5s" and 125 gives "2m 5s". Whole days fold
            // into the hour count through (int)TotalHours, so 90000 gives "25h 0m 0s". Zero or
            // negative durations return the original value.
            var t = TimeSpan.FromSeconds( BN.aev( value ) );
            if ( t.TotalSeconds > 0 ) {
                if ( t.TotalHours >= 1 ) {
                    return string.Format( "{0}h {1}m {2}s", (int)t.TotalHours, t.Minutes, t.Seconds );
                } else {
                    return string.Format( "{0}m {1}s", t.Minutes, t.Seconds );
                }
            }
            return value;
        }

        //Converts the value to a duration from milliseconds.
        static object ToDurationFromMilliseconds ( object value, string format ) {
            // Same layout as ToDuration with the input in milliseconds, and any remainder below
            // one second is dropped: 90500 gives "1m 30s".
            var t = TimeSpan.FromMilliseconds( BN.aev( value ) );
            if ( t.TotalSeconds > 0 ) {
                if ( t.TotalHours >= 1 ) {
                    return string.Format( "{0}h {1}m {2}s", (int)t.TotalHours, t.Minutes, t.Seconds );
                } else {
                    return string.Format( "{0}m {1}s", t.Minutes, t.Seconds );
                }
            }
            return value;
        }

        /// <summary>
        /// Keys are "from-to" pairs built by ToSpeed from lower-cased unit names with "/" removed.
        /// A pair not listed here leaves the value unconverted.
        /// </summary>
        static readonly Dictionary<string, Func<double, double>> SpeedConversions = new Dictionary<string, Func<double, double>>{
            { "kph-mph", r => r * 0.621371192 },
            { "kph-fps", r => r * 2.2369362920544 },
            { "kph-ms", r => r / 3.6 },
            { "mph-kph", r => r * 1.60934 },
            { "mph-fps", r => r * 0.44704 },
            { "mph-ms", r => r * 0.44704 },
        };

        //Converts the value to a speed.
        static object ToSpeed ( object value, string format ) {
            // The format is "unit" or "from>to". A single unit is appended to the number ("12
            // kph"). Equal units only append the last part. "kph>mph" with 100 looks up "kph-mph"
            // and gives "62.1371192 mph". A missing format, an unknown pair or a non-numeric value
            // returns the input.
            if ( value == null ) {
                return null;
            }
            var dv = BN.aeu( value );
            if ( dv.HasValue ) {
                if ( !string.IsNullOrEmpty( format ) ) {
                    var units = format.Split( '>' );
                    if ( units.Length == 1 ) {
                        return string.Format( "{0} {1}", dv.Value, format );
                    } else if ( units.Length >= 2 ) {
                        var s = units[0].ToLower().Replace( "/", string.Empty ).Trim();
                        var d = units[1].ToLower().Replace( "/", string.Empty ).Trim();
                        if ( s == d ) {
                            return string.Format( "{0} {1}", dv.Value, units.Last().TrimStart() );
                        }
                        var key = string.Format( "{0}-{1}", s, d );
                        if ( SpeedConversions.ContainsKey( key ) ) {
                            return string.Format( "{0} {1}", SpeedConversions[key]( dv.Value ), units.Last().TrimStart() );
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Each listed display type gets its converter wrapped in a BNN. Types without a case
        /// return the connection unwrapped. Currency ignores the format and passes the value's
        /// string form to SSL.N.
        /// </summary>
        internal static DNN I ( DNN connection, DisplayTypes displayType, string format ) {
            Func<object, string, object> conversion;
            switch ( displayType ) {
                case DisplayTypes.Date:
                    conversion = ToDate;
                    break;
                case DisplayTypes.UtcDate:
                    conversion = ToUtcDate;
                    break;
                case DisplayTypes.Time:
                    conversion = Y;
                    break;
                case DisplayTypes.Decimal:
                    conversion = ToDecimal;
                    break;
                case DisplayTypes.Distance:
                    conversion = ToDistance;
                    break;
                case DisplayTypes.Duration:
                    conversion = ToDuration;
                    break;
                case DisplayTypes.DurationInMilliseconds:
                    conversion = ToDurationFromMilliseconds;
                    break;
                case DisplayTypes.Number:
                    conversion = ToNumber;
                    break;
                case DisplayTypes.Currency:
                    conversion = ( obj, fmt ) => {
                        var s = BN.aeo( obj );
                        return SSL.N( s );
                    };
                    break;
                case DisplayTypes.Speed:
                    conversion = ToSpeed;
                    break;
                default:
                    return connection;
            }
            return new BNN( connection, format, conversion );
        }

        internal static DNN I ( DNN connection, string displayTypeName, string format ) {
            // An empty name or a name that does not parse returns the connection unwrapped.
            // Parsing ignores case, so "date" selects DisplayTypes.Date.
            if ( string.IsNullOrEmpty( displayTypeName ) ) {
                return connection;
            }
            DisplayTypes displayType;
            if ( Enum.TryParse( displayTypeName, true, out displayType ) ) {
                return I( connection, displayType, format );
            }
            return connection;
        }

        public const string N = "AM:";

        static char[] TrimChars = new char[] { ' ', '\n', '\t', '\r' };

        /// <summary>
        /// One shared constant, returned for every null or empty input text.
        /// </summary>
        static readonly DNN EmptyConnection = new RNN( string.Empty );

        public delegate object ENN ( string name );
    }

}
