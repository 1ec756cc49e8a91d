namespace ZaldeDex.Zones {
  using System;
  using System.ComponentModel;
  using System.Data;

  using ZaldeDex.Entities;
  using ZaldeDex.Settings;

  /// <summary>
  /// Property for zone properties.
  /// </summary>
  public class ZonePropertiesData : INotifyPropertyChanged {
    /// <summary>
    /// Occurs if the value of data changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notifies about a property value change.
    /// </summary>
    /// <param name="info">The info.</param>
    private void NotifyPropertyChanged(string info) {
      if (this.PropertyChanged != null) {
        this.PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }

    /// <summary>
    /// Gets or sets the zone.
    /// </summary>
    public HierarchicalItem Zone { get; set; }

    /// <summary>
    /// Source provided by the DataAccessLayer.
    /// </summary>
    private DataRowView m_drv;

    /// <summary>
    /// Gets or sets the data row view.
    /// </summary>
    /// <value>
    /// The data row view.
    /// </value>
    public DataRowView DataRowView {
      get {
        return this.m_drv;
      }

      // Reassigning the row is the only place that raises change notifications; the Title, Volume
      // and Muted setters do not, so bound views refresh only when a row is set. A null row throws
      // on the first field read.
      set {
        // set backing field
        this.m_drv = value;

        // refresh values
        this.m_title = (string)this.m_drv["pName"];
        // The row holds an absolute volume; this class exposes it as a percentage and converts it
        // back when Volume is set.
        this.m_volume = VolumeConverter.AbsoluteToPercentage(Convert.ToInt32(this.m_drv["Volume"]));
        this.m_muted = (bool)this.m_drv["Flags_MUTE"];

        // notify
        this.NotifyPropertyChanged("Title");
        this.NotifyPropertyChanged("Volume");
        this.NotifyPropertyChanged("Muted");
      }
    }

    /// <summary>
    /// Title of the zone
    /// </summary>
    private string m_title;

    /// <summary>
    /// Gets or sets the title of the zone.
    /// </summary>
    public string Title {
      get {
        return this.m_title;
      }

      set {
        if (value != this.m_title) {
          this.m_title = value;
          
          // Title is written back to the row, while Volume and Muted go to the zone and leave the
          // row's columns unchanged.
          this.m_drv["pName"] = value;
        }
      }
    }

    /// <summary>
    /// Volume of the zone
    /// </summary>
    private int m_volume;

    /// <summary>
    /// Gets or sets the volume.
    /// </summary>
    public int Volume {
      get {
        return this.m_volume;
      }

      set {
        if (value != this.m_volume) {
          this.m_volume = value;

          int absVolume = VolumeConverter.PercentageToAbsolute(value);

          // Without a zone, the new volume is kept only in this object.
          if (this.Zone != null) {
            this.Zone.Volume = absVolume;
          }
        }
      }
    }

    /// <summary>
    /// Muting for zone control
    /// </summary>
    private bool m_muted;

    /// <summary>
    /// Gets or sets a value indicating whether muted.
    /// </summary>
    /// <value>
    /// <c>true</c> if muted; otherwise, <c>false</c>.
    /// </value>
    public bool Muted {
      get {
        return this.m_muted;
      }

      set {
        if (value != this.m_muted) {
          this.m_muted = value;

          if (this.Zone != null) {
            this.Zone.Muted = value;
          }
        }
      }
    }
  }
}
