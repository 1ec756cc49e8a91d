/*
 * Five button states numbered from 1, so the default value 0 names none of them.
 */
namespace ZaldeDex.Common
{
    public enum CustomButtonState
    {
        Normal = 1,
        Hot = 2,
        Pressed = 3,
        Disabled = 4,
        Focused = 5,
    }
}
