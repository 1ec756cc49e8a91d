namespace ZaldeDex.Common
{
    /// <summary>
    /// Two values of any type, e.g. the two lookup tables a converter gets as its parameter.
    /// </summary>
    public class Pair
    {
        public Pair(object first, object second)
        {
            First = first;
            Second = second;
        }

        public object First { get; set; }

        public object Second { get; set; }
    }
}
