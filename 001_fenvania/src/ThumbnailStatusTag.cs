namespace fenvania
{
    /// <summary>
    /// Badge numbers for UpdateStatusTag: Downloaded shows the downloaded badge, None rebuilds
    /// the badges from the content's free/paid state.
    /// </summary>
    public enum ThumbnailStatusTag
    {
        None = -1,
        Downloaded = 4
    }
}
