using System;

namespace ImgWindow
{
    /// <summary>
    /// Reports how many images the viewer still holds after one is closed.
    /// </summary>
    public enum ImageCloseState
    {
        ControlIsEmpty,
        ControlHasOneImage,
        ControlHasMultipleImages
    };
    public delegate void ImageReplaceEventHandler(imgWnd iControl, Guid oldImageIdentifier, string oldImageFileName);
    /// <summary>
    /// Old and new top image are passed by both file name and Guid. imageCount is the number of
    /// images that are left.
    /// </summary>
    public delegate void ImageClosedEventHandler(imgWnd iControl, ImageCloseState imagesStatus,
        string newTopFileName, string oldTopFileName, Guid newTopIdentifier, Guid oldImageIdentifier, int imageCount,
        bool topImageIsUnsavedImage);
    public delegate void SimpleNotification();
}




/*       ImageCloseState imagesStatus - this should be self exaplantory
         string newTopFileName -  file name of the new image that has been selected by the imgWnd control <br />
         string oldTopFileName -  file name of the image that was closed 
         Guid newTopIdentifier - Identifier of the top image in the internal list of the imgWnd control
         Guid oldImageIndentifier - the Identifier of the image that was closed
         int imageCount - the number of images left within the internal list of the iChHandler object
    */
