/*
 * Builds an always-on-top tool window holding a vertical column of thirteen buttons and turns each
 * user action into an event for its owner to handle. Button clicks are mapped by caption to one
 * parameterless event each. Double clicks on either the panel or the form raise the same event.
 * Every move of the window reports the new location.
 */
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

        private FlowLayoutPanel buttons = new FlowLayoutPanel();

        public HeadsUpForm()
        {
            Text = "Image Window";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            // Manual placement keeps whatever Location the caller assigns before showing the form.
            StartPosition = FormStartPosition.Manual;
            // Together with the panel's AutoSize, this makes the window grow or shrink to fit the
            // button column instead of keeping a fixed size.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttons.AutoSize = true;
            buttons.FlowDirection = FlowDirection.TopDown;
            // Double clicks landing on the panel reach the panel rather than the form, so both
            // this handler and OnDoubleClick raise the same event.
            buttons.DoubleClick += new EventHandler(Buttons_DoubleClick);
            Controls.Add(buttons);
            // Each caption here must match a case in Button_Click exactly, since clicks are
            // dispatched by text.
            foreach (string text in new string[] { "Open", "Previous", "Next", "Zoom in", "Zoom out", "Best fit", "1:1",
                "To width", "To height", "Scroll bars", "Status bar", "Mark", "Delete" })
            {
                Button b = new Button();
                b.Text = text;
                b.Width = 80;
                b.Click += new EventHandler(Button_Click);
                buttons.Controls.Add(b);
            }
        }

        private void Buttons_DoubleClick(object sender, EventArgs e)
        {
            Raise(HudDoubleClicked);
        }

        // each button raises the event of its caption
        private void Button_Click(object sender, EventArgs e)
        {
            // A caption with no matching case falls through without a default and raises nothing.
            switch (((Button)sender).Text)
            {
                case "Open": Raise(HudOpenFileBtnClicked); break;
                case "Previous": Raise(HudPrevBtnClicked); break;
                case "Next": Raise(HudNextBtnClicked); break;
                case "Zoom in": Raise(HudZoomInBtnClicked); break;
                case "Zoom out": Raise(HudZoomOutBtnClicked); break;
                case "Best fit": Raise(HudBestFitBtnClicked); break;
                case "1:1": Raise(HudOneToOneBtnClicked); break;
                case "To width": Raise(HudToWidthBtnClicked); break;
                case "To height": Raise(HudToHeightBtnClicked); break;
                case "Scroll bars": Raise(HudToggleScrollBarsBtnClicked); break;
                case "Status bar": Raise(HudHideStatBarBtnClicked); break;
                case "Mark": Raise(HudMarkFileBtnClicked); break;
                case "Delete": Raise(HudDeleteBtnClicked); break;
            }
        }

        /// <summary>
        /// The delegate is read once into the parameter; a null value means no subscribers and is
        /// skipped.
        /// </summary>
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
            // Reports the new position after the base class has raised LocationChanged.
            if (HudLocationChanged != null) HudLocationChanged(Location);
        }
    }
}
