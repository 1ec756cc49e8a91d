/*
 * Holds two settable visibility flags, ButtonConfigurationVisible and AdvancedVisible, both true
 * after construction.
 */
namespace ZaldeDex.Sources.NetMike
{
    public class NetMikeConfiguration
    {
        #region Properties

        public bool ButtonConfigurationVisible { get; set; }
        public bool AdvancedVisible { get; set; }

        #endregion

        #region Ctor

        public NetMikeConfiguration()
        {
            ButtonConfigurationVisible = true;
            AdvancedVisible = true;
        }

        #endregion
    }
}
