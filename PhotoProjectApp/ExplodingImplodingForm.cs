/*
 * Animates a borderless custom form so that it grows from a small square at one point into its
 * final size, position and opacity, and later shrinks it back and closes it. The constructor
 * stores the endpoints, works out per-tick increments through CalculateExpansionSteps, and reduces
 * the form to a translucent 33 by 33 pixel box holding hidden OK and Cancel buttons. Explode shows
 * the form and starts one timer. Each tick runs BigBangTime_Tick until width, X position and
 * opacity all reach their targets, and then it lays out the buttons and attaches the FormOK and
 * FormCancel handlers. Implode moves the same timer over to Implosion_Tick, which reverses the
 * motion and collapses the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoProjectApp
{
    public class ExplodingImplodingForm
    {
        /// <summary>
        /// One timer drives both phases; Implode swaps its Tick handler instead of creating a
        /// second timer, so the interval set in the constructor also paces the implosion.
        /// </summary>
        private Timer BigBangTime;
        private MyLibrary.CustomForm BlowupForm;
        /// <summary>
        /// Growth per tick, kept fractional here; BigBangTime_Tick adds it to the integer size and
        /// truncates the sum to whole pixels.
        /// </summary>
        private SizeF gResizeIncrement;
        /// <summary>
        /// Movement per tick, built from absolute distances, so both parts are zero or positive and
        /// the form only moves right and down while exploding.
        /// </summary>
        private Point gMotionIncrement;
        private float gOpacityChangeInc;
        private Point gStartFrom;
        private Point gFinishAt;
        private Size gFinalSize;
        private float gFinalOpacity;
        private string gTitlebarText;
        /// <summary>
        /// These handlers are attached to the buttons only when the explosion finishes, through
        /// their Invoke methods, so FormOK and FormCancel must be set before that tick or creating
        /// the delegate fails.
        /// </summary>
        private EventHandler gOKBtnHandler;
        private EventHandler gCancelBtnHandler;

        public ExplodingImplodingForm(MyLibrary.CustomForm formToBlow, Point explodeFrom, Point explodeTo, Size finalSize, int animationSteps, float finalOpacity)
        {
            BigBangTime = new Timer();
            BigBangTime.Tick += new EventHandler(BigBangTime_Tick);
            // Spreads the animation over about half a second, for example 20 steps gives 25 ms,
            // while 100 steps gives 5 ms and is raised to the 10 ms floor below.
            BigBangTime.Interval = (int)(500.0f/(float)animationSteps);
            if (BigBangTime.Interval < 10)
                BigBangTime.Interval = 10;
            gStartFrom = explodeFrom;
            gFinishAt = explodeTo;
            gFinalSize = finalSize;
            gFinalOpacity = finalOpacity;
            // This must run after the four fields above are set, because the increments are
            // computed from gStartFrom, gFinishAt, gFinalSize and gFinalOpacity.
            CalculateExpansionSteps(animationSteps);
            BlowupForm = formToBlow;
            // The caption is saved because the text is cleared during the animation and put back
            // in BigBangTime_Tick when it completes.
            gTitlebarText = BlowupForm.Text;
            BlowupForm.Opacity = 0.33;
            BlowupForm.FormBorderStyle = FormBorderStyle.None;
            BlowupForm.ControlBox = false;
            BlowupForm.Text = string.Empty;
            BlowupForm.Size = new Size(33, 33);
            // Manual start position makes Show honour the Location set next instead of letting
            // Windows place the form.
            BlowupForm.StartPosition = FormStartPosition.Manual;
            BlowupForm.Location = explodeFrom;
            BlowupForm.TopMost = true;
            Button anOKButton = new Button();
            BlowupForm.Controls.Add(anOKButton);
            anOKButton.Visible = false;
            anOKButton.DialogResult = DialogResult.OK;
            anOKButton.Text = "OK";
            // Both buttons start hidden at a negative offset; their size and real place are set
            // only once the explosion completes.
            anOKButton.Location = new Point(-66, -23);
            anOKButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            anOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Registering the buttons as AcceptButton and CancelButton makes Enter and Escape
            // click them once they are visible.
            BlowupForm.AcceptButton = anOKButton;
            Button aCancelButton = new Button();
            BlowupForm.Controls.Add(aCancelButton);
            BlowupForm.CancelButton = aCancelButton;
            aCancelButton.Visible = false;
            aCancelButton.DialogResult = DialogResult.OK;
            aCancelButton.Text = "Cancel";
            aCancelButton.Location = new Point(-66, -23);
            aCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }
        public EventHandler FormOK
        {
            get
            {
                return gOKBtnHandler;
            }
            set
            {
                gOKBtnHandler = value;
            }
        }
        public EventHandler FormCancel
        {
            get
            {
                return gCancelBtnHandler;
            }
            set
            {
                gCancelBtnHandler = value;
            }
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            BlowupForm.Close();
        }
        public void CloseForm()
        {
            BlowupForm.Close();
        }
        /// <summary>
        /// Show comes before Start, so the first tick already finds the small form on screen.
        /// </summary>
        public void Explode()
        {
            BlowupForm.Show();
            BigBangTime.Start();
        }
        /// <summary>
        /// Each tick grows the width toward gFinalSize, moves the form while its X is left of the
        /// target, and raises opacity. The final block runs once, on the first tick where all three
        /// have reached their targets.
        /// </summary>
        private void BigBangTime_Tick(object sender, EventArgs e)
        {
            //increment the Form size
            if (BlowupForm.Width < gFinalSize.Width)
                BlowupForm.Size = new Size((int)(BlowupForm.Size.Width + gResizeIncrement.Width),
                    (int)(BlowupForm.Size.Height + gResizeIncrement.Height));
            //monitor location
            if (BlowupForm.Location.X < gFinishAt.X)
                BlowupForm.Location = new Point((int)(BlowupForm.Location.X + gMotionIncrement.X),
                    (int)(BlowupForm.Location.Y + gMotionIncrement.Y));
            // Pumping messages here lets the form repaint after each size and position change.
            Application.DoEvents();
            if (BlowupForm.Opacity < gFinalOpacity)
                BlowupForm.Opacity += gOpacityChangeInc;
            //if size reaches final, stop the timer
            if (BlowupForm.Size.Width >= gFinalSize.Width)
            {
                // Y is never checked, so completion depends only on width, X and opacity.
                if (BlowupForm.Location.X >= gFinishAt.X)
                {
                    if (BlowupForm.Opacity >= gFinalOpacity)
                    {
                        BigBangTime.Stop();
                        foreach (Control c in BlowupForm.Controls)
                        {
                            // Controls are recognised as buttons by their type name, and the OK
                            // and Cancel buttons are told apart by their Text.
                            Button aBtn = (c.GetType().ToString().Contains("Button")) ? (Button)c : null;
                            if (aBtn != null)
                            {
                                aBtn.Size = new Size(66, 25);
                                if (aBtn.Text.Contains("OK"))
                                {
                                    // With 66 pixel buttons on a 400 by 300 form, OK lands at
                                    // (250, 267) and Cancel at (326, 267), leaving a 10 pixel gap
                                    // between them and an 8 pixel margin to the edges.
                                    aBtn.Location = new Point(BlowupForm.Width - (18 + 2 * aBtn.Width),
                                        BlowupForm.Height - (8 + aBtn.Height));
                                    aBtn.Click += new EventHandler(gOKBtnHandler.Invoke);
                                }
                                else if (aBtn.Text.Contains("Cancel"))
                                {
                                    aBtn.Location = new Point(BlowupForm.Width - (8 + aBtn.Width),
                                        BlowupForm.Height - (8 + aBtn.Height));
                                    aBtn.Click += new EventHandler(gCancelBtnHandler.Invoke);
                                }
                                aBtn.Visible = true;
                            }
                        }
                        Application.DoEvents();
                        BlowupForm.Text = gTitlebarText;
                        BlowupForm.Opacity = gFinalOpacity;
                        // Size and opacity are snapped to the exact targets because the truncated
                        // per-tick steps can stop past or short of them.
                        BlowupForm.Width = gFinalSize.Width;
                        BlowupForm.Height = gFinalSize.Height;
                        BlowupForm.FormBorderStyle = FormBorderStyle.None;
                        // The caption and dotted border are drawn once through CreateGraphics, so
                        // the next full repaint of the form does not redraw them.
                        System.Drawing.Graphics g = BlowupForm.CreateGraphics();
                        g.Clear(BlowupForm.BackColor);
                        BlowupForm.AutoPaintBackground = false;
                        g.DrawString(gTitlebarText, BlowupForm.Font, Brushes.Black, new PointF(0, 0));
                        System.Drawing.Pen p = new Pen(Color.DarkGray, 1f);
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        g.DrawRectangle(p, new Rectangle(0, 0, BlowupForm.Width - 1, BlowupForm.Height - 1));
                        Application.DoEvents();
                        p.Dispose();
                        g.Dispose();
                        Application.DoEvents();
                        BlowupForm.AutoPaintBackground = true;

                    }
                }
            }
        }
        /// <summary>
        /// The explosion handler is removed first, so the timer runs only Implosion_Tick from here
        /// on.
        /// </summary>
        public void Implode()
        {
            BigBangTime.Tick -= new EventHandler(this.BigBangTime_Tick);
            BigBangTime.Tick += new EventHandler(this.Implosion_Tick);
            BigBangTime.Start();
        }
        private void Implosion_Tick(object sender, EventArgs e)
        {
            if (BlowupForm == null)
            {
                return;
            }
            // The form moves back by the same increment it moved out by, as long as its X is not
            // left of the starting point.
            if (BlowupForm.Location.X >= gStartFrom.X)
                BlowupForm.Location = new Point((int)(BlowupForm.Location.X - gMotionIncrement.X),
                    (int)(BlowupForm.Location.Y - gMotionIncrement.Y));
            // The collapse starts once X is within 33 pixels of the start, the size of the box the
            // explosion began from.
            if (BlowupForm.Location.X <= gStartFrom.X + 33)
            {
                BigBangTime.Stop();
                BlowupForm.BackColor = Color.PaleGoldenrod;
                // Opacity rises in 0.001 steps, at most 660 of them, and is then set to exactly
                // 0.66.
                for (int i = 0; i < 660; i++)
                {
                    if (BlowupForm.Opacity < 0.66)
                        BlowupForm.Opacity += .001;
                }
                BlowupForm.Opacity = 0.66;
                int tempWidth = BlowupForm.Width;
                foreach (Control c in BlowupForm.Controls)
                {
                    c.Visible = false;
                }
                // The longer side shrinks 2 pixels per pass. For example, 400 by 300 loses width
                // for 50 passes to 300 by 300, and after that both sides shrink. The 3 times width
                // bound caps the number of passes.
                for (int i = 0; i < (tempWidth * 3); i++)
                {
                    if (BlowupForm.Width > BlowupForm.Height)
                    {
                        BlowupForm.Size = new Size(BlowupForm.Width - 2, BlowupForm.Height);
                    }
                    else if (BlowupForm.Height > BlowupForm.Width)
                    {
                        BlowupForm.Size = new Size(BlowupForm.Width, BlowupForm.Height - 2);
                        // Each 2 pixels of height removed moves the top down 1 pixel, so the form
                        // collapses toward its vertical centre.
                        BlowupForm.Location = new Point(BlowupForm.Location.X, BlowupForm.Location.Y + 1);
                    }
                    else
                    {
                        BlowupForm.Size = new Size(BlowupForm.Width - 2, BlowupForm.Height - 2);
                        BlowupForm.Location = new Point(BlowupForm.Location.X, BlowupForm.Location.Y + 1);
                    }
                    // The loop stops as soon as either side is 4 pixels or less, and then the form
                    // is closed.
                    if (BlowupForm.Width <= 4 || BlowupForm.Height <= 4)
                        break;
                }
                BlowupForm.Close();
            }
        }

        /// <summary>
        /// Example: from (100,100) to (400,250) in 20 steps with a 416 by 316 final size and 0.9
        /// opacity gives motion (15,7), growth (20,15) and an opacity step of 0.0425.
        /// </summary>
        public void CalculateExpansionSteps(int AnimationSteps)
        {
            Point distanceToTravel;
            SizeF deltaSize;
            distanceToTravel = new Point(System.Math.Abs(gStartFrom.X - gFinishAt.X),
                System.Math.Abs(gStartFrom.Y - gFinishAt.Y));
            // Growth is measured from 16 pixels, not from the 33 pixel starting box.
            deltaSize = new Size(System.Math.Abs(16 - gFinalSize.Width),
                System.Math.Abs(16 - gFinalSize.Height));
            // Any horizontal distance gives an X step of at least 1, so the X target can always be
            // reached; the Y step can truncate to 0.
            gMotionIncrement = new Point(System.Math.Max(distanceToTravel.X > 0 ? 1 : 0, (int)((float)distanceToTravel.X / (float)AnimationSteps)),
                (int)((float)distanceToTravel.Y / (float)AnimationSteps));
            gResizeIncrement = new SizeF((float)deltaSize.Width / (float)AnimationSteps,
                (float)deltaSize.Height / (float)AnimationSteps);
            // Opacity steps cover the range from 0.05 up to the target in AnimationSteps ticks.
            gOpacityChangeInc = (gFinalOpacity-0.05f) / (float)AnimationSteps;
        }
    }
}
