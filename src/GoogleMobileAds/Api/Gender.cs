namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender of the user.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Represents an unknown gender.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Represents the male gender.
        /// </summary>
        Male = 1,

        /// <summary>
        /// Represents the female gender.
        /// </summary>
        Female = 2,
    }
}
