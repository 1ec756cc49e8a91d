namespace ZaldeDex.Constants
{
  /// <summary>
  /// Image positions in the scanner list's image list (AdminMain.SpeakersListSmallImages /
  /// SpeakersListLargeImages): a device that is not connected, an idle one and a busy one.
  /// </summary>
  public enum LIST_VIEW_COLLECTIONS2_IMAGE_INDEXES
  {
    DISCONNECTED = 0,
    IDLE = 1,
    NOT_IDLE = 2
  }
}
