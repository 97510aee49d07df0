namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a position at which to place a BannerAd.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Represents position TOP.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Represents position BOTTOM.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Represents position TopLeft.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// Represents position TopRight.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// Represents position BottomLeft.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// Represents position BottomRight.
        /// </summary>
        BottomRight = 5,

        /// <summary>
        /// Represents position CENTER.
        /// </summary>
        Center = 6
    }
}
