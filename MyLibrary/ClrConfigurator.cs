/*
 * Builds a colour-adjustment panel whose twelve sliders drive four engines, each fed three slider
 * values: red, green and blue go to CorrectRGB; gamma, contrast and brightness to CorrectGCB; hue,
 * saturation and lightness to ChgHSL; shadows, highlights and mid-tones to CRangeChg.
 * SetOriginalImage stores a reduced image, and every slider change reruns ApplyAllChanges on it to
 * refresh the preview. The host can call ApplyAllChanges itself on a full image, and it listens
 * for AcceptChanges and QuitDiscard, which the buttons raise without touching any image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyLibrary
{
    /// <summary>
    /// The Color LAB: sliders for the colour engines of this part (red, green, blue; gamma,
    /// contrast, brightness; hue, saturation, lightness; shadows, highlights, mid-tones) over a
    /// preview of the original image. The engines run in that order through a ProcessQueue.
    /// </summary>
    public class ClrConfigurator : UserControl
    {
        /// <summary>
        /// Raised by Quit and Accept with this control as sender; nothing is applied or reset here,
        /// so the handler decides what happens to the image.
        /// </summary>
        public event EventHandler QuitDiscard;
        public event EventHandler AcceptChanges;

        private TrackBar red, green, blue, gamma, contrast, bright, hue, sat, light, shadows, highlights, midtones;
        private PictureBox preview = new PictureBox();
        /// <summary>
        /// The reduced image that every preview is rebuilt from; it stays null until
        /// SetOriginalImage is called.
        /// </summary>
        private Bitmap gPreviewSource;

        public ClrConfigurator()
        {
            FlowLayoutPanel sliders = new FlowLayoutPanel();
            sliders.Dock = DockStyle.Left;
            sliders.Width = 250;
            sliders.FlowDirection = FlowDirection.TopDown;
            sliders.WrapContents = false;
            sliders.AutoScroll = true;
            // Each slider runs from minus to plus its range, with 0 meaning no change; hue uses a
            // range of 180 and all the others use 100.
            red = AddSlider(sliders, "Red", 100);
            green = AddSlider(sliders, "Green", 100);
            blue = AddSlider(sliders, "Blue", 100);
            gamma = AddSlider(sliders, "Gamma", 100);
            contrast = AddSlider(sliders, "Contrast", 100);
            bright = AddSlider(sliders, "Brightness", 100);
            hue = AddSlider(sliders, "Hue", 180);
            sat = AddSlider(sliders, "Saturation", 100);
            light = AddSlider(sliders, "Lightness", 100);
            shadows = AddSlider(sliders, "Shadows", 100);
            highlights = AddSlider(sliders, "Highlights", 100);
            midtones = AddSlider(sliders, "Mid-tones", 100);

            // Accept and Quit sit in a row above the sliders, so both show however long the
            // slider column is.
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Top;
            buttons.Height = 32;
            Button acceptBtn = new Button();
            acceptBtn.Text = "Accept";
            acceptBtn.Click += new EventHandler(AcceptBtn_Click);
            Button quitBtn = new Button();
            quitBtn.Text = "Quit";
            quitBtn.Click += new EventHandler(QuitBtn_Click);
            buttons.Controls.Add(acceptBtn);
            buttons.Controls.Add(quitBtn);

            // The preview is added first and docked Fill, so it takes the space left over by the
            // button row and the slider column.
            preview.Dock = DockStyle.Fill;
            preview.SizeMode = PictureBoxSizeMode.Zoom;
            Controls.Add(preview);
            Controls.Add(sliders);
            Controls.Add(buttons);
        }

        private void AcceptBtn_Click(object sender, EventArgs e)
        {
            if (AcceptChanges != null) AcceptChanges(this, e);
        }

        private void QuitBtn_Click(object sender, EventArgs e)
        {
            if (QuitDiscard != null) QuitDiscard(this, e);
        }

        /// <summary>
        /// Adds a label and then its slider to the top-down panel, so each name sits above its bar;
        /// tick spacing is a quarter of the range, 25 for 100 and 45 for 180.
        /// </summary>
        private TrackBar AddSlider(Control panel, string name, int range)
        {
            Label label = new Label();
            label.Text = name;
            label.AutoSize = true;
            panel.Controls.Add(label);
            TrackBar tb = new TrackBar();
            tb.Name = name;
            tb.Minimum = -range;
            tb.Maximum = range;
            tb.TickFrequency = range / 4;
            tb.Width = 220;
            tb.ValueChanged += new EventHandler(Slider_ValueChanged);
            panel.Controls.Add(tb);
            return tb;
        }

        /// <summary>
        /// Every value change, including each step of a drag, rebuilds the whole preview.
        /// </summary>
        private void Slider_ValueChanged(object sender, EventArgs e)
        {
            UpdatePreview();
        }

        public void SetOriginalImage(Bitmap original)
        {
            // the preview works on a copy no larger than 400 pixels across
            Size size = Rect.FindSidesARCorrect((double)original.Width / original.Height,
                new Size(Math.Min(400, original.Width), Math.Min(400, original.Height)));
            // Math.Max keeps both sides at least 1, because a Bitmap cannot have a side of zero.
            gPreviewSource = new Bitmap(original, Math.Max(1, size.Width), Math.Max(1, size.Height));
            UpdatePreview();
        }

        private void UpdatePreview()
        {
            // Slider moves made before any image is set do nothing.
            if (gPreviewSource == null) return;
            Image old = preview.Image;
            preview.Image = ApplyAllChanges(gPreviewSource);
            // The old preview is disposed only after the PictureBox holds the new one, so it is
            // never left showing a disposed image.
            if (old != null) old.Dispose();
        }

        /// <summary>
        /// Returns a new bitmap with every adjustment that is not zero applied; the source stays
        /// as it is.
        /// </summary>
        public Bitmap ApplyAllChanges(Bitmap source)
        {
            Bitmap current = Utility.MakeBitmapCopy(source);
            ProcessQueue queue = new ProcessQueue();
            // An engine is queued only when at least one of its three sliders is off zero; with
            // all twelve at zero the queue stays empty and the starting bitmap is returned as it
            // is.
            if (red.Value != 0 || green.Value != 0 || blue.Value != 0)
                queue.Add("CorrectRGB", Guid.NewGuid(), null);
            if (gamma.Value != 0 || contrast.Value != 0 || bright.Value != 0)
                queue.Add("CorrectGCB", Guid.NewGuid(), null);
            if (hue.Value != 0 || sat.Value != 0 || light.Value != 0)
                queue.Add("ChangeHSL", Guid.NewGuid(), null);
            if (shadows.Value != 0 || highlights.Value != 0 || midtones.Value != 0)
                queue.Add("CRangeChg", Guid.NewGuid(), null);

            while (queue.JobsQueued)
            {
                ProcessQueue.processItem item = queue.NextProcess();
                Bitmap next = null;
                switch (item.ProcName)
                {
                    case "CorrectRGB":
                        // Each engine gets the current bitmap, its three slider values and the
                        // item's Guid, and hands back its result through NewImage.
                        CorrectRGB rgb = new CorrectRGB(current, red.Value, green.Value, blue.Value, item.g);
                        rgb.DoCorrectRGB();
                        next = rgb.NewImage;
                        break;
                    case "CorrectGCB":
                        CorrectGCB gcb = new CorrectGCB(current, gamma.Value, contrast.Value, bright.Value, item.g);
                        gcb.DoCorrectGCB();
                        next = gcb.NewImage;
                        break;
                    case "ChangeHSL":
                        ChgHSL hsl = new ChgHSL(current, hue.Value, sat.Value, light.Value, item.g);
                        hsl.DoChgHSL();
                        next = hsl.NewImage;
                        break;
                    case "CRangeChg":
                        CRangeChg range = new CRangeChg(current, shadows.Value, highlights.Value, midtones.Value, item.g);
                        range.DoCRangeChg();
                        next = range.NewImage;
                        break;
                }
                // The replaced bitmap is disposed at each step, so only the latest one survives;
                // the first step disposes the working bitmap made at the top, never the caller's
                // source. A null result or an unknown name keeps the current bitmap for the next
                // step.
                if (next != null)
                {
                    current.Dispose();
                    current = next;
                }
            }
            return current;
        }
    }
}
