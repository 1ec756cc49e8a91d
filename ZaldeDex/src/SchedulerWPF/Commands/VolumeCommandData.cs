/*
 * Bindable volume and duration for the SET_VOL editor. Volume uses a fixed 0–4095 scale and
 * VolumePercents is derived from it. Duration is in seconds.
 */
namespace ZaldeDex.SchedulerWPF.Commands
{
    public class VolumeCommandData : BasicCommandData
    {
        private int m_volume;
        private double m_duration;

        #region Properties

        public int Volume
        {
            get
            {
                return m_volume;
            }
            set
            {
                m_volume = value;
                OnPropertyChanged("Volume"); 
                // VolumePercents has no setter of its own, so its change must be raised here.
                OnPropertyChanged("VolumePercents"); 
            }
        }

        public double VolumePercents
        {
            get
            {
                // Volume as a share of 4095, for example 2048 gives about 50.01.
                return ((double)m_volume / (double)MaximumVolume) * 100d;
            }
        }

        public int MaximumVolume
        {
            get
            {
                return 4095;
            }
        }

        public double Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                m_duration = value;
                OnPropertyChanged("Duration");
            }
        }

        #endregion
    }
}
