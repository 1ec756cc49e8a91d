/*
 * Two device types, where MIKE takes 1, following SPEAKER at 0.
 */
namespace ZaldeDex.Constants
{
    public enum ELLELIX_SRV_DEVICE_TYPE
    {
        SPEAKER = 0, MIKE
    }
}
