/*
 * Holds the metadata of one storage item, plus helpers for storage paths that use '/' as
 * separator. CdriStorageInfo keeps the raw item type and attribute flags next to their
 * FileAttributes translation, and it converts device timestamps into DateTime values. Callers
 * build it from an address and a name, then fill in Size, the attributes and the times.
 * CdriStoragePath prefixes paths with a volume name as name@path, forces '/' separators and splits
 * paths at the last separator.
 */
namespace Wrapper
{
  using System;
  using System.IO;

  using FS_E_ITEM_TYPE = TracePrintGenerated.FS_E_STORAGE_ITEM_TYPE;
  using FS_B_ITEM_ATTRIBUTES = TracePrintGenerated.FS_B_STORAGE_ITEM_ATTRIBUTES;

  public class CdriStorageInfo
  {
    public CdriStorageInfo(CdriAddr addr, string name)
    {
      StorageAddr = addr;
      m_Name = name;
    }

    public FS_E_ITEM_TYPE Type;
    public FS_B_ITEM_ATTRIBUTES Attrib;
    public CdriAddr StorageAddr;

    public FileAttributes SystemAttributes;
    public DateTime CreationTimeUtc;
    public DateTime LastWriteTimeUtc;
    public DateTime LastAccessTimeUtc;
    public long Size;

    /// <summary>
    /// Base items report false; derived item types may override this.
    /// </summary>
    public virtual bool Exists
    {
      get { return false; }
    }

    private string m_Name;
    public virtual string Name
    {
      get { return m_Name; }
    }

    /// <summary>
    /// Does nothing in the base class.
    /// </summary>
    public virtual void Delete() 
    {
    }

    /// <summary>
    /// Fields are cast to int, and Microsecond/1000 gives milliseconds, so 1500 µs becomes 1 ms. An
    /// out-of-range field such as month 0 makes the constructor throw, and the catch then returns
    /// the default DateTime (year 1) instead of passing the error on.
    /// </summary>
    internal DateTime CreateTime(CdriStorageTime wrapperTime)
    {
      DateTime Time;
      try
      {
        Time = new DateTime((int)wrapperTime.Year,
          (int)wrapperTime.Month,
          (int)wrapperTime.Day,
          (int)wrapperTime.Hour,
          (int)wrapperTime.Minute,
          (int)wrapperTime.Second,
          (int)(wrapperTime.Microsecond / 1000));
      }
      catch
      {
        Time = new DateTime();
      }


      return Time;

    }

    /// <summary>
    /// Stores the raw values and derives SystemAttributes from them: the type gives Normal or
    /// Directory, then ReadOnly, Hidden and Temporary are ORed in from the flags. A directory
    /// marked hidden yields Directory | Hidden.
    /// </summary>
    internal void SetAttributes(FS_E_ITEM_TYPE type, FS_B_ITEM_ATTRIBUTES attrib)
    {
      FileAttributes Attributes = 0;

      Type = type;
      Attrib = attrib;
      switch (type)
      {
        case  FS_E_ITEM_TYPE.FS_E_STORAGE_ITEM_FILE:
          Attributes |= FileAttributes.Normal;
          break;

        case FS_E_ITEM_TYPE.FS_E_STORAGE_ITEM_DIR:
          Attributes |= FileAttributes.Directory;
          break;

        case FS_E_ITEM_TYPE.FS_E_STORAGE_ITEM_SYSTEM_DIR:
          Attributes |= FileAttributes.Directory;
          break;
      }

      if ((attrib & FS_B_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_READ_ONLY) != 0)
      {
        Attributes |= FileAttributes.ReadOnly;
      }

      if ((attrib & FS_B_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_HIDDEN) != 0)
      {
        Attributes |= FileAttributes.Hidden;
      }

      if ((attrib & FS_B_ITEM_ATTRIBUTES.FS_B_STORAGE_ITEM_ATTRIB_TEMP) != 0)
      {
        Attributes |= FileAttributes.Temporary;
      }

      // An item type outside the three cases with no matching flags would leave 0, so Normal is
      // used instead.
      if (Attributes == 0)
      {
        Attributes = FileAttributes.Normal;
      }

      SystemAttributes = Attributes;      
    }

  }





  public static class CdriStoragePath
  {
    public static readonly char PathSeparator = '/';
    public static readonly char VolumeSeparatorChar = '@';

    /// <summary>
    /// With Addr.Name "vol" and Path "a/b" this returns "vol@a/b". A null Path counts as empty, and
    /// a null or unnamed address returns the path alone.
    /// </summary>
    public static string BuildStorageHeadedName(CdriAddr Addr, string Path)
    {
      if (null == Path)
      {
        Path = string.Empty;
      }

      if (null == Addr ||
          null == Addr.Name ||
          Addr.Name.Length == 0)
      {
        return Path;
      }
      return Addr.Name + VolumeSeparatorChar + Path;
    }

    /// <summary>
    /// Backslashes become '/', and one trailing '/' is added if missing, so "a\b" gives "a/b/".
    /// Null yields an empty string, and an empty string stays empty with no separator.
    /// </summary>
    public static string NormalizeEndedSeparator(string Name)
    {
      if (null == Name)
      {
        return String.Empty;
      }
      if (Name.Length == 0)
      {
        return Name;
      }

      string DirName = Name.Replace('\\', PathSeparator);
      if (!DirName.EndsWith(PathSeparator.ToString()))
      {
        DirName += PathSeparator;
      }

      return DirName;
    }

    /// <summary>
    /// Only ':' is rewritten, to '-', so "a:b" becomes "a-b".
    /// </summary>
    public static string NormalizeToLocalName(string Name)
    {

      System.Text.StringBuilder OutString = new System.Text.StringBuilder(Name.Length);
      OutString.Append(Name);

      OutString.Replace(':', '-');

      return OutString.ToString();
    }

    public static string GetLastDir(string Dir)
    { // Get substring between last separator and the end.
      int SepIndex = Dir.LastIndexOf(PathSeparator);
      if (SepIndex < 0)
      {
        return null;
      }

      // Returns the text after the last '/': "a/b" gives "b", while a path with no '/' or one that
      // ends in '/' gives null.
      SepIndex++;
      if (SepIndex >= Dir.Length)
      {
        return null;
      }

      return Dir.Substring(SepIndex);
    }
    public static string GetUpperDir(string Dir)
    { // Get substring between start and last separator
      int SepIndex = Dir.LastIndexOf(PathSeparator);
      if (SepIndex < 0)
      {
        return null;
      }

      // For "a/b/" the trailing '/' at index 3 is skipped and the search restarts before it,
      // finding index 1 and returning "a". A lone "/" keeps index 0 and returns an empty string.
      if (SepIndex > 0 && SepIndex == Dir.Length - 1) 
      { // Dir ends with Separator, cancel it.
        SepIndex = Dir.LastIndexOf(PathSeparator, SepIndex - 1);
        if (SepIndex < 0)
        {
          return null;
        }
      }

      return Dir.Substring(0, SepIndex);
    }


  }
}
