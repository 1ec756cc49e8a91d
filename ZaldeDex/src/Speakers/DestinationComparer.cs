using System.Collections.Generic;

namespace ZaldeDex.Speakers
{
    /// <summary>
    /// Two destinations are equal when both Id and Type match, whatever the instance, so separately
    /// built copies collapse in sets and Distinct.
    /// </summary>
    public class DestinationComparer : IEqualityComparer<Destination>
    {
        public bool Equals(Destination x, Destination y)
        {
            // Check whether the compared objects reference the same data.
            if (ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null.
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;

            // Check whether the Destination' properties are equal.
            return (x.Id == y.Id) && (x.Type == y.Type);
        }

        // If Equals() returns true for a pair of objects 
        // then GetHashCode() must return the same value for these objects.

        public int GetHashCode(Destination obj)
        {
            // Null hashes to 0, matching Equals, which treats two nulls as equal.
            if (ReferenceEquals(obj, null)) return 0;

            int hashId = obj.Id.GetHashCode();
            int hashType = obj.Type.GetHashCode();

            return hashId ^ hashType;
        }
    }
}
