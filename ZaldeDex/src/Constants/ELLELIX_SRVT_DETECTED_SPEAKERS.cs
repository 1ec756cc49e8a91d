/*
 * Gives the ELLELIX_SRVT_DETECTED_SPEAKERS table name and five columns: UniKey_Mac, UniKey_Serial
 * and pIpAddr as string, and SpeakerId and ProxyId as decimal. The class is sealed and has a
 * private constructor, so it can be neither subclassed nor created from outside, and only its
 * static fields are used.
 */
using System;

namespace ZaldeDex.Constants
{
  public sealed class ELLELIX_SRVT_DETECTED_SPEAKERS : BasicTable
  {
    private ELLELIX_SRVT_DETECTED_SPEAKERS() { }

    public static readonly string TableName = typeof(ELLELIX_SRVT_DETECTED_SPEAKERS).Name;

    /// <summary>
    /// UniKey_Mac and UniKey_Serial give the same column names as the matching classes in
    /// ELLELIX_SRVT_MIKES. Renaming one side breaks that match.
    /// </summary>
    public class UniKey_Mac
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_DETECTED_SPEAKERS.UniKey_Mac).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    public class UniKey_Serial
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_DETECTED_SPEAKERS.UniKey_Serial).Name;
      public static readonly Type ColumnType = typeof(string);
    }

    /// <summary>
    /// SpeakerId and ProxyId are decimal columns. Unlike MSGBT_CHAN.MsgBMngId.NoId, this class
    /// holds no constant for a missing value.
    /// </summary>
    public class SpeakerId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_DETECTED_SPEAKERS.SpeakerId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    }

    public class pIpAddr
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_DETECTED_SPEAKERS.pIpAddr).Name;
      public static readonly Type ColumnType = typeof(string);
    };

    public class ProxyId
    {
      public static readonly string ColumnName = typeof(ELLELIX_SRVT_DETECTED_SPEAKERS.ProxyId).Name;
      public static readonly Type ColumnType = typeof(decimal);
    };
  }
}
