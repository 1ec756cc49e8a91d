/*
 * Binds a single property-source row's decimal Volume, within the fixed range -96 to 96; with no
 * row it reads 0 and writes are ignored. UpdateProp swaps in a row and always raises Volume, so a
 * changed value in the same row also reaches the view.
 */
using Wrapper;
using System.Data;

namespace ZaldeDex.Sites
{
    public class SourcesListPropData : VMBAse
    {
        public decimal Volume
        {
            get
            {
                if (_row == null)
                {
                    return 0;
                }
                else
                {
                    return (decimal)_row["Volume"];
                }
            }
            set
            {
                if (_row != null && (decimal)_row["Volume"] != value)
                {
                    _row["Volume"] = value;
                    OnPropertyChanged("Volume");
                }
            }
        }
        
        public decimal Maximum { get { return (decimal)96.0; } }

        public decimal Minimum { get { return (decimal)-96.0; } }

        private DataRow _row;

        public SourcesListPropData()
        {

        }

        public void UpdateProp(DataRow row)
        {
            if (_row != row)
            {
                _row = row;
            }
            Update();
        }

        private void Update()
        {
            OnPropertyChanged("Volume");
        }
    }
}
