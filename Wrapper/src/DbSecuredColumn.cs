/*
 * Holds one secured column value, either a NUL-terminated UTF-8 string or raw bytes, together with
 * its record key, shared-key flag and hash. Equality with a string or byte array is delegated to
 * DbExternal: Equals loads this value with SecColumnSet and then checks the candidate with
 * SecColumnIsEqual, so those two calls must stay in that order.
 */
using System;
using System.Text;
using CommonUtils;

namespace Wrapper
{
  public class DbSecuredColumn
  {
    public uint RecordKey = 0;
    public bool UseSharedKey = true;
    public bool IsString = true;
    public byte[] Value = null;
    public byte[] Hash = null;

    /// <summary>
    /// String values are stored as UTF-8 with a trailing 0 byte, so "ab" becomes three bytes;
    /// Equals builds the same form before comparing.
    /// </summary>
    public DbSecuredColumn(string s)
    {
      var b = Encoding.UTF8.GetBytes(s);
      Value = new byte[b.Length + 1];
      b.CopyTo(Value, 0);
      Value[Value.Length - 1] = 0;
    }

    public DbSecuredColumn(byte[] b)
    {
      IsString = false;
      Value = b;
    }

    public DbSecuredColumn(bool is_string)
    {
      IsString = is_string;
    }

    public static implicit operator DbSecuredColumn(string s)
    {
      return new DbSecuredColumn(s);   
    }

    public static explicit operator DbSecuredColumn(byte[] b)
    {
      return new DbSecuredColumn(b);   
    }

    /// <summary>
    /// Every == and != overload here calls Equals on sc, so sc must not be null.
    /// </summary>
    public static bool operator ==(DbSecuredColumn sc, string s)
    {
      return sc.Equals(s);
    }

    public static bool operator !=(DbSecuredColumn sc, string s)
    {
      return !sc.Equals(s);
    }

    public static bool operator ==(string s, DbSecuredColumn sc)
    {
      return sc.Equals(s);
    }

    public static bool operator !=(string s, DbSecuredColumn sc)
    {
      return !sc.Equals(s);
    }

    public static bool operator ==(DbSecuredColumn sc, byte[] b)
    {
      return sc.Equals(b);
    }

    public static bool operator !=(DbSecuredColumn sc, byte[] b)
    {
      return !sc.Equals(b);
    }

    public static bool operator ==(byte[] b, DbSecuredColumn sc)
    {
      return sc.Equals(b);
    }

    public static bool operator !=(byte[] b, DbSecuredColumn sc)
    {
      return !sc.Equals(b);
    }

    public override bool Equals(object obj)
    {
      byte[] s = null;
      // Content is compared only for a string against a string value, or a byte array against a
      // binary value; any other argument falls back to reference equality.
      if (IsString && obj != null && obj.GetType() == typeof(string))
      {
        var b = Encoding.UTF8.GetBytes(obj.ToString());
        s = new byte[b.Length + 1];
        b.CopyTo(s, 0);
        s[s.Length - 1] = 0;
      }
      else if(!IsString && obj != null && obj.GetType() == typeof(byte[]))
      {
        s = (byte[])obj;
      }

      if(s != null)
      {
        DbExternal.SecColumnSet(this);
        return DbExternal.SecColumnIsEqual(s);
      }

      return base.Equals (obj);
    }

    /// <summary>
    /// The hash stays reference based, which matches the fallback in Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override string ToString()
    {
      // With no value, or without the shared key, no text is produced. String values drop their
      // trailing 0, and binary values give the array's type name.
      if (Value == null || !UseSharedKey)
        return "Cannot decode";
      if (IsString && Value.Length > 0)
        return Encoding.UTF8.GetString(Value, 0, Value.Length - 1);
      return Value.ToString();
    }
  }
}
