/*
 * Wraps an integer percentage whose ToString appends a percent sign, so a factor of 150 shows as
 * "150%".
 */
namespace ZaldeDex.Sessions.Manager
{
    public class ScaleFactor
    {
        public ScaleFactor(int factor)
        {
            Factor = factor;
        }

        public int Factor { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}%", Factor);
        }
    }
}
