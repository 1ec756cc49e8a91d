/*
 * Left and Right are -1 and +1, on either side of Up at 0.
 */
namespace ZaldeDex.Common
{
    public enum Direction
    {
        Left = -1,
        Up = 0,
        Right = 1
    }
}
