/*
 * Three ways to show ruler values: decimal, integral or date and time.
 */
namespace ZaldeDex.Common
{
    public enum ViewFormat
    {
        DecimalNumber, IntegralNumber, DateTime
    }
}
