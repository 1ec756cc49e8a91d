namespace CommonUtils.Wave
{
    /// <summary>Format tags of WAVE files (wFormatTag of the fmt chunk).</summary>
    public enum WaveCompression : ushort
    {
        WAVE_FORMAT_PCM = 0x0001,
        tWAVE_FORMAT_PCM = WAVE_FORMAT_PCM,
        tWAVE_FORMAT_PCM_A_LAW = 0x0006
    }
}
