namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the position where a banner ad is shown in a Unity game.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Members follow the Google Mobile Ads banner position names.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
