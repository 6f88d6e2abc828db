// Stand-in for the media player panel. Playing video and ripping its frames needs a media engine
// that this machine lacks, so this panel plays nothing and rips no frames: it shows the media
// file's name where the picture would be, and a rip answers noMediaEngine. Its buttons stand for
// the player's own controls and raise the events a player raises from them (Fit, Repeat,
// Continuous, Docking, Rip frames, Exit). The sizing and full-screen work of InsPanel, which it
// derives from, runs for real.
using System;
using System.Drawing;
using System.Windows.Forms;
using MyLibrary;

namespace MediaControl
{
    public delegate void SimpleNotification(object sender);

    public class mediaControl : InsertablePanel.InsPanel
    {
        public enum AdvanceMode { frames }
        public enum RipResult { goodToGo, goodToGoEof, noMediaEngine }
        public enum RipMetrics { seconds, frames }

        public struct RipSequence
        {
            public int FramesRipped;
            public RipResult RipReport;
            public Bitmap[] RippedBitmaps;
        }

        public event EventHandler OnExitCmd;
        public event SimpleNotification NewInitialFolder, UIEventToggleFit, UIEventToggleRepeat,
            UIEventToggleContinuousPlay, UIEventDockingChanged, RippedFrameNotify, UIEventRipVideoFrames;

        private Label gMediaNameLabel = new Label();
        private bool gAutoRepeat;
        private bool gContinousPlayMode;
        private bool gFitToScreen;
        private string gInitialFolder;

        public bool AutoRepeat
        {
            get { return gAutoRepeat; }
            set { gAutoRepeat = value; }
        }

        public bool ContinousPlayMode
        {
            get { return gContinousPlayMode; }
            set { gContinousPlayMode = value; }
        }

        public bool FitToScreen
        {
            get { return gFitToScreen; }
            set { gFitToScreen = value; }
        }

        public string InitialFolder
        {
            get { return gInitialFolder; }
            set { gInitialFolder = value; }
        }

        public mediaControl()
        {
            Height = 32;
            // docked right one after another, so the first added is the rightmost
            AddButton("Exit", new EventHandler(ExitBtn_Click));
            AddButton("Rip frames", new EventHandler(RipFramesBtn_Click));
            AddButton("Docking", new EventHandler(DockingBtn_Click));
            AddButton("Continuous", new EventHandler(ContinuousBtn_Click));
            AddButton("Repeat", new EventHandler(RepeatBtn_Click));
            AddButton("Fit", new EventHandler(FitBtn_Click));
            gMediaNameLabel.Dock = DockStyle.Fill;
            gMediaNameLabel.TextAlign = ContentAlignment.MiddleCenter;
            gMediaNameLabel.ForeColor = Color.White;
        }

        private void AddButton(string text, EventHandler click)
        {
            Button btn = new Button();
            btn.Text = text;
            btn.Dock = DockStyle.Right;
            btn.Click += click;
            Controls.Add(btn);
        }

        private void ExitBtn_Click(object sender, EventArgs e)
        {
            if (OnExitCmd != null) OnExitCmd(this, e);
        }

        private void FitBtn_Click(object sender, EventArgs e)
        {
            gFitToScreen = !gFitToScreen;
            if (UIEventToggleFit != null) UIEventToggleFit(this);
        }

        private void RepeatBtn_Click(object sender, EventArgs e)
        {
            gAutoRepeat = !gAutoRepeat;
            if (UIEventToggleRepeat != null) UIEventToggleRepeat(this);
        }

        private void ContinuousBtn_Click(object sender, EventArgs e)
        {
            gContinousPlayMode = !gContinousPlayMode;
            if (UIEventToggleContinuousPlay != null) UIEventToggleContinuousPlay(this);
        }

        // the tool bar moves to the other edge of the window
        private void DockingBtn_Click(object sender, EventArgs e)
        {
            if (Dock == DockStyle.Bottom)
                Dock = DockStyle.Top;
            else
                Dock = DockStyle.Bottom;
            if (UIEventDockingChanged != null) UIEventDockingChanged(this);
        }

        private void RipFramesBtn_Click(object sender, EventArgs e)
        {
            if (UIEventRipVideoFrames != null) UIEventRipVideoFrames(this);
        }

        public override void InitializeDisplay(Form MainForm, ScrollableControl BackgroundPane)
        {
            base.InitializeDisplay(MainForm, BackgroundPane);
            gMediaDisplayPanel.Controls.Add(gMediaNameLabel);
        }

        public void SetMediaFile(string path, bool showName)
        {
            if (showName)
                gMediaNameLabel.Text = System.IO.Path.GetFileName(path);
            else
                gMediaNameLabel.Text = "";
        }

        public void StartPlayer() { }
        public void Pause() { }
        public void ReturnToStart() { }
        public void ResetMediaFile() { }

        // no engine: the format and quality a rip would use are not kept
        public void SetRipToDiskImageFormat(Utility.ImageFileType format) { }
        public void SetJpegFormatQuality(int quality) { }

        // no engine, so no frame is written
        public void RipToDisk(string folder, int count, RipMetrics metrics) { }

        public RipSequence RipVideoSequence(int count, AdvanceMode mode)
        {
            RipSequence rs = new RipSequence();
            rs.RipReport = RipResult.noMediaEngine;
            rs.RippedBitmaps = new Bitmap[0];
            return rs;
        }
    }
}
