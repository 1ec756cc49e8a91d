/*
 * Wraps one database row as an entry for a bindable WPF source list. Each entry holds display
 * text, a group name and a numeric group rank used for sorting, plus the source type and selection
 * and highlight flags. Changes to those flags raise PropertyChanged so bound views refresh. The
 * row's first column supplies Id. Lookup by name through Get and Has covers only SourceType and
 * Id, and Set always throws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Media;
using Wrapper;

namespace ZaldeDex.Sources
{
  public class SourcesListItemWPF : IDbXmlStruct, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Passes GenTag.NONE, so a GenView entry built with this constructor gets GroupIndex -1.
    /// SubType starts empty here and in the other constructor.
    /// </summary>
    public SourcesListItemWPF(string text, string group, SourceType sourceType, DataRow data)
    {
      this.Group = group;
      this.GroupIndex = GetGroupIndex(sourceType, FileList.GenTag.NONE);
      this.Text = text;
      m_type = sourceType;
      m_data = data;
      this.SubType = string.Empty;
    }

    public SourcesListItemWPF(string text, string group, SourceType sourceType, FileList.GenTag genTag, DataRow data)
    {
      this.Group = group;
      this.GroupIndex = GetGroupIndex(sourceType, genTag);
      this.Text = text;
      m_type = sourceType;
      m_data = data;
      this.SubType = string.Empty;
    }

    /// <summary>
    /// Maps a source type to a fixed sort rank. NetMike and SipMike share 7, GenView takes 9 to 13
    /// by tag, and Bridge takes 14. For example, GenView with ARTIST gives 10. GenView with any
    /// other tag, and any unlisted type, falls through to -1, which sorts ahead of every other
    /// rank.
    /// </summary>
    private int GetGroupIndex(SourceType sourceType, FileList.GenTag genTag)
    {
      switch (sourceType)
      {
        case SourceType.HWInput:
          return 0;
        case SourceType.MP3PlayList:
          return 1;
        case SourceType.VirtualInput:
          return 2;
        case SourceType.Port:
          return 3;
        case SourceType.Radio:
          return 4;
        case SourceType.User:
          return 5;
        case SourceType.Common:
          return 6;
        case SourceType.NetMike:
        case SourceType.SipMike:
          return 7;
        case SourceType.NetStreamer:
          return 8;
        case SourceType.GenView:
          switch (genTag)
          {
            case FileList.GenTag.ALBUM:
              return 9;
            case FileList.GenTag.ARTIST:
              return 10;
            case FileList.GenTag.DIR:
              return 11;
            case FileList.GenTag.GENRE:
              return 12;
            case FileList.GenTag.MANUAL:
              return 13;
          }
          break;
        case SourceType.Bridge:
          return 14;
      }
      return -1;
    }

    public int GroupIndex { get; private set; }
    
    public bool IsSelected
    {
      get
      {
        return _IsSelected;
      }
      // Also notifies Highlight, because the Highlight getter depends on _IsSelected.
      set
      {
        _IsSelected = value;
        NotifyPropertyChanged("IsSelected");
        NotifyPropertyChanged("Highlight");
      }
    }
    private bool _IsSelected;

    public bool Highlight
    {
      // Reads true only while the entry is unselected. If highlight is set and the entry is then
      // selected, this returns false; after deselection the stored flag shows again.
      get
      {
        return (!_IsSelected && m_highlight);
      }
      set
      {
        m_highlight = value;
        NotifyPropertyChanged("Highlight");
      }
    }

    public string Text
    {
      get
      {
        return m_text;
      }
      set
      {
        m_text = value;
        NotifyPropertyChanged("Text");
      }
    }
    private string m_text = string.Empty;

    public string Group
    {
      get; private set;
    }

    public decimal Id
    {
      // Takes column 0 as a decimal. A missing or detached row gives -1. A deleted row reads the
      // Original version, since the current values of a deleted DataRow cannot be read.
      get
      {
        if (m_data != null)
        {
          switch (m_data.RowState)
          {
            case DataRowState.Detached:
              return -1;
            case DataRowState.Deleted:
              return (decimal)m_data[0, DataRowVersion.Original];
            default:
              return (decimal)m_data[0];
          }
        }
        return -1;
      }
    }

    public SourceType SrcType
    {
      get
      {
        return m_type;
      }
      internal set
      {
        m_type = value;
      }
    }
    private SourceType m_type;

    public string SubType { get; set; }

    public DataRow Data
    {
      get
      {
        return m_data;
      }
      set
      {
        m_data = value;
      }
    }
    private DataRow m_data;

    private bool m_highlight;

    /// <summary>
    /// Name-based read access: "SourceType" returns the database enum form from SourceTypeHelper,
    /// "Id" returns Id, and any other name returns null. Has accepts exactly these two names.
    /// </summary>
    public object Get(string member)
    {
      switch (member)
      {
        case "SourceType":
          return SourceTypeHelper.SourceType2DbEnum(m_type);

        case "Id":
          return this.Id;
      }
      return null;
    }

    public string ImageSource { get; set; }

    public string ImageSourceHighlight { get; set; }

    /// <summary>
    /// Always throws, since the entry is read-only through this interface.
    /// </summary>
    public void Set(string member, object value)
    {
      throw new Exception("cannot set properties for SourceListItem, because it's read only!");
    }

    public bool Has(string member)
    {
      if (member == "SourceType" || member == "Id")
        return true;
      return false;
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Raises PropertyChanged only when a handler is attached.
    /// </summary>
    private void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }
    #endregion
  }
}
