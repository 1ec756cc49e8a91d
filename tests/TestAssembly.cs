using Xunit;

// WinForms under Mono draws text through libgdiplus and Pango, which are not thread-safe: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
