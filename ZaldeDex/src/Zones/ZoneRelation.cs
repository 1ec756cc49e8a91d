namespace ZaldeDex.Zones {
  using ZaldeDex.Entities;
  using static ZaldeDex.Constants.ELLELIX_SRVT_GROUPS_RECS;

  /// <summary>
  /// Zone relation representation
  /// </summary>
  public class ZoneRelation {
    /// <summary>
    /// Initializes a new instance of the <see cref="ZoneRelation"/> class.
    /// </summary>
    /// <param name="relation">The relation.</param>
    public ZoneRelation(ELLELIX_SRVT_GROUPS_RECS_Entity relation) {
      // The relation's values are copied once here, so later changes to the entity do not show in
      // these properties. Setting GroupId changes only this object, not the entity. A null
      // relation throws at the first field read.
      this.Relation = relation;

      // refresh values
      this.RecordId = relation.RecordId;
      this.GroupId = relation.GroupId;
      this.Id = relation.Id;
      this.Type = relation.Type;
    }

    /// <summary>
    /// Gets the relation.
    /// </summary>
    /// <value>
    /// The relation.
    /// </value>
    public ELLELIX_SRVT_GROUPS_RECS_Entity Relation { get; private set; }

    /// <summary>
    /// Gets the record id.
    /// </summary>
    /// <value>
    /// The id of the record.
    /// </value>
    public decimal RecordId { get; private set; }

    /// <summary>
    /// Gets or sets the group id.
    /// </summary>
    /// <value>
    /// The id of the group.
    /// </value>
    public decimal GroupId { get; set; }

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>
    /// The id of the selected item.
    /// </value>
    public decimal Id { get; private set; }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>
    /// The type of the relation.
    /// </value>
    public Type.ValueType Type { get; private set; }
  }
}
