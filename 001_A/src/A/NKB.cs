/*
 * EKB node whose Type is read once from the element's Type attribute through QDB.T when it is
 * constructed, and is read-only afterwards.
 */
using System;
using System.Xml.Linq;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;

namespace A
{
  internal sealed class NKB : EKB
  {
    private string type;

    public NKB(XElement element) : base(element)
    {
      Type = QDB.T(element, "Type", "", true);
    }

    public string Type
    {
      get { return type; }
      private set { type = value; }
    }
  }
}
