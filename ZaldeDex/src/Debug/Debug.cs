/*
 * Declares a parameterless void delegate visible only inside this assembly.
 */
namespace ZaldeDex.Debug
{
    internal delegate void DebugMainThreadedFunction();
}
