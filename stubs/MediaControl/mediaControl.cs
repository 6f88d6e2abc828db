// Stand-in for the media player panel. Playing video and ripping its frames needs a media engine
// that this machine lacks, so this panel plays nothing and rips no frames: it shows the media
// file's name where the picture would be. The sizing and full-screen work of InsPanel, which it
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

        private readonly Label gMediaNameLabel = new Label();
        private Utility.ImageFileType gRipFormat = Utility.ImageFileType.Bmp;
        private int gJpegQuality = 100;

        public bool AutoRepeat { get; set; }
        public bool ContinousPlayMode { get; set; }
        public bool FitToScreen { get; set; }
        public string InitialFolder { get; set; }

        public mediaControl()
        {
            Height = 32;
            Button exitBtn = new Button { Text = "Exit", Dock = DockStyle.Right };
            exitBtn.Click += (s, e) => { if (OnExitCmd != null) OnExitCmd(this, e); };
            Controls.Add(exitBtn);
            gMediaNameLabel.Dock = DockStyle.Fill;
            gMediaNameLabel.TextAlign = ContentAlignment.MiddleCenter;
            gMediaNameLabel.ForeColor = Color.White;
        }

        public override void InitializeDisplay(Form MainForm, ScrollableControl BackgroundPane)
        {
            base.InitializeDisplay(MainForm, BackgroundPane);
            gMediaDisplayPanel.Controls.Add(gMediaNameLabel);
        }

        public void SetMediaFile(string path, bool showName)
        {
            gMediaNameLabel.Text = showName ? System.IO.Path.GetFileName(path) : "";
        }

        public void StartPlayer() { }
        public void Pause() { }
        public void ReturnToStart() { }
        public void ResetMediaFile() { }

        public void SetRipToDiskImageFormat(Utility.ImageFileType format) { gRipFormat = format; }
        public void SetJpegFormatQuality(int quality) { gJpegQuality = quality; }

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
