namespace MyLibrary
{
    /// <summary>
    /// Some generic constants 
    /// </summary>
    public class bmConstants
    {
        //  Here's a few constants that can be used for speculation
        /// <summary>
        /// number of bytes for 24-bit rgb bitmap
        /// </summary>
        public const int nBytsFrmt24bRGB = 3;

        /// <summary>
        /// Computer Word (not word-word)
        /// </summary>
        public const int nByts_machine_word = 4;
    
    }
}
