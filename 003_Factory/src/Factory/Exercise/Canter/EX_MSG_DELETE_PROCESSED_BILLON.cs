/*
 * Decodes the VALUE text of message 202. Everything before the last separator is parsed as a
 * WFAction and the digits after it as the billon id.
 */
using System;
using Factory.Application;
using Quarevo.Tools;

namespace Factory.Exercise.Canter
{
  public static class EX_MSG_DELETE_PROCESSED_BILLON
  {
    public static readonly int ID = 202;

    public static void ExtractData(JSONNode pMessage, ref WFAction pAction, ref long pBillonId)
    {
      string data = (string)pMessage["VALUE"];
      pAction = MbEnumTools.FromString<WFAction>(data.Substring(0, data.LastIndexOf(WFConstants.C_DEF_SEPARATOR)));
      pBillonId = Convert.ToInt64(data.Substring(data.LastIndexOf(WFConstants.C_DEF_SEPARATOR) + 1));
    }
  }
}
