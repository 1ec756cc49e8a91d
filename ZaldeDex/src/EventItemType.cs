/*
 * Numbers twelve event kinds from 0 to 11: seven Empty states first, then IP collisions, proxies,
 * two net-speaker limits and the web scheduler.
 */
namespace ZaldeDex
{
    public enum EventItemType
    {
        EmptyGenViewRootDir = 0,
        EmptyZones = 1,
        EmptySpeakers = 2,
        EmptySessions = 3,
        EmptySources = 4,
        EmptyDestinations = 5,
        EmptyLicences = 6,
        IpCollisions = 7,
        Proxies = 8,
        MaximumNetSpeakersCountReached = 9,
        MaximumNetSpeakerRtpCntReached = 10,
        WebScheduler = 11
    }
}
