namespace Eldedex.RaldaNia
{
    /// <summary>
    /// Window dimensions read once as static readonly values; changing them requires a rebuild.
    /// </summary>
    class GlobalSettings
    {
        /// <summary>
        /// Width in pixels of the game window
        /// </summary>
        public static readonly int WindowWidth = 1280;

        /// <summary>
        /// Height in pixels of the game window
        /// </summary>
        public static readonly int WindowHeight = 768;


    }
}
