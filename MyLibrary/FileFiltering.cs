/*
 * Pairs a fixed list of file-type descriptions with the FilterIndices enum, and decides whether a
 * file should be hidden for a given extension and filter. The enum values are the positions of the
 * matching descriptions in FileFilters. A caller can therefore cast an index selected from that
 * list to FilterIndices and pass it, with each file's extension, to FileShouldBeFiltered. That
 * method lower-cases the extension and tests it against the chosen filter's keyword set, mostly by
 * substring. A match returns false, meaning the file is kept, and anything else returns true.
 */
using System;
using System.Collections.Specialized;

namespace MyLibrary
{
    /// <summary>
    /// Each value equals the index of its description in FileFiltering.FileFilters, so reordering
    /// either list without the other breaks the mapping between them.
    /// </summary>
    [Serializable]
    public enum FilterIndices : int
    {
        ALL_SUPPORTED_IMAGES = 0,
        STANDARD_IMAGE_FORMATS = 1,
        PNG_FILES = 2,
        JPEG_FILES = 3,
        BITMAP_FILES = 4,
        TIF_FILES = 5,
        MEDIA_FILES = 6,
        DOC_FILES = 7,
        EXE_FILES = 8,
        ZIP_FILES = 9,
        OPTICAL_PACKS = 10,
        ALL_FILES = 11
    };

    /// <summary>
    /// A simple class for managing file filtering for the common dialog SaveFileDialog
    /// and OpenFileDialog
    /// </summary>
    public class FileFiltering
    {
        /// <summary>
        /// Holds the twelve descriptions in FilterIndices order; it is filled once in the
        /// constructor and exposed through FileFilters.
        /// </summary>
        private StringCollection gFileFilters;

        public FileFiltering()
        {
            this.gFileFilters = new StringCollection();

            // The order here must match FilterIndices: the first string is index 0
            // (ALL_SUPPORTED_IMAGES) and the last is index 11 (ALL_FILES).
            this.gFileFilters.AddRange(new string[] {
                "All supported image formats (*.bmp, *.gif, *.ico, *.jpg, *.png, *.tif)",
                "Standard Image formats (*.bmp, *.jpg, *.png, *.tif)",
                "Png files (*.png)",
                "Jpeg files (*.jpg, *.jpeg)",
                "Bitmap files (*.bmp)",
                "Tif files (*.tif)",
                "Media files (*.avi, *.mpg, *.mpeg, *.mov, *.vob, *.wmv, *.wav)",
                "Document files (*.doc, *.rtf, *.txt, *.pdf, *.odt, *.html, *.xml, *.hlp, *.chm, etc...)",
                "Executable files (*.exe, *.bat, *.msi, *.lnk, *.dll, *.ocx, *.cmd, etc...)",
                "Compressed archive files (*.zip, *.rar, *.tar, *.iso, *.bz, etc...)",
                "Optical disc images (*.iso, *.img, *.nrg, *.daa, *.vcd, *.raw, *.cue, *.nrg, *.mds, *.mdf, etc...)",
                "All files (*.*)"});
        }

        /// <summary>
        /// Returns the field's own collection object, so a caller that adds or removes entries
        /// shifts the index-to-filter mapping used by FileShouldBeFiltered.
        /// </summary>
        public StringCollection FileFilters
        {
            get { return gFileFilters;  }
        }

        /// <summary>
        /// Determine if a file with 'ext'extension should be filtered or not.
        /// </summary>
        /// <param name="filterIndex">The index of a filter in the Filter property</param>
        /// <returns>true if the indexed file should be filtered, false otherwise.</returns>
        public bool FileShouldBeFiltered(String ext, FilterIndices filterIndex)
        {
            // Defaults to filtered, so any index not handled by a branch below, including a value
            // outside the enum, leaves the file hidden.
            bool retval = true;
            // Lower-casing makes every keyword check case-insensitive, so "JPG" and ".Jpg" both
            // match "jpg"; a null extension throws here.
            String tempExt = ext.ToLower();

            // ALL_FILES keeps every extension without inspecting it.
            if (filterIndex == FilterIndices.ALL_FILES)
                retval = false;
            else if (filterIndex == FilterIndices.ALL_SUPPORTED_IMAGES)
            {
                // Matching is by substring, so an extension with a leading dot or extra letters
                // still matches: ".jpg" and "jpgx" both contain "jpg" and are kept.
                if (tempExt.Contains("jpg") ||
                     tempExt.Contains("png") ||
                     tempExt.Contains("bmp") ||
                     tempExt.Contains("gif") ||
                     tempExt.Contains("tif") ||
                     tempExt.Contains("jpeg") ||
                     tempExt.Contains("ico"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.STANDARD_IMAGE_FORMATS)
            {
                if (tempExt.Contains("jpg") ||
                     tempExt.Contains("png") ||
                     tempExt.Contains("bmp") ||
                     tempExt.Contains("tif") ||
                     tempExt.Contains("jpeg"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.PNG_FILES)
            {
                if (tempExt.Contains("png"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.JPEG_FILES)
            {
                if (tempExt.Contains("jpg") ||
                     tempExt.Contains("jpeg"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.BITMAP_FILES)
            {
                if (tempExt.Contains("bmp"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.TIF_FILES)
            {
                // Because "tiff" contains "tif", the first test alone already accepts both
                // spellings.
                if (tempExt.Contains("tif") || tempExt.Contains("tiff"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.MEDIA_FILES)
            {
                if (tempExt.Contains("avi") ||
                     tempExt.Contains("mpg") ||
                     tempExt.Contains("mpeg") ||
                     tempExt.Contains("mov") ||
                     tempExt.Contains("vob") ||
                     tempExt.Contains("wmv") ||
                     tempExt.Contains("wav"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.DOC_FILES)
            {
                if (tempExt.Contains("txt") ||
                     tempExt.Contains("doc") ||
                     tempExt.Contains("rtf") ||
                     tempExt.Contains("pdf") ||
                     tempExt.Contains("odt") ||
                     tempExt.Contains("html") ||
                     tempExt.Contains("xml") ||
                     tempExt.Contains("log") ||
                     tempExt.Contains("hlp") ||
                     tempExt.Contains("xsl") ||
                     tempExt.Contains("chm"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.EXE_FILES)
            {
                // The "com" keyword matches any extension containing those three letters, not only
                // ".com".
                if (tempExt.Contains("exe") ||
                     tempExt.Contains("bat") ||
                     tempExt.Contains("com") ||
                     tempExt.Contains("msi") ||
                     tempExt.Contains("lnk") ||
                     tempExt.Contains("ocx") ||
                     tempExt.Contains("cmd") ||
                     tempExt.Contains("dll"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.ZIP_FILES)
            {
                // "msi" is accepted here as well as under EXE_FILES, so an installer passes either
                // filter.
                if (tempExt.Contains("zip") ||
                     tempExt.Contains("rar") ||
                     tempExt.Contains("msi") ||
                     tempExt.Contains("cab") ||
                     tempExt.Contains("tar") ||
                     tempExt.Contains("bz"))
                    retval = false;
            }
            else if (filterIndex == FilterIndices.OPTICAL_PACKS)
            {
                // Every keyword here is a substring test except "gi", which must equal the whole
                // lower-cased extension; ".gi" with its dot therefore does not pass that test.
                if (tempExt.Contains("iso") ||
                     tempExt.Contains("img") ||
                     tempExt.Contains("bin") ||
                     tempExt.Contains("mds") ||
                     tempExt.Equals("gi") ||
                     tempExt.Contains("cue") ||
                     tempExt.Contains("raw") ||
                     tempExt.Contains("daa") ||
                     tempExt.Contains("mdf") ||
                     tempExt.Contains("nrg") ||
                     tempExt.Contains("vcd"))
                    retval = false;

            }

            // false means the file is shown under the chosen filter; true means it is hidden.
            return retval;
        }
    }
}
