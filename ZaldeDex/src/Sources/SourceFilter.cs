namespace ZaldeDex.Sources
{
    /// <summary>
    /// Holder of the source-list filter types that SourcesSource imports statically. The filter
    /// choice itself is the namespace's FilterItem, so nothing is nested here.
    /// </summary>
    public static class SourceFilter
    {
    }
}
