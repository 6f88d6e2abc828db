/*
 * Declares shared types with no behaviour of their own: callback signatures for fade completion,
 * HUD clicks and HUD moves, enums for filer, fade and multi-view modes, and a small serializable
 * struct.
 */
using System;
using System.Windows.Forms;

namespace PhotoProjectApp
{
    public delegate void NotifyFadeOutFinishedDGate();

    public delegate void HUDControlClickedDlg();

    public delegate void HudLocationChangedDlg(System.Drawing.Point newLocation);

    public enum FilerMode { Open, Save, SaveAllToFolder, ManageFiles, Undefined }


    public enum FadeStyle
    {
        FadeInAndOut,
        FadeOutAndIn,
        FadeOutOnly,
        FadeInOnly
    }

    public delegate void NotifyFadeInFinishedDGate();

    [Serializable]
    public delegate void ButtonCollectionClickEvent(object sender, string buttonMessage);

    /// <summary>
    /// Pairs a button's text with a message string of the same type as the buttonMessage argument
    /// of ButtonCollectionClickEvent.
    /// </summary>
    [Serializable]
    public struct ButtonStruct
    {
        public string buttonText;
        public string buttonMessage;
    }

    public enum TMultiViewMode
    {
        MultiSelect,
        MRUD
    }

    internal delegate void Arranger();
}
