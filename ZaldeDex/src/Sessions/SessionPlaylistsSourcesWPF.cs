/*
 * A session source that also carries playlist files keyed by decimal id. Both constructors run
 * Initialize, so Files starts as an empty dictionary and is never null.
 */
using System.Collections.Generic;
using static ZaldeDex.Sessions.DbAssignSession;
using System.Data;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sessions
{
  public class SessionPlaylistsSourcesWPF : SessionSource
  {
    public SessionPlaylistsSourcesWPF()
    {
      Initialize();
    }
    internal SessionPlaylistsSourcesWPF(DataRow row)
      : base(row)
    {
      Initialize();
    }
    private void Initialize()
    {
      Files = new Dictionary<decimal, IPlaylistFile>();
    }

    /// <summary>
    /// Only the class assigns the dictionary itself; callers fill and read its contents.
    /// </summary>
    public Dictionary<decimal, IPlaylistFile> Files { get; private set; }
  }
}
