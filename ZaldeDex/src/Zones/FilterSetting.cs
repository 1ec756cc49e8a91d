/*
 * Plain holders for grid filter settings. FilterSetting keeps a column's unique name, its distinct
 * values and two operator-and-value conditions joined by a Telerik logical operator.
 * FilterDescriptorSetting adds a member name to one such condition.
 */
using System.Collections.Generic;
using Telerik.Windows.Data;

namespace ZaldeDex.Zones
{
    public class FilterSetting
    {
        public FilterSetting()
        {
            // Starts as an empty list rather than null, so callers can add values at once unless
            // they assign null themselves.
            DistinctValues = new List<object>();
    
        }

        public string UniqueColumnName { get; set; }
        
        public List<object> DistinctValues { get; set; }
        public FilterCompositionLogicalOperator Operator { get; set; }

        public FilterDescription Filter1 { get; set; }

        public FilterDescription Filter2 { get; set; }

    }

    public class FilterDescriptorSetting
    {
        public string Member { get; set; }
        public  FilterOperator Operator { get; set; }
        public object Value { get; set; }

        public FilterDescriptorSetting()
        {
        }
    }

    public class FilterDescription
    {
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }


        public FilterDescription()
        {
        }

    }

}
