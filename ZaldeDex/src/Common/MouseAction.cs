/*
 * Mouse action kinds 0 to 4, with Count at 5, one past Click.
 */
namespace ZaldeDex.Common
{
    public enum MouseAction
    {
        Up = 0,
        Down = 1,
        Wheel = 2,
        Move = 3,
        Click = 4,
        Count = 5,
    };
}
