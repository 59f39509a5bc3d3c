namespace DAXStrings
{
    /// <summary>
    /// The texts that the demo shows in its message boxes.
    /// </summary>
    public static class MultiLangs
    {
        /// <summary>
        /// Shown when the audio API fails; the demo exits after it.
        /// </summary>
        public static string IDS_LOWLEVEL_EXCEPTION_MSG
        {
            get { return "The audio driver did not respond. The demo will close now."; }
        }

        /// <summary>
        /// Shown when the media player is too old to play the clips; {0} is the product name. OK
        /// opens the download page.
        /// </summary>
        public static string IDS_ERROR_05
        {
            get { return "{0} needs a newer version of Windows Media Player to play the demo clips. Click OK to open its download page, or Cancel to close the demo."; }
        }
    }
}
