using System;

namespace ZaldeDex.NSPObjects
{
    /// <summary>
    /// Marks the column that identifies a row: on an indices class, the static int field holding
    /// the id column's position (IndicesFiller.Fill returns it); on a row object, the property
    /// that returns the id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class IndicesIdAttribute : Attribute
    {
    }
}
