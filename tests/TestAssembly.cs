using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// WinForms under Mono draws text through libgdiplus and Pango, which are not thread-safe: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Tests.StartFirst", "Tests")]

namespace Tests
{
    /// <summary>
    /// The control panel's start test runs first: under Mono a class that failed to load (a WPF view, touched by
    /// a type scan of an earlier test) stays failed for the process, and the main form names the WPF views.
    /// </summary>
    public class StartFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName == "Start" ? 0 : 1);
        }
    }
}
