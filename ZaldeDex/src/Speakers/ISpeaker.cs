using System.Data;

namespace ZaldeDex.Speakers
{
	/**
	 * A proxy (Proxy Pattern) for the rows in the speakers lists.
	 */
	public interface ISpeaker
	{
		/// <summary>
		/// Every member is get-only, so this interface only reads a speaker row.
		/// </summary>
		decimal Id { get; }
		string SerialNumber { get; }

		string Mac { get; }

		DataRow SpeakerData { get; }

		bool Filed { get; }

		bool Online { get; }
	}
}
