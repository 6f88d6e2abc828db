/*
 * Sets up the shared filter configuration panel for each image filter menu command, and runs the
 * Gaussian sharpen when its Apply link is clicked. A typical menu handler retitles the
 * CorrelationCfgGB group box and recomputes the size defaults from the active image through
 * CalculateAutoSettings. It then narrows the slider and up-down with SetMinMaxTrax, sets a
 * starting value, and enables, checks or locks the YUV and luminance boxes. Finally it shows the
 * effect-direction hint and rewires the one Apply link so its click runs the matching Do...
 * handler. The g...Default fields are state shared between CalculateAutoSettings and the handlers,
 * so each handler computes them before it assigns FilterSizeUD.Value. CreateApplyLinkLabel has to
 * run before the handlers, because they reach into ApplyCorrelationCtrl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Media; // for Sound

namespace PhotoProjectApp
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds the Apply link, places it in CorrelationCfgGB and keeps it in
        /// ApplyCorrelationCtrl. The menu handlers below clear its click delegates and add their
        /// own, so this must have run before any of them is used.
        /// </summary>
        public void CreateApplyLinkLabel()
        {
            /* make an 'Apply' LinkLabel text for applying the filter */
            ApplyCorrelationCtrl = new ControlInControl();

            ApplyCorrelationCtrl.LinkColor = Color.Red;
            CorrelationCfgGB.Controls.Add(ApplyCorrelationCtrl);
            ApplyCorrelationCtrl.Location = new Point(108, 20);
            ApplyCorrelationCtrl.Size = new Size(47, 26);
            ApplyCorrelationCtrl.Font = new Font("MS Trebuche", 9.25F, FontStyle.Regular);
            ApplyCorrelationCtrl.Text = "Apply";

        }

        /// <summary>
        /// Derives the g...Default filter settings by comparing the image's pixel count with a
        /// 940x660 reference area (620,400 pixels). Sizes meant to grow with the image are
        /// multiplied by ratio and sizes meant to shrink are divided by it. Each result is then
        /// clamped, and several are forced odd. Nothing is returned; callers read the fields
        /// afterwards.
        /// </summary>
        private void CalculateAutoSettings(Size imgSize)
        {

            Size Resolution = new Size(940, 660);  /*default if no auto correlation */
            double monitor_num_pixels = Resolution.Width * Resolution.Height;
            double image_num_pixels = imgSize.Width * imgSize.Height;


            // Example: 1920x1080 is 2,073,600 pixels, so ratio is about 3.342. An image of 640x480
            // is 307,200 pixels, which gives about 0.495, and that value is used as is because it
            // is not above 1.
            double ratio = (double)image_num_pixels / (double)monitor_num_pixels;
            if (ratio > 1)
            {
                // Above 1, the square root turns an area ratio into a linear scale: 3.342 becomes
                // about 1.828. Below 1 no root is taken, so the divisions below push small-image
                // values up until the clamps catch them. For 640x480, 24 / 0.495 ≈ 48 is capped at
                // 32 for the Chineese box size.
                ratio = Math.Sqrt(ratio);
            }

            // Base size, about 3 pixels at the reference area. With 1.828 it is round(5.48) = 5.
            // It is clamped and made odd further down, and the median default is taken from it
            // before it is made odd.
            gOrdConvFSizeDefault = (int)Math.Round(3.0 * ratio, MidpointRounding.AwayFromZero);
            // Shrinks as the image grows: 24 / 1.828 ≈ 13.13 rounds to 13, which lies inside the 8
            // to 32 clamp applied further down.
            gChineeseBoxFSizeDefault = (int)Math.Round(24.0 / ratio, MidpointRounding.AwayFromZero);
            // 45 / 1.828 ≈ 24.6 rounds to 25. The 8 to 64 clamp on the next lines keeps it inside
            // the 8 to 120 range used by Smooth_Click.
            gSmoothFSizeDefault = (int)Math.Round(45.0 / ratio, MidpointRounding.AwayFromZero);
            gSmoothFSizeDefault = (gSmoothFSizeDefault > 64) ? 64 : gSmoothFSizeDefault;
            gSmoothFSizeDefault = (gSmoothFSizeDefault < 8) ? 8 : gSmoothFSizeDefault;
            

            // cRepairRadiusDefault is scaled up with the image and then held between .25 and .33.
            // Repair_Click later shows that as 25 to 33 on its 5 to 100 slider.
            gRepairRadiusDefault = (float)(cRepairRadiusDefault * ratio);
            gRepairRadiusDefault = (gRepairRadiusDefault > .33f) ? .33f : gRepairRadiusDefault;
            gRepairRadiusDefault = (gRepairRadiusDefault < .25f) ? .25f : gRepairRadiusDefault;

            // Clamped to 3 to 25, which keeps it inside the 3 to 66 range of the Gaussian sharpen
            // and blur panels.
            gOrdConvFSizeDefault = (gOrdConvFSizeDefault > 25) ? 25 : gOrdConvFSizeDefault;
            gOrdConvFSizeDefault = (gOrdConvFSizeDefault < 3) ? 3 : gOrdConvFSizeDefault;

            // Takes a third of the base size, truncated: 5 * 0.33 = 1.65 becomes 1. Setting the
            // low bit leaves 1, and the lower clamp lifts it to 3. The low bit raises an even size
            // by one (4 becomes 5), and both clamp bounds are odd, so the result is always odd and
            // within 3 to 11.
            gMedianFSizeDefault = (int)((double)gOrdConvFSizeDefault * 0.33);
            gMedianFSizeDefault |= 1;
            gMedianFSizeDefault = (gMedianFSizeDefault > 11) ? 11 : gMedianFSizeDefault;
            gMedianFSizeDefault = (gMedianFSizeDefault < 3) ? 3 : gMedianFSizeDefault;

            // Setting the low bit makes the base size odd: 24 becomes 25, which is still within
            // the earlier cap. The mean and smart-sharpen defaults below are taken from this odd
            // value.
            gOrdConvFSizeDefault |= 1;

            // The Chineese box default is held to 8 to 32, which fits inside its 8 to 120 slider
            // range.
            if (gChineeseBoxFSizeDefault < 8)
            {
                gChineeseBoxFSizeDefault = 8;
            }
            if (gChineeseBoxFSizeDefault > 32)
            {
                gChineeseBoxFSizeDefault = 32;
            }
            // Three quarters of the odd base size, truncated: 5 gives 3.75, which becomes 3. The
            // value is clamped to 3 to 7 and then made odd, so 4 becomes 5 and 6 becomes 7.
            gMeanFSizeDefault = (int)((float)gOrdConvFSizeDefault * 0.75);
            gMeanFSizeDefault = (gMeanFSizeDefault < 3) ? 3 : gMeanFSizeDefault;
            gMeanFSizeDefault = (gMeanFSizeDefault > 7) ? 7 : gMeanFSizeDefault;
            gMeanFSizeDefault |= 1;

            // Follows the odd base size, capped at 9 and made odd again, so a capped value stays
            // at 9. This fits SmartSharpen_Click's 3 to 15 range.
            gSmartSharpFSizeDefault = gOrdConvFSizeDefault;
            gSmartSharpFSizeDefault = (gSmartSharpFSizeDefault > 9) ? 9 : gSmartSharpFSizeDefault;
            gSmartSharpFSizeDefault |= 1;

            // Divides cChrisGSharpFSizeDefault by ratio, so larger images get smaller values. The
            // result is held to 11 to 21, the low end of the 11 to 120 slider in
            // VariableSharpen_Click.
            gChrisGSharpFSizeDefault = (int)Math.Round(cChrisGSharpFSizeDefault / ratio, MidpointRounding.AwayFromZero);
            gChrisGSharpFSizeDefault = (gChrisGSharpFSizeDefault > 21) ? 21 : gChrisGSharpFSizeDefault;
            gChrisGSharpFSizeDefault = (gChrisGSharpFSizeDefault < 11) ? 11 : gChrisGSharpFSizeDefault;

            // Same 45 / ratio as the smooth size, giving 25 for 1920x1080. It is clamped to 15 to
            // 64 so it fits the 15 to 120 range of VariableSharpen2_Click.
            gStdSharpFSizeDefault = (int)Math.Round(45.0 / ratio, MidpointRounding.AwayFromZero);
            gStdSharpFSizeDefault = (gStdSharpFSizeDefault > 64) ? 64 : gStdSharpFSizeDefault;
            gStdSharpFSizeDefault = (gStdSharpFSizeDefault < 15) ? 15 : gStdSharpFSizeDefault;


            // Truncated rather than rounded: 24 / 1.828 ≈ 13.13 gives 13. The 3 to 32 clamp equals
            // the slider range of both variable 3x3 deinterlace panels.
            gLightDeinterlaceFPowerDefault = (int)(24.0 / ratio);
            gLightDeinterlaceFPowerDefault = (gLightDeinterlaceFPowerDefault > 32) ? 32 : gLightDeinterlaceFPowerDefault;
            gLightDeinterlaceFPowerDefault = (gLightDeinterlaceFPowerDefault < 3) ? 3 : gLightDeinterlaceFPowerDefault;

        }

        /// <summary>
        /// Sets the same bounds on the track bar and the up-down so the two controls agree. When
        /// min equals max, as several callers pass, the control holds a single value. Callers
        /// assign FilterSizeUD.Value only after this call, because NumericUpDown throws when Value
        /// is set outside Minimum to Maximum.
        /// </summary>
        void SetMinMaxTrax(int min, int max)
        {
            /* tighten up the range in the slider bar, every filter algorithm nearly has its own range */
            FilterSizeTrackBar.Minimum = min;
            FilterSizeUD.Minimum = min;

            FilterSizeTrackBar.Maximum = max;
            FilterSizeUD.Maximum = max;

        }

        /// <summary>
        /// Left and Right say which way along the slider makes the filter stronger. Any other
        /// value, NoArrow in this file, shows "fixed" for panels whose size cannot change.
        /// </summary>
        public void ShowDirectionOfIncreasedEffect(effectArrow direction)
        {
            string arrowstring;
            if (direction == effectArrow.Left)
            {
                arrowstring = "<---- effect stronger";
            }
            else if (direction == effectArrow.Right)
            {
                arrowstring = "effect stronger ---->";
            }
            else
            {
                arrowstring = "  fixed  ";
            }

            // The label is created only on the first call, added to CorrelationCfgGB and kept in
            // gDirectionOfEffectLabel; later calls only change its text and show it. Its position
            // is taken from FilterSizeTrackBar at that first call, 18 pixels above the slider, and
            // is not moved again.
            if (gDirectionOfEffectLabel == null)
            {
                gDirectionOfEffectLabel = new Label();
                CorrelationCfgGB.Controls.Add(gDirectionOfEffectLabel);

                gDirectionOfEffectLabel.AutoSize = false;
                gDirectionOfEffectLabel.Size = new System.Drawing.Size(120, 33);
                gDirectionOfEffectLabel.Location = new System.Drawing.Point(16, FilterSizeTrackBar.Location.Y - 18);
                gDirectionOfEffectLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
                gDirectionOfEffectLabel.Font = new Font("Trebuchet MS", 7, System.Drawing.FontStyle.Italic);
                gDirectionOfEffectLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            }
            gDirectionOfEffectLabel.Text = arrowstring;
            gDirectionOfEffectLabel.Visible = true;
        }

        /// <summary>
        /// Edge-enhance panel with a 3 to 15 range. It starts at gSmartSharpFSizeDefault, which is
        /// odd and at most 9, and the arrow points right. This is the only handler here that also
        /// moves the group box, back to gDefFoldoutLocation.
        /// </summary>
        public void SmartSharpen_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Location = gDefFoldoutLocation;
            CorrelationCfgGB.Text = " Enhance Edges ";
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);
            // Defaults are recomputed only when an image window is active. With none open, the
            // g...Default fields keep whatever values they last held.
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }

            SetMinMaxTrax(3, 15);
            FilterSizeUD.Value = gSmartSharpFSizeDefault;

            // these 2 parts are unique to some labels
            UseYUVChk.Checked = true;
            // YUV is checked and then locked, so this filter always runs in YUV. Later handlers
            // enable the box again but leave it checked, unless they clear it as the blend panels
            // do.
            UseYUVChk.Enabled = false;
            LuminaChk.Enabled = true;


            // Clearing first leaves the new handler as the link's only one. Without it, every menu
            // selection would add another handler, and one Apply click would run several filters.
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoSmartSharp_Click;

            // A full collection, then a wait for pending finalizers, then a second collection that
            // reclaims objects released only by those finalizers. Most handlers here end with the
            // same three calls.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }

        /// <summary>
        /// Chineese box panel: a larger size weakens the effect, so the arrow points left. The
        /// default from gChineeseBoxFSizeDefault, 8 to 32, sits within the 8 to 120 range.
        /// </summary>
        public void ChineeseBoxSharp_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Chineese Box Filter ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }

            SetMinMaxTrax(8, 120);
            FilterSizeUD.Value = gChineeseBoxFSizeDefault;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;

            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoChineeseBox_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }
        /// <summary>
        /// Gaussian sharpen uses the odd base size gOrdConvFSizeDefault (3 to 25) on a 3 to 66
        /// range. Its Apply link runs DoUnSharp_Click at the end of this file.
        /// </summary>
        public void UnSharp_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Sharpen (Gaussian) ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }


            SetMinMaxTrax(3, 66);
            FilterSizeUD.Value = gOrdConvFSizeDefault;




            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;


            ShowDirectionOfIncreasedEffect( effectArrow.Right);

            gFilterConfigurator.Visible = true;


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoUnSharp_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }

        /// <summary>
        /// Variable sharpen starts at gChrisGSharpFSizeDefault (11 to 21) on an 11 to 120 range,
        /// with the arrow pointing left.
        /// </summary>
        public void VariableSharpen_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Sharpen (C. Gauss) ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }


            SetMinMaxTrax(11, 120);



            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;

            FilterSizeUD.Value = gChrisGSharpFSizeDefault;

            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoVariableSharp1_Click;


            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }


        /// <summary>
        /// Second variable sharpen starts at gStdSharpFSizeDefault (15 to 64) on a 15 to 120 range,
        /// with the arrow pointing left.
        /// </summary>
        public void VariableSharpen2_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Variable Sharpen Std I ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }


            SetMinMaxTrax(15, 120);
            FilterSizeUD.Value = gStdSharpFSizeDefault;

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoVariableSharp2_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }
        /// <summary>
        /// Fixed-strength sharpen: min and max are both 44, so the slider cannot move. No
        /// image-based defaults are computed, and the hint reads "fixed".
        /// </summary>
        public void SharpLite_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Sharpen a touch ";
            SetMinMaxTrax(44, 44);
            FilterSizeUD.Value = new decimal(44);

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;

            gFilterConfigurator.Visible = true;

            ShowDirectionOfIncreasedEffect(effectArrow.NoArrow);

            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoSharpLite_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }


        /// <summary>
        /// Gaussian blur shares the odd base size and the 3 to 66 range with the Gaussian sharpen,
        /// but its Apply link runs DoGaussianBlur_Click.
        /// </summary>
        public void GaussianBlur_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Blur (Gaussian) ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }



            SetMinMaxTrax(3, 66);
            FilterSizeUD.Value = gOrdConvFSizeDefault;

            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoGaussianBlur_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }

        /// <summary>
        /// Preset blur reuses DoGaussianBlur_Click with the size held at 15, and it computes no
        /// image-based default.
        /// </summary>
        public void Blur_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Blur ";
            SetMinMaxTrax(15, 15);
            FilterSizeUD.Value = new decimal(15);

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            // Luminance-only is switched off for this preset but left enabled, so the user can
            // turn it back on.
            LuminaChk.Checked = false;
            LuminaChk.Enabled = true;

            gFilterConfigurator.Visible = true;

            ShowDirectionOfIncreasedEffect(effectArrow.NoArrow);

            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoGaussianBlur_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }

        public void Repair_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Dissolve noise ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }
            SetMinMaxTrax(5, 100);
            // The slider shows the radius in hundredths. After CalculateAutoSettings the radius
            // lies between .25 and .33, so the first branch applies: .30 shows as 30. A radius
            // above .66 shows 66, and one at or below .05 shows 5, the slider minimum.
            if ((gRepairRadiusDefault <= .66) && (gRepairRadiusDefault > .05))
            {
                FilterSizeUD.Value = (int)(gRepairRadiusDefault * 100.0);
            }
            else if (gRepairRadiusDefault > .66)
            {
                FilterSizeUD.Value = new decimal(66);
            }
            else
            {
                FilterSizeUD.Value = new decimal(5);
            }


            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;


            gFilterConfigurator.Visible = true;

            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoRepair_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }

        /// <summary>
        /// Smooth panel starts at gSmoothFSizeDefault (8 to 64) on an 8 to 120 range, with the
        /// arrow pointing left.
        /// </summary>
        public void Smooth_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Smooth  ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }
            SetMinMaxTrax(8, 120);
            FilterSizeUD.Value = gSmoothFSizeDefault;

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoSmooth_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }

        public void Mean_Click(object sender, EventArgs e)
        {
            // Average panel starts at gMeanFSizeDefault, an odd value from 3 to 7, on a 3 to 25
            // range.
            CorrelationCfgGB.Text = " Average ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }
            SetMinMaxTrax(3, 25);
            FilterSizeUD.Value = gMeanFSizeDefault;

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoMean_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }
        /* filter info from delegates */
        internal void MedianRegular_Click(object sender, EventArgs e)
        {
            // Median panel starts at gMedianFSizeDefault, an odd value from 3 to 11, on a 3 to 25
            // range.
            CorrelationCfgGB.Text = " Median ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }
            SetMinMaxTrax(3, 25);
            FilterSizeUD.Value = gMedianFSizeDefault;

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoMedian_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }
        /* filter info from delegates */
        internal void Conservative_Click(object sender, EventArgs e)
        {

            // Conservative smooth offers only sizes 3 to 5, starting at 3, and computes no
            // image-based default.
            CorrelationCfgGB.Text = " Conservative Smooth ";
            SetMinMaxTrax(3, 5);
            FilterSizeUD.Value = new decimal(3);

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoConservativeSmooth_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();



        }

        /// <summary>
        /// Chooses a brush size from the active image's pixel count with a ladder of thresholds,
        /// where the first match wins. For example, 640x480 (307,200 pixels) gives 4, 1920x1080
        /// (2,073,600) gives 7, and 9 million pixels or more falls through to 12. Returns 0 when no
        /// image window is active.
        /// </summary>
        internal int GetOilPaintBrushDefaultSize()
        {
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd == null)
            {
                return 0;
            }

            /* brush size depends on automatic resolution detection */
            int npixels = ImgWnd.Bitmap.Width * ImgWnd.Bitmap.Height;
            int brushsize = 12;

            if (npixels < 0.25e6)
            {
                 return 3;
            }
            if (npixels < 0.40e6)
            {
                return 4;
            }
            if (npixels < 1.0e6)
            {
                return 5;
            }
            if (npixels < 2e6)
            {
                return 6;
            }
            if (npixels < 3e6)
            {
                return 7;
            }
            if (npixels < 4e6)
            {
                return 8;
            }
            if (npixels < 5e6)
            {
                return 9;
            }
            if (npixels < 7e6)
            {
                // Images from 5 up to just under 7 million pixels get TEMPORARY_PERIOD.
                return TEMPORARY_PERIOD;
            }
            if (npixels < 9e6)
            {
                return 11;
            }

            return brushsize;    
        }
        /* filter info from delegates */
        internal void OilPaint_Click(object sender, EventArgs e)
        {
           
            // Oil painting sets its start from GetOilPaintBrushDefaultSize rather than
            // CalculateAutoSettings.
            CorrelationCfgGB.Text = " Oil Painting ";
            SetMinMaxTrax(3, 25);
            // Math.Max lifts the 0 returned with no active image to 3, the slider minimum.
            // Assigning 0 would fall outside the 3 to 25 range.
            FilterSizeUD.Value = Math.Max(3, GetOilPaintBrushDefaultSize());

            // oil painting filter is always color, never mono
            UseYUVChk.Enabled = false; 
            LuminaChk.Enabled = false;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoOilPaint_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

 
        }

        internal void Jitter_Click(object sender, EventArgs e)
        {
            // Jitter starts at 5 on a 2 to 25 range, and both colour-space options are disabled.
            CorrelationCfgGB.Text = " Jitter ";
            SetMinMaxTrax(2, 25);
            FilterSizeUD.Value = 5;


            UseYUVChk.Enabled = false;  // not enought interest for choice
            LuminaChk.Enabled = false;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);

            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoJitter_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }
        internal void DeinterlaceStd_Click(object sender, EventArgs e)
        {

            // Standard deinterlace runs at a size held at 3, so the hint shows "fixed".
            CorrelationCfgGB.Text = " Deinterlace 3x3 ";
            SetMinMaxTrax(3, 3);
            FilterSizeUD.Value = 3;

            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.NoArrow);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDeinterlaceStd_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }
        internal void Deinterlace3x3Fixed2_Click(object sender, EventArgs e)
        {

            // Stronger 3x3 deinterlace is also held at 3. The difference lies in
            // DoDeinterlace3x3Fixed2_Click.
            CorrelationCfgGB.Text = " Deinterlace 3x3 (Stronger)";
            // internal filter effect is fixed (2)
            SetMinMaxTrax(3, 3);
            FilterSizeUD.Value = 3;

            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.NoArrow);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDeinterlace3x3Fixed2_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }

        internal void Deinterlace5x5_Click(object sender, EventArgs e)
        {
            // 5x5 deinterlace is held at 9. Unlike the other handlers, it does not end with the
            // forced collections.
            CorrelationCfgGB.Text = " Deinterlace 5x5 ";
            SetMinMaxTrax(9, 9);
            FilterSizeUD.Value = 9;
            // inner filter effect is fixed

            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.NoArrow);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDeinterlace5x5_Click;
        }

        internal void Deinterlace5x5Light_Click(object sender, EventArgs e)
        {
            // Lighter 5x5 deinterlace starts at 18 on a 5 to 27 range, with the arrow pointing
            // left.
            CorrelationCfgGB.Text = " Lighter 5x5 ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }


            SetMinMaxTrax(5, 27);
            FilterSizeUD.Value = 18;
            // inner filter effect is fixed

            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDeinterlace5x5Light_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }

        internal void DeinterlaceVariable3x3_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Variable 3x3 ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }

            // gLightDeinterlaceFPowerDefault was clamped to 3 to 32 in CalculateAutoSettings,
            // which is exactly this range.
            SetMinMaxTrax(3, 32);
            FilterSizeUD.Value = gLightDeinterlaceFPowerDefault;

            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDeinterlaceVariable3x3_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


       }

        internal void DeinterlaceVariableLight3x3_Click(object sender, EventArgs e)
        {

            // Lighter variable deinterlace uses the same default and range as the variable 3x3
            // panel, but wires DoDeinterlaceVariableLight3x3_Click.
            CorrelationCfgGB.Text = " Deinterlace 3x3 Lite";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }

            SetMinMaxTrax(3, 32);
            FilterSizeUD.Value = gLightDeinterlaceFPowerDefault;

            UseYUVChk.Enabled = true;
            LuminaChk.Enabled = true;
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Left);


            ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDeinterlaceVariableLight3x3_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        internal void Erode_Click(object sender, EventArgs e)
        {
            CorrelationCfgGB.Text = " Erode ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }


            // Erode starts at 2 on a 1 to 100 range. Luminance-only is cleared and locked, while
            // YUV stays available.
            SetMinMaxTrax(1, 100);
            FilterSizeUD.Value = 2;

            UseYUVChk.Enabled = true;
            LuminaChk.Checked = false;
            LuminaChk.Enabled = false; // color erode only
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoErode_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        internal void Dilate_Click(object sender, EventArgs e)
        {
            // Dilate uses the same settings as erode: it starts at 2 on a 1 to 100 range, with
            // luminance-only cleared and locked.
            CorrelationCfgGB.Text = " Dilate ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }

            SetMinMaxTrax(1, 100);
            FilterSizeUD.Value = 2;

            UseYUVChk.Enabled = true;
            LuminaChk.Checked = false;
            LuminaChk.Enabled = false; // color dilate only
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoDilate_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        internal void CompositeWithOriginal_Click(object sender, EventArgs e)
        {
            // Blend panels start halfway, at 50 on a 1 to 100 range. YUV and luminance-only are
            // both cleared and locked, so the blend runs on plain colour.
            CorrelationCfgGB.Text = " Blend with Original ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }
            SetMinMaxTrax(1, 100);
            FilterSizeUD.Value = 50;


            UseYUVChk.Enabled = false; // only have  color-composite
            UseYUVChk.Checked = false;

            LuminaChk.Checked = false;
            LuminaChk.Enabled = false; //no mono S8 mode
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoCompositeWithOriginal_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        internal void CompositeWithClipBoardImage_Click(object sender, EventArgs e)
        {
            // SetUpBlendWithPickedImage also calls this panel set-up as its base for tab and file
            // blends.
            CorrelationCfgGB.Text = " Blend with Clipboard ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }

            SetMinMaxTrax(1, 100);
            FilterSizeUD.Value = 50;


            UseYUVChk.Enabled = false; // only have  color-composite
            UseYUVChk.Checked = false;

            LuminaChk.Checked = false;
            LuminaChk.Enabled = false; //no mono S8 mode
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);

            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoCompositeToClipboard_Click;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

        }

        internal void CompositeWithLastEdit_Click(object sender, EventArgs e)
        {
            // Blend with the last edit uses the same 50-of-100 start and locked colour options as
            // the other blends.
            CorrelationCfgGB.Text = " Blend with Last Edit ";
            ImgWindow.imgWnd ImgWnd = ActiveImageWindow();
            if (ImgWnd != null)
            {
                Size sz = ImgWnd.Bitmap.Size;
                CalculateAutoSettings(sz);
            }
            SetMinMaxTrax(1, 100);
            FilterSizeUD.Value = 50;

            // these 2 parts are unique to some labels
            UseYUVChk.Enabled = false; // only have  color-composite
            UseYUVChk.Checked = false;

            LuminaChk.Checked = false;
            LuminaChk.Enabled = false; //no mono S8 mode
            gFilterConfigurator.Visible = true;
            ShowDirectionOfIncreasedEffect(effectArrow.Right);


            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoCompositeWithLastEdit_Click;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }
        /// <summary>
        /// Offers only tabs whose Tag is an ImageTabPageInfo holding an image window that differs
        /// from the active one and has a nonzero ImageCount. Nothing is set up when no window is
        /// active, when the dialog is not confirmed, or when it returns no window.
        /// </summary>
        internal void CompositeWithAnotherTabImage_Click(object sender, EventArgs e)
        {
            // the image shown in a tab the user picks, among the tabs other than the active one
            ImgWindow.imgWnd active = ActiveImageWindow();
            if (active == null)
                return;
            TabPickerForm picker = new TabPickerForm();
            foreach (TabPage tp in tabControl1.TabPages)
            {
                ImageTabPageInfo info = tp.Tag as ImageTabPageInfo;
                if ((info != null) && (info.imgwnd != null) && (info.imgwnd != active) && (info.imgwnd.ImageCount != 0))
                    picker.AddTab(tp.Text, info.imgwnd);
            }
            if ((picker.ShowDialog() != DialogResult.OK) || (picker.PickedWindow == null))
                return;
            SetUpBlendWithPickedImage(MyLibrary.Utility.MakeBitmapCopy(picker.PickedWindow.Bitmap), " Blend with Tab Image ");
        }
        /// <summary>
        /// Only the first selected file is used. Cancelling the navigator or returning no file ends
        /// the handler before any state changes.
        /// </summary>
        internal void CompositeWithPickFile_Click(object sender, EventArgs e)
        {
            // an image file the user picks in the navigator, opened as File > Add image(s) opens it
            FileSystemNavigator fs = NewOpenNavigator();
            if ((fs.ShowDialog() != DialogResult.OK) || (fs.SelectedFiles.Length == 0) || (fs.SelectedFiles[0] == null))
                return;
            // A file that cannot be read as an image makes FromFile throw here, before the panel
            // is touched. Image.FromFile keeps the file locked until the image is disposed, which
            // is why the loaded bitmap is disposed once MakeBitmapCopy has produced the bitmap
            // passed on.
            Bitmap fileLoadBmap = (Bitmap)Bitmap.FromFile(MyLibrary.Utility.PlatformPath(fs.SelectedFiles[0]));
            SetUpBlendWithPickedImage(MyLibrary.Utility.MakeBitmapCopy(fileLoadBmap), " Blend with File ");
            fileLoadBmap.Dispose();
        }

        /// <summary>
        /// Sets the panel up as the clipboard blend does, for an image picked from a tab or a file;
        /// its Apply then blends the active image with that one.
        /// </summary>
        private void SetUpBlendWithPickedImage(Bitmap picked, string caption)
        {
            // Order matters here. The clipboard set-up retitles the panel and wires
            // DoCompositeToClipboard_Click, so the caption and the Apply handler are replaced only
            // after it has run. gBlendWithBitmap is set first, replacing any earlier picked image.
            gBlendWithBitmap = picked;
            CompositeWithClipBoardImage_Click(null, EventArgs.Empty);
            CorrelationCfgGB.Text = caption;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            ApplyCorrelationCtrl.ClickEvent += this.DoCompositeWithPickedImage_Click;
        }
        internal void CompositeWithBuffer_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the Gaussian sharpen as one MyLibrary.BatchStep. While ApplyImageEnhancement works,
        /// the Apply link reads "Abort" and its click goes to AbortFilter. Afterwards the label,
        /// the handler and gAbortFilter are put back, so the next Apply starts a fresh run.
        /// </summary>
        internal void DoUnSharp_Click(EventArgs e)
        {

            MyLibrary.BatchStep bs = new MyLibrary.BatchStep(MyLibrary.StepType.UnSharp);


            // The size comes from the track bar value, the power from SigmaUD converted to float,
            // and the colour space from the YUV checkbox.
            bs.FilterSize = FilterSizeTrackBar.Value;
            bs.fFilterPower = (float)SigmaUD.Value; ;
            bs.Use_YUV_ColorSpace = UseYUVChk.Checked;



            // change the click event loop, giving abort option as well.

            ApplyCorrelationCtrl.ClickEvent -= new Form1.ClickDelegate(DoUnSharp_Click);
            // A new delegate for the same method and target compares equal to the one added
            // earlier, which is what lets -= remove it. Taking DoUnSharp_Click off first keeps a
            // click during the run from starting a second sharpen.
            ApplyCorrelationCtrl.ClickEvent += new Form1.ClickDelegate(AbortFilter);

            /* gui feed-back */
            ApplyCorrelationCtrl.Text = "Abort";


            ApplyImageEnhancement(bs);


            /* rig the click-event back to start */
            if (gAbortFilter)
            {
                // Cleared after the run, so an abort requested during this run does not stop the
                // next one.
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            // Reverses the earlier swap: AbortFilter comes off and DoUnSharp_Click goes back on,
            // leaving the link as UnSharp_Click wired it.
            ApplyCorrelationCtrl.ClickEvent -= new Form1.ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new Form1.ClickDelegate(DoUnSharp_Click);
            
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();


        }
    }
}
