namespace ZaldeDex.Zones {
  using System;

  /// <summary>
  /// Configuration for Zone module
  /// </summary>
  [Serializable]
  public class ZonesConfiguration {
    /// <summary>
    /// Initializes a new instance of the <see cref="ZonesConfiguration"/> class.
    /// </summary>
    public ZonesConfiguration() {
      // A new instance always has a nested destinations configuration, so callers need not check
      // it for null unless it is replaced.
      this.DestinationsConfiguration = new DestinationsConfiguration();
      this.SelectedZoneId   = 0;
      // Starting values for the two stored widths.
      this.ZonesWidth       = 330.0;
      this.PropertiesWidth  = 350.0;
    }
    /// <summary>
    /// Configuration of zone destination tab control
    /// </summary>
    /// <value>
    /// The destinations configuration.
    /// </value>
    public DestinationsConfiguration DestinationsConfiguration { get; set; }

    /// <summary>
    /// Gets or sets the selected zone id.
    /// </summary>
    /// <value>
    /// The selected zone id.
    /// </value>
    public decimal SelectedZoneId { get; set; }
    /// <summary>
    /// Gets or sets the width of the zones.
    /// </summary>
    /// <value>
    /// The width of the zones.
    /// </value>
    public double ZonesWidth { get; set; }
    /// <summary>
    /// Gets or sets the width of the properties.
    /// </summary>
    /// <value>
    /// The width of the properties.
    /// </value>
    public double PropertiesWidth { get; set; }
  }
}
