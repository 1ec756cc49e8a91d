using System;

namespace Wrapper.Trace
{
    /// <summary>
    /// Decides whether an address matches a value, in place of comparing the values one by one.
    /// </summary>
    internal interface ITraceAddressComparer
    {
        bool Match(TraceAddress Address, object[] Value);
    }
}
