namespace ZaldeDex.Constants
{
  /// <summary>
  /// Each value equals its own name. LIC_FEATURES and ELLELIX_SRVT_MIKES repeat the same strings as
  /// literals, so change both places together.
  /// </summary>
  public class Enums
  {
    public const string ELLELIX_SRV_BIT_RATE = "ELLELIX_SRV_BIT_RATE";
    public const string LIC_FEATURE_TYPE = "LIC_FEATURE_TYPE";
    public const string ELLELIX_SRV_SD_PLAYLIST_ID = "ELLELIX_SRV_SD_PLAYLIST_ID";
  }
}
