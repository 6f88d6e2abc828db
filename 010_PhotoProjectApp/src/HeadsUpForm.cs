using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoProjectApp
{
    /// <summary>
    /// The floating heads-up toolbar: a button for each command, raised as its own event; a double
    /// click on the bar brings the tool panel back.
    /// </summary>
    public class HeadsUpForm : Form
    {
        public event HUDControlClickedDlg HudDoubleClicked, HudNextBtnClicked, HudHideStatBarBtnClicked, HudPrevBtnClicked,
            HudZoomInBtnClicked, HudZoomOutBtnClicked, HudToHeightBtnClicked, HudToWidthBtnClicked, HudOpenFileBtnClicked,
            HudBestFitBtnClicked, HudOneToOneBtnClicked, HudDeleteBtnClicked, HudMarkFileBtnClicked, HudToggleScrollBarsBtnClicked;
        public event HudLocationChangedDlg HudLocationChanged;

        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();

        public HeadsUpForm()
        {
            Text = "Image Window";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttons.AutoSize = true;
            buttons.FlowDirection = FlowDirection.TopDown;
            buttons.DoubleClick += (s, e) => Raise(HudDoubleClicked);
            Controls.Add(buttons);
            AddButton("Open", () => Raise(HudOpenFileBtnClicked));
            AddButton("Previous", () => Raise(HudPrevBtnClicked));
            AddButton("Next", () => Raise(HudNextBtnClicked));
            AddButton("Zoom in", () => Raise(HudZoomInBtnClicked));
            AddButton("Zoom out", () => Raise(HudZoomOutBtnClicked));
            AddButton("Best fit", () => Raise(HudBestFitBtnClicked));
            AddButton("1:1", () => Raise(HudOneToOneBtnClicked));
            AddButton("To width", () => Raise(HudToWidthBtnClicked));
            AddButton("To height", () => Raise(HudToHeightBtnClicked));
            AddButton("Scroll bars", () => Raise(HudToggleScrollBarsBtnClicked));
            AddButton("Status bar", () => Raise(HudHideStatBarBtnClicked));
            AddButton("Mark", () => Raise(HudMarkFileBtnClicked));
            AddButton("Delete", () => Raise(HudDeleteBtnClicked));
        }

        private void AddButton(string text, Action click)
        {
            Button b = new Button { Text = text, Width = 80 };
            b.Click += (s, e) => click();
            buttons.Controls.Add(b);
        }

        private static void Raise(HUDControlClickedDlg handler)
        {
            if (handler != null) handler();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            Raise(HudDoubleClicked);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (HudLocationChanged != null) HudLocationChanged(Location);
        }
    }
}
