/*
 * Describes a Picasa source: AZY formats three settings into one string, and TZY passes the same
 * three settings to a new QIY. The static constructor builds the one-hour cache PI of size 25 once
 * for the type.
 */
using System;
using System.IO;
namespace A
{
  [A.EFO("Foto", 2, "Picasa")]
  [A.EPO(AllMembers = true)]
  internal sealed class PicasaDataSource : SYO<QIY>
  {
    internal static DFO<string, string> PI;

    private static DFO<string, string>.OFO readStreamHandler;

    static PicasaDataSource()
    {
      var size = 25;
      var format = SWQ.Y(498856);
      var argument = string.Empty;
      DFO<string, string>.OFO handler;
      if ((handler = PicasaDataSource.readStreamHandler) == null)
        handler = PicasaDataSource.readStreamHandler = new DFO<string, string>.OFO(PicasaDataSource.ReadStream);
      PicasaDataSource.PI = new DFO<string, string>(size, format, argument, handler, new TimeSpan(1, 0, 0), 8, null);
    }

    public PicasaDataSource()
    {
    }

    protected override string AZY(HPY settings)
    {
      return string.Format(SWQ.Y(498833), settings[SWQ.Y(135484)], settings[SWQ.Y(498640)], settings[SWQ.Y(221094)]);
    }

    protected override QIY TZY(HPY settings)
    {
      // QIY takes the settings in a different order from AZY's format: the last two swap places.
      return new QIY(settings[SWQ.Y(135484)], settings[SWQ.Y(221094)], settings[SWQ.Y(498640)]);
    }

    private static string ReadStream(MemoryStream stream)
    {
      using (StreamReader reader = new StreamReader(stream))
      {
        return reader.ReadToEnd();
      }
    }
  }
}
