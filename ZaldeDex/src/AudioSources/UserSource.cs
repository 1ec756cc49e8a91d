using System.Data;
using ZaldeDex.Constants;
using ZaldeDex.Entities;

namespace ZaldeDex.AudioSources
{
    /// <summary>
    /// USER source. The row becomes an ELLELIX_SRVT_USERS_Entity, and Name comes from it.
    /// </summary>
    public class UserSource : AAudioSource
    {
        public UserSource(DataRow row)
                : base(ELLELIX_SEST_SESSIONS_SOURCES.Type.ValueType.USER)
        {
            this.Source = new ELLELIX_SRVT_USERS_Entity(row);
            this.Id = Source.UserId;
        }

        public ELLELIX_SRVT_USERS_Entity Source { get; private set; }

        public override string Name { get { return Source.Name; } }
    }
}
