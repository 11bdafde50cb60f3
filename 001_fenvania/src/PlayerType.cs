namespace fenvania
{
    /// <summary>
    /// The player BriveriaMediaPlayer uses for a PlayType.Kind: the browser for MimeType.BROWSER,
    /// the media player for MimeType.WMP, and Flash between them.
    /// </summary>
    public enum PlayerType
    {
        BrowserPlayer = 0,
        FlashPlayer = 1,
        BriveriaPlayer = 2
    }
}
