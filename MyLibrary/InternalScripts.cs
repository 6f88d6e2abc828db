/*
 * Builds image-processing recipes by creating BatchStep objects, setting their fields and
 * appending them to a caller's BatchProcess with AddStep. Nothing here runs a filter, so the order
 * of AddStep calls is the order of the recipe. Larger recipes reuse smaller ones: PrepScript,
 * UltraLightNR and SharpRepairLoop feed many, and PlanE is called three times from two methods. A
 * step with KeepOutput and a StepPetName is later matched by a Blend whose PriorStepPetName
 * repeats that name, usually with ReleaseImage set. Names mostly come from Guid.NewGuid, so nested
 * or repeated calls never share one; Cleaner uses fixed strings. The class has no fields, so
 * shared state, such as NoCompositingToOriginalsInScripts, lives on the batch.
 */
using System;
using System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;
using Math=System.Math;

namespace MyLibrary
{
    // Batch processor script functions. only supports primary original as the data source for now.
    public class InternalScripts
    {

        public InternalScripts()
        {

        }

        /// <summary>
        /// Appends two rounds of the same shape: Paint, a CompositeToOriginal whose output is kept
        /// under a fresh GUID, an Erode, and a Blend back to that kept output. brushThickness is
        /// the Paint power and, times 0.75 and truncated, the Erode size: 8 gives 6, and 5 gives 3.
        /// </summary>
        public void OilPaint(BatchProcess batch, int brushThickness)
        {
            // Nothing in this class sets this flag back to false, so once this method sets it, no
            // script here clears it.
            batch.NoCompositingToOriginalsInScripts = true;
            var step = new BatchStep(StepType.Paint);
            step.iFilterPower = brushThickness;
            batch.AddStep(step);

            // The first round composites at 0.33 against the primary original and keeps the
            // result, so the round's closing Blend can name it.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.33f;
            step.SearchDiskPrimaryOriginal = true;
            step.KeepOutput = true;
            // A GUID per call keeps this name apart from names added by any other call on the same
            // batch, including a second OilPaint.
            string guidOne = Guid.NewGuid().ToString();
            step.StepPetName = guidOne;
            batch.AddStep(step);

            step = new BatchStep(StepType.Erode);
            // The cast truncates: brushThickness 5 gives 3.75 and so FilterSize 3, and 1 gives
            // 0.75 and so 0.
            step.FilterSize = (int)(brushThickness * 0.75);
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.6f;
            // Names the composite kept above; ReleaseImage can be set because no later step refers
            // to guidOne again.
            step.PriorStepPetName = guidOne;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // The second round repeats the first on the blended image, with a heavier composite
            // (0.6666 against 0.33) and a far lighter final Blend (0.05 against 0.6).
            step = new BatchStep(StepType.Paint);
            step.iFilterPower = brushThickness;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.6666f;
            step.SearchDiskPrimaryOriginal = true;
            step.KeepOutput = true;
            // A second GUID is needed because the second Blend must name this composite and not
            // the first, which the earlier Blend already released.
            string guid2 = System.Guid.NewGuid().ToString();
            step.StepPetName = guid2;
            batch.AddStep(step);

            step = new BatchStep(StepType.Erode);
            step.FilterSize = (int)(brushThickness * 0.75);
            batch.AddStep(step);

            // The closing Blend names guid2 and releases it, so no name is left outstanding when
            // OilPaint returns.
            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid2;
            step.fFilterPower = 0.05f;
            step.ReleaseImage = true;
            batch.AddStep(step);
        }

        /// <summary>
        /// Chains an upscale to 4500 square, cleanup and thresholded sharpening with four
        /// composites against the primary original, a second resample to nSizeX, more sharpening,
        /// and a final resample to nSizeY. sharpLevel picks sizes, passes, powers and
        /// interpolation. It also decides whether the SubPixel-family box/unsharp/box trio and the
        /// PlusPullLight Blend are added.
        /// </summary>
        public void PlanDMay25(BatchProcess batch, bool relightImage, Sharpness sharpLevel)
        {

            BatchStep step;
            // Default sizes for the middle and final resamples; only SubPixel switches them to
            // 3900 and 2048.
            int nSizeX = 3200;
            int nSizeY = 1440;
            if (sharpLevel == Sharpness.SubPixel)
            {
                nSizeX = 3900;
                nSizeY = 2048;
            }
            if (nSizeY > 4500) {
                nSizeY = 4500;
            }
            if (nSizeX > 4500) {
                nSizeX = 4500;
            }
            // Every Resample in this method sets attemptNoDownSample, starting with this upscale
            // to nInitSize.
            int nInitSize = 4500;
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(nInitSize, nInitSize);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            // SubPixel and SubPixelLight skip this softening UnSharp; every other level gets it
            // with 2 passes, raised to 3 for Repair and 4 for RepairLight.
            switch (sharpLevel) {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    break;
                default:
                    step = new BatchStep(StepType.UnSharp);
                    step.Passes = 2;
                    if (sharpLevel == Sharpness.Repair) {
                        step.Passes = 3;
                    }
                    if (sharpLevel == Sharpness.RepairLight) {
                        step.Passes = 4;
                    }
                    // The power is 0.15 for every level that reaches this branch; only the pass
                    // count varies.
                    step.fFilterPower = 0.15f;
                    batch.AddStep(step);
                    break;
            }

            // The first of four primary-original composites in this method, at 0.78; the later
            // ones use 0.66, 0.78 and 0.78.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.780f;
            batch.AddStep(step);

            // Erode size 2 and then a Median run on the image that comes out of the 0.78
            // composite.
            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);


            // Median of size 5, widened to 7 only for RepairLight, the level that also gets the
            // most UnSharp passes above.
            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            if (sharpLevel == Sharpness.RepairLight) {
                step.FilterSize = 7;
            }
            batch.AddStep(step);

            // The second composite, at 0.66, follows the Erode and Median, so both the softening
            // stage and the erode/median stage are followed by a composite.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);

            // Thresholded YUV SmartSharp with ThresholdValue 10 treated as a limit; SubPixel lifts
            // its power from 1.25 to 1.6.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 1.25f;
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 10;
            step.ThesholdIsLimit = true;
            if (sharpLevel == Sharpness.SubPixel) {
                step.fFilterPower = 1.6f;
            }
            batch.AddStep(step);


            // Both sides of NewSize take nSizeX, so the target is 3200 by 3200 by default and 3900
            // by 3900 for SubPixel; only SubPixel gets bicubic here.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeX, nSizeX);
            if (sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            } else {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            }
            batch.AddStep(step);

            // Same thresholded YUV settings as the SmartSharp before the resample, applied at the
            // new size with size 3 and power 0.75.
            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.75f;
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 10;
            step.ThesholdIsLimit = true;
            batch.AddStep(step);


            // Size-3 SmartSharp at 0.75 with no YUV or threshold settings.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.75f;
            batch.AddStep(step);



            // Power 0.25, or 0.2 for SubPixel and SubPixelLight, run for one pass.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            if (sharpLevel == Sharpness.SubPixel || sharpLevel == Sharpness.SubPixelLight) {
                step.fFilterPower = 0.2f;
            }
            // guidA is always created, but it is bound to this step's kept output only for
            // SubPixelPlusPullLight. That is the one level that adds the Blend naming it further
            // down.
            string guidA = System.Guid.NewGuid().ToString();
            step.Passes = 1;
            if (sharpLevel == Sharpness.SubPixelPlusPullLight) {
                step.KeepOutput = true;
                step.StepPetName = guidA;
            }
            batch.AddStep(step);

            // Comes after the UnSharp that may be kept under guidA, so for SubPixelPlusPullLight
            // the kept image predates both this composite and the trio.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.78f;
            batch.AddStep(step);

            // Only the three SubPixel levels get ChineeseBoxSharp, thresholded UnSharp, then
            // ChineeseBoxSharp. The first box power is 32, or 24 for SubPixel, and the second is
            // always 16. Other levels leave the switch with nothing added.
            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                case Sharpness.SubPixelPlusPullLight:
                    step = new BatchStep(StepType.ChineeseBoxSharp);
                    step.iFilterPower = 32;
                    step.OptimizeForSpeed = true;
                    step.FilterSize = 5;
                    if (sharpLevel == Sharpness.SubPixel) {
                        step.iFilterPower = 24;
                    }
                    batch.AddStep(step);
                    step = new BatchStep(StepType.UnSharp);
                    step.FilterSize = 3;
                    step.fFilterPower = 0.75f;
                    step.Use_YUV_ColorSpace = true;
                    step.ApplyThreshold = true;
                    step.ThresholdValue = 10;
                    step.ThesholdIsLimit = true;
                    batch.AddStep(step);
                    step = new BatchStep(StepType.ChineeseBoxSharp);
                    step.iFilterPower = 16;
                    step.OptimizeForSpeed = true;
                    step.FilterSize = 5;
                    batch.AddStep(step);
                    break;
            }

            // Runs after the trio, so it pairs the post-trio image with the UnSharp output kept
            // before it, at 0.5, and releases that kept image.
            if (sharpLevel == Sharpness.SubPixelPlusPullLight) {
                step = new BatchStep(StepType.Blend);
                step.PriorStepPetName = guidA;
                step.ReleaseImage = true;
                step.fFilterPower = 0.5f;
                batch.AddStep(step);
            }

            // The last composite, at 0.78, comes after the optional Blend, so for
            // SubPixelPlusPullLight the blended image is what gets composited before the final
            // resample.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.78f;
            batch.AddStep(step);

            // Final resample with nSizeY on both sides: 1440 square by default and 2048 square for
            // SubPixel, with bicubic only for SubPixel.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeY, nSizeY);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            if (sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            batch.AddStep(step);

        }


        /// <summary>
        /// Same shape as PlanDMay25, with these differences: fixed sizes of 3600 and 1640 for every
        /// level, and composites at 0.85 instead of 0.78. Non-SubPixel levels get a pre-pass, the
        /// first trio step is a SmartSharp instead of a box, and SubPixel and SubPixelLight get
        /// NewSharpScript appended before the closing RotateN and BrightJuicyFX.
        /// </summary>
        public void PlanEMay25(BatchProcess batch, bool relightImage, Sharpness sharpLevel)
        {
            BatchStep step;
            // 3600 and 1640 hold for every level; unlike PlanDMay25, no level changes them.
            int nSizeX = 3600;
            int nSizeY = 1640;
            if (nSizeY > 4500) {
                nSizeY = 4500;
            }
            if (nSizeX > 4500) {
                nSizeX = 4500;
            }
            int nInitSize = 4500;

            // Every level but SubPixel opens with a YUV SmartSharp and an ApplyBadPixelsMask of
            // intensity 10, both placed before the upscale.
            if (sharpLevel != Sharpness.SubPixel) {
                step = new BatchStep(StepType.SmartSharp);
                step.FilterSize = 3;
                step.iFilterPower = 8;
                step.fFilterPower = 1.0f;
                step.Use_YUV_ColorSpace = true;
                batch.AddStep(step);

                step = new BatchStep(StepType.ApplyBadPixelsMask);
                step.iFilterPower = 10;//intensity
                batch.AddStep(step);
            }
            // Upscale to nInitSize, 4500 square, with attemptNoDownSample set.
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(nInitSize, nInitSize);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            // Same softening rule as PlanDMay25: none for SubPixel and SubPixelLight, otherwise 2
            // passes, 3 for Repair and 4 for RepairLight.
            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    break;
                default:
                    step = new BatchStep(StepType.UnSharp);
                    step.Passes = 2;
                    if (sharpLevel == Sharpness.Repair) {
                        step.Passes = 3;
                    }
                    if (sharpLevel == Sharpness.RepairLight) {
                        step.Passes = 4;
                    }
                    step.fFilterPower = 0.15f;
                    batch.AddStep(step);
                    break;
            }

            // Composites here use 0.85 where PlanDMay25 uses 0.78; the 0.66 composite after the
            // Median is the same in both.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.85f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);


            // Median 5 with OptimizeForSpeed, or 7 for RepairLight.
            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            if (sharpLevel == Sharpness.RepairLight) {
                step.FilterSize = 7;
            }
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);

            // Size-9 SmartSharp with power 2.2, or 3.0 for SubPixel, and iFilterPower 24; unlike
            // PlanDMay25 this one sets no threshold.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 9;
            step.fFilterPower = 2.2f;
            step.iFilterPower = 24;//twteak g
            step.Use_YUV_ColorSpace = true;
            if (sharpLevel == Sharpness.SubPixel) {
                step.fFilterPower = 3.0f;
            }
            batch.AddStep(step);


            // nSizeX on both sides gives 3600 by 3600 for every level; only the interpolation
            // depends on sharpLevel.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeX, nSizeX);
            if (sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            } else {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            }
            batch.AddStep(step);

            // Thresholded YUV UnSharp, size 3 at 0.75 with threshold 10 as a limit, the same as
            // PlanDMay25's step after its middle resample.
            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;//2,3
            step.fFilterPower = 0.75f;
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 10;
            step.ThesholdIsLimit = true;
            batch.AddStep(step);

            // YUV SmartSharp of size 5 at 1.25 with iFilterPower 12, half the 24 used before the
            // resample.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 1.25f;
            step.iFilterPower = 12;//tweak g
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            if (sharpLevel == Sharpness.SubPixel || sharpLevel == Sharpness.SubPixelLight) {
                step.fFilterPower = 0.2f;
            }
            // As in PlanDMay25, the GUID is bound to this step only for SubPixelPlusPullLight,
            // matching the conditional Blend after the trio.
            string guidA = System.Guid.NewGuid().ToString();
            step.Passes = 1;
            if (sharpLevel == Sharpness.SubPixelPlusPullLight) {
                step.KeepOutput = true;
                step.StepPetName = guidA;
            }
            batch.AddStep(step);

            // This 0.85 composite sits between the possibly kept UnSharp and the trio.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.85f;
            batch.AddStep(step);

            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                case Sharpness.SubPixelPlusPullLight:
                    // The trio opens with a SmartSharp rather than a ChineeseBoxSharp:
                    // iFilterPower 16, or 12 for SubPixel, and fFilterPower 1.77. The middle
                    // UnSharp and the closing box match PlanDMay25.
                    step = new BatchStep(StepType.SmartSharp);
                    step.iFilterPower = 16;//tweak g
                    step.OptimizeForSpeed = true;
                    step.FilterSize = 7;
                    if (sharpLevel == Sharpness.SubPixel) {
                        step.iFilterPower = 12;
                    }
                    step.fFilterPower = 1.77f;//sigma
                    batch.AddStep(step);
                    step = new BatchStep(StepType.UnSharp);
                    step.FilterSize = 3;
                    step.fFilterPower = 0.75f;
                    step.Use_YUV_ColorSpace = true;
                    step.ApplyThreshold = true;
                    step.ThresholdValue = 10;
                    step.ThesholdIsLimit = true;
                    batch.AddStep(step);
                    // Closing box at power 16 and size 5, as in PlanDMay25.
                    step = new BatchStep(StepType.ChineeseBoxSharp);
                    step.iFilterPower = 16;
                    step.OptimizeForSpeed = true;
                    step.FilterSize = 5;
                    batch.AddStep(step);
                    break;
            }

            // Blend at 0.5 naming guidA, added only for SubPixelPlusPullLight, so the name is
            // always bound whenever a step names it.
            if (sharpLevel == Sharpness.SubPixelPlusPullLight) {
                step = new BatchStep(StepType.Blend);
                step.PriorStepPetName = guidA;
                step.ReleaseImage = true;
                step.fFilterPower = 0.5f;
                batch.AddStep(step);
            }

            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.85f;
            batch.AddStep(step);

            // Final resample to 1640 square, bicubic only for SubPixel.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeY, nSizeY);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            if (sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            batch.AddStep(step);


            // For SubPixel and SubPixelLight this appends NewSharpScript's steps after the final
            // resample, including an UltraLightNR with its own GUID snapshot and Blend.
            if (sharpLevel == Sharpness.SubPixel || sharpLevel == Sharpness.SubPixelLight) {

                NewSharpScript(batch);
            }
            //light for both
            step = new BatchStep(StepType.RotateN);
            // RotateN at 2 and BrightJuicyFX at 10 come after NewSharpScript's steps whenever
            // those were added.
            step.Param1 = 2;
            batch.AddStep(step);
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 10;
            batch.AddStep(step);
        }

        /// <summary>
        /// Like PlanDMay25 without its composites: upscale to 4500, optional softening UnSharp,
        /// Erode, Median and SmartSharp, then a resample to 3200 square. Sharpening follows, with
        /// the box/unsharp/box run added for every level, then a final resample to 1440 square.
        /// relightImage appends ReLight last.
        /// </summary>
        public void PlanCMay15(BatchProcess batch, bool relightImage, Sharpness sharpLevel)
        {

            BatchStep step;
            int nSizeX = 3200;
            int nSizeY = 1440;
            if (nSizeY > 4500) {
                nSizeY = 4500;
            }
            if (nSizeX > 4500) {
                nSizeX = 4500;
            }
            int nInitSize = 4500;
            // Upscale to 4500 square with attemptNoDownSample set, as on all three resamples in
            // this method.
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(nInitSize, nInitSize);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    break;
                default:
                    step = new BatchStep(StepType.UnSharp);
                    step.Passes = 2;
                    if (sharpLevel == Sharpness.Repair) {
                        step.Passes = 3;
                    }
                    if (sharpLevel == Sharpness.RepairLight) {
                        step.Passes = 4;
                    }
                    step.fFilterPower = 0.15f;
                    batch.AddStep(step);
                    break;
            }
            // The Erode and Median follow the softening directly, with no composite between them,
            // unlike PlanDMay25.
            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);


            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            if(sharpLevel == Sharpness.RepairLight)
            {
                step.FilterSize = 7;
            }
            batch.AddStep(step);


            // SmartSharp power 2.2, raised to 2.33 for SubPixel, with OptimizeForSpeed set.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 2.2f;
            step.OptimizeForSpeed = true;
            if( sharpLevel == Sharpness.SubPixel)
            {
                step.fFilterPower = 2.33f;
            }
            batch.AddStep(step);


            // 3200 square, since nSizeX is used for both sides; bicubic only for SubPixel.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeX,nSizeX);
            if(sharpLevel == Sharpness.SubPixel)
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            else
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            }
            batch.AddStep(step);

            // Unthresholded UnSharp, size 3 at 1.0.
            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);


            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);



            // Power 0.25, or 0.2 for SubPixel and SubPixelLight. No step in this method is kept or
            // named, so no Blend follows.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            if(sharpLevel == Sharpness.SubPixel || sharpLevel == Sharpness.SubPixelLight)
            {
                step.fFilterPower = 0.2f;
            }

            step.Passes = 1;
            batch.AddStep(step);



            // Unlike the May25 plans, this box/unsharp/box run is added for every sharpLevel, with
            // the first box at 32, or 24 for SubPixel.
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 32;
            step.OptimizeForSpeed = true;
            step.FilterSize = 5;
            if(sharpLevel == Sharpness.SubPixel)
            {
                step.iFilterPower = 24;
            }
            batch.AddStep(step);


            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);


            // The closing box is fixed at 16 for every level.
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 16;
            step.OptimizeForSpeed = true;
            step.FilterSize = 5;
            batch.AddStep(step);


            // Final resample to 1440 square, bicubic only for SubPixel.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeY,nSizeY);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            if(sharpLevel == Sharpness.SubPixel)
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            batch.AddStep(step);

            // Calls ReLight, which adds one BrightJuicyFX step of power 2 after the final
            // resample.
            if(relightImage)
            {
                ReLight(batch);
            }
        }

        /// <summary>
        /// Fixed four-step tone chain: RGBAdjust +2 on each channel, BrightJuicyFX 3, RotateN 2 and
        /// DeRing 2.
        /// </summary>
        public void ReLightMay15(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.RGBAdjust);
            step.Red = 2;
            step.Green = 2;
            step.Blue = 2;
            batch.AddStep(step);


            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 3;
            batch.AddStep(step);

            step = new BatchStep(StepType.RotateN);
            step.Param1 = 2;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 2;
            batch.AddStep(step);
        }

        /// <summary>
        /// Same sequence as PlanCMay15, with these differences: sizes of 3900 and 2048 for every
        /// level, and no OptimizeForSpeed on the Median, SmartSharp or box steps. ReLightMay11
        /// forms the relight tail.
        /// </summary>
        public void PlanCMay11(BatchProcess batch, bool relightImage, Sharpness sharpLevel)
        {

            BatchStep step;
            int nSizeX = 3900;
            int nSizeY = 2048;
            if(nSizeY > 4500) {
                nSizeY = 4500;
            }
            if(nSizeX > 4500) {
                nSizeX = 4500;
            }
            int nInitSize = 4500;
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(nInitSize, nInitSize);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    break;
                default:
                    step = new BatchStep(StepType.UnSharp);
                    step.Passes = 2;
                    if (sharpLevel == Sharpness.Repair) {
                        step.Passes = 3;
                    }
                    if (sharpLevel == Sharpness.RepairLight) {
                        step.Passes = 4;
                    }
                    step.fFilterPower = 0.15f;
                    batch.AddStep(step);
                    break;
            }
            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);


            // Median 5, or 7 for RepairLight.
            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            if (sharpLevel == Sharpness.RepairLight) {
                step.FilterSize = 7;
            }
            batch.AddStep(step);


            // SmartSharp 2.2, or 2.33 for SubPixel.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 2.2f;
            if(sharpLevel == Sharpness.SubPixel) {
                step.fFilterPower = 2.33f;
            }
            batch.AddStep(step);


            // 3900 square, since nSizeX is used for both sides.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeX,nSizeX);
            if(sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            else
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            }
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);


            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);



            // No name is kept here; this plan has no PlusPullLight handling and no Blend.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            if(sharpLevel == Sharpness.SubPixel || sharpLevel == Sharpness.SubPixelLight) {
                step.fFilterPower = 0.2f;
            }

            step.Passes = 1;
            batch.AddStep(step);



            // The first box is 32, or 24 for SubPixel, and is added for every level.
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 32;
            if(sharpLevel == Sharpness.SubPixel) {
                step.iFilterPower = 24;
            }
            batch.AddStep(step);


            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);


            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 16;
            batch.AddStep(step);


            // Final resample to 2048 square.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeY,nSizeY);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            if(sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            batch.AddStep(step);

            // relightImage appends ReLightMay11's four steps after the final resample.
            if(relightImage)
            {
                ReLightMay11(batch);
            }
        }

        /// <summary>
        /// Like ReLightMay15 but heavier on blue and on effects: RGBAdjust 2, 2, 4, BrightJuicyFX
        /// 4, RotateN 2 and DeRing 3.
        /// </summary>
        public void ReLightMay11(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.RGBAdjust);
            step.Red = 2;
            step.Green = 2;
            step.Blue = 4;
            batch.AddStep(step);


            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 4;
            batch.AddStep(step);

            step = new BatchStep(StepType.RotateN);
            step.Param1 = 2;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 3;
            batch.AddStep(step);
        }



        public void NewFilter(BatchProcess batch, Sharpness sharpLevel, bool performComposite)
        {

        }

        /// <summary>
        /// Snapshots the input and sharpens with a ChineeseBoxSharp of power at least 22. It then
        /// cleans up with a Median 3 and a YUV SmartSharp whose sigma scales with smartSharpSize.
        /// Finally it runs ThreePartScript and blends the result with the snapshot at 0.5.
        /// </summary>
        public void NiceSharpen(BatchProcess batch, int cBoxSharpSizePower, int smartSharpSize)
        {
            // The only job of this NoOp is to keep the untouched input under guid0 for the closing
            // Blend.
            BatchStep step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            string guid0 = Guid.NewGuid().ToString();
            step.StepPetName = guid0;
            batch.AddStep(step);


            batch.NoCompositingToOriginalsInScripts = true;

            // Step 1 Sharpen
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = cBoxSharpSizePower;
            // Puts a floor of 22 on the box power: 16 becomes 22, and 30 stays 30.
            if (step.iFilterPower < 22) {
                step.iFilterPower = 22;
            }
            step.FilterSize = 5;
            batch.AddStep(step);

            //First Correction
            step = new BatchStep(StepType.Median);
            step.FilterSize = 3;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = smartSharpSize;
            // Sigma tracks size: smartSharpSize 9 gives 2.97, and 5 gives 1.65.
            step.fFilterPower = smartSharpSize * 0.33f;//sigma	
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            // ThreePartScript opens and closes its own GUID-named pairs, so guid0 is still waiting
            // when the Blend below names it.
            ThreePartScript(batch);

            // Closes the guid0 pair at 0.5, so NiceSharpen leaves no name outstanding.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.5f;
            step.PriorStepPetName = guid0;
            step.ReleaseImage = true;
            batch.AddStep(step);


        }




        /// <summary>
        /// Runs two noise-reduction halves. Each is snapshotted under a fixed name, composited at
        /// 1.0, run through SharpRepairLoop and blended with its snapshot. The first half's Blend
        /// is kept as Blend1 and meets the second half in a last Blend.
        /// </summary>
        public void Cleaner(BatchProcess batch)
        {

            VerySubtleNR(batch);

            // These are fixed literal names, not GUIDs, so calling Cleaner twice on one batch adds
            // steps with identical names.
            BatchStep step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            step.StepPetName = "NoiseRedux1";
            batch.AddStep(step);

            // A 1.0 composite follows each named step in this method: NoiseRedux1, Blend1 and
            // NoiseRedux2.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 1.0f;
            batch.AddStep(step);

            // SharpRepairLoop's thirty steps run between the NoiseRedux1 snapshot and the Blend
            // that names it.
            SharpRepairLoop(batch);

            // Consumes NoiseRedux1 and keeps its own output as Blend1, which stays outstanding
            // through the whole second half.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.5f;
            step.PriorStepPetName = "NoiseRedux1";
            step.ReleaseImage = true;
            step.KeepOutput = true;
            step.StepPetName = "Blend1";
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 1.0f;
            batch.AddStep(step);

            // The second half uses UltraLightNR, whose inner snapshot has a GUID name and is
            // released before NoiseRedux2 is taken.
            UltraLightNR(batch);
            step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            step.StepPetName = "NoiseRedux2";
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 1.0f;
            batch.AddStep(step);

            // Thirty more steps between the NoiseRedux2 snapshot and its Blend.
            SharpRepairLoop(batch);

            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.5f;
            step.PriorStepPetName = "NoiseRedux2";
            step.ReleaseImage = true;
            batch.AddStep(step);

            // Closes the method by naming Blend1; ReleaseImage frees it, since nothing after this
            // step refers to it.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.5f;
            step.PriorStepPetName = "Blend1";
            step.ReleaseImage = true;
            batch.AddStep(step);


        }

        /// <summary>
        /// Fixed five-step color chain: FxAMPRExchangeL with no settings, DeepColorGlow 5, RotateN
        /// 4, DeRing 3, and HighLowAdjust.
        /// </summary>
        public void EnhanceColor(BatchProcess Batch)
        {
            BatchStep step = new BatchStep(StepType.FxAMPRExchangeL);
            Batch.AddStep(step);

            step = new BatchStep(StepType.DeepColorGlow);
            step.Param1 = 5;
            Batch.AddStep(step);

            step = new BatchStep(StepType.RotateN);
            step.Param1 = 4;
            Batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 3;
            Batch.AddStep(step);


            // Only Param1 (0) and Param2 (10) are set here, while YetAnotherSharpScript and PlanE
            // set all three parameters on their HighLowAdjust.
            step = new BatchStep(StepType.HighLowAdjust);
            step.Param1 = 0;
            step.Param2 = 10;
            Batch.AddStep(step);


        }




        /// <summary>
        /// Runs UltraLightNR on both sides of one UnsharpMask; each call brings a fresh GUID
        /// snapshot, so the two do not collide.
        /// </summary>
        public void NoiseReductionThenLightUnsharp(BatchProcess batch)
        {
            UltraLightNR(batch);
            // StepType.UnsharpMask is a separate value from the UnSharp used elsewhere; here it
            // gets FilterSize 5 and iFilterPower 16.
            BatchStep step = new BatchStep(StepType.UnsharpMask);
            step.FilterSize = 5;
            step.iFilterPower = 16;
            batch.AddStep(step);
            UltraLightNR(batch);
        }

        /// <summary>
        /// Runs UltraLightNR, keeps a first snapshot, runs SharpRepairLoop and keeps a second
        /// snapshot. It then applies ShatterX 21, blends with the second and then the first
        /// snapshot at 0.5 each, and composites at 0.72.
        /// </summary>
        public void ThreePartScript(BatchProcess batch)
        {
            // UltraLightNR completes its own pair before the first snapshot here is taken.
            UltraLightNR(batch);


            BatchStep step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            string guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);


            // The composites here and after the second snapshot use fFilterPower 0.0; only the
            // closing composite uses a nonzero 0.72.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.0f;
            batch.AddStep(step);

            // SharpRepairLoop appends thirty steps between the two snapshots.
            SharpRepairLoop(batch);


            step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            string guid2 = Guid.NewGuid().ToString();
            step.StepPetName = guid2;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.0f;
            batch.AddStep(step);




            // ShatterX 21 is the only filter between the second snapshot and the two Blends.
            step = new BatchStep(StepType.ShatterX);
            step.iFilterPower = 21;
            batch.AddStep(step);


            // Snapshots are consumed last in, first out: guid2, taken second, is blended first,
            // then guid1.
            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid2;
            step.fFilterPower = 0.5f;
            step.ReleaseImage = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.5f;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // The closing composite at 0.72 comes after both snapshots are released.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.72f;
            batch.AddStep(step);

        }


        /// <summary>
        /// Four recipes in a row: SoftFocusFilter with its final composite, then
        /// IntensiveRepairFilter, SharpRepairLoop and UltraLightNR.
        /// </summary>
        public void NewBruteForceScript(BatchProcess batch)
        {
            // true makes SoftFocusFilter add its 0.5 composite; that method also sets the batch's
            // NoCompositingToOriginalsInScripts flag before appending anything.
            SoftFocusFilter(batch, true);
            IntensiveRepairFilter(batch);
            SharpRepairLoop(batch);
            UltraLightNR(batch);

        }


        /// <summary>
        /// A light UnSharp at 0.10, a size-5 ChineeseBoxSharp at 20 and an UltraLightNR pass, then
        /// BrightJuicyFX 5 and DeRing 1.
        /// </summary>
        public void NewSharpScript(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.10f;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 5;
            step.iFilterPower = 20;
            batch.AddStep(step);
            // UltraLightNR's snapshot is taken after the box sharpen, so its Blend pairs the
            // noise-reduced image with the sharpened one.
            UltraLightNR(batch);
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 5;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 1;
            batch.AddStep(step);

        }

        /// <summary>
        /// Tone adjustment (HighLowAdjust -5, 4, 1 and BrightJuicyFX 1) and two UltraLightNR
        /// passes, then a YUV SmartSharp whose size and sigma come from the caller and whose
        /// iFilterPower is fixed at 24.
        /// </summary>
        public void YetAnotherSharpScript(BatchProcess batch, int smartFilterSize, float smartFilterSigma)
        {




            // The other overload starts with exactly these four appends too.
            BatchStep step = new BatchStep(StepType.HighLowAdjust);
            step.Param1 = -5;
            step.Param2 = 4;
            step.Param3 = 1;
            batch.AddStep(step);
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 1;
            batch.AddStep(step);
            // Two calls in a row are fine, because each one snapshots under its own GUID and
            // releases it before returning.
            UltraLightNR(batch);
            UltraLightNR(batch);



            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = smartFilterSize; //5,7,9
            step.fFilterPower = smartFilterSigma;
            step.iFilterPower = 24;//twteak g
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);
        }

        /// <summary>
        /// Same prefix as the other overload, but it ends in a size-5 ChineeseBoxSharp whose power
        /// comes from the caller instead of a SmartSharp.
        /// </summary>
        public void YetAnotherSharpScript(BatchProcess batch, int iFilterPower)
        {




            BatchStep step = new BatchStep(StepType.HighLowAdjust);
            step.Param1 = -5;
            step.Param2 = 4;
            step.Param3 = 1;
            batch.AddStep(step);
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 1;
            batch.AddStep(step);
            UltraLightNR(batch);
            UltraLightNR(batch);



            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 5; //5,7,9
            step.iFilterPower = iFilterPower;//twteak g
            batch.AddStep(step);
        }



        /// <summary>
        /// Heavier variant of NewSharpScript: box at 50, UnSharp at 0.18, UltraLightNR, box at 24,
        /// UltraLightNR, BrightJuicyFX 4 and DeRing 3.
        /// </summary>
        public void NewSharpScriptBack(BatchProcess batch)
        {




            // Box power 50 is the highest box power in this class.
            BatchStep step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 5;
            step.iFilterPower = 50;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.18f;
            batch.AddStep(step);
            UltraLightNR(batch);

            // The second box, at 24, sits between the two UltraLightNR passes.
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 5;
            step.iFilterPower = 24;
            batch.AddStep(step);

            UltraLightNR(batch);
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 4;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 3;
            batch.AddStep(step);
        }

        /// <summary>
        /// Takes a snapshot, then applies a light UnSharp at 0.06, OrthNoiseRedux 120 and ShatterX
        /// 32, then blends with the snapshot at 0.5. The snapshot is named and released within the
        /// call, so nothing is left outstanding for the caller.
        /// </summary>
        public void UltraLightNR(BatchProcess batch)
        {

            // This NoOp exists only to keep the incoming image under guid1; Param1 is set to 0 on
            // it.
            BatchStep step = new BatchStep(StepType.NoOp);
            step.Param1 = 0;
            step.KeepOutput = true;
            string guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);


            // One pass at 0.06; only IntensiveRepairFilter's 0.015 and 0.01 are lighter UnSharp
            // powers here.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.06f;
            step.Passes = 1;
            batch.AddStep(step);




            // OrthNoiseRedux at 120, the highest power given to it in this class; PrepScript uses
            // 50, VerySubtleNR 32, and PlanE 42 and 56.
            step = new BatchStep(StepType.OrthNoiseRedux);
            step.iFilterPower = 120;
            batch.AddStep(step);


            // ShatterX at 32, where ThreePartScript uses 21 and PlanE uses 8.
            step = new BatchStep(StepType.ShatterX);
            step.iFilterPower = 32;
            batch.AddStep(step);

            // The Blend at 0.5 consumes this call's own snapshot; YetAnotherSharpScript relies on
            // that to call this method twice in a row.
            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.5f;
            step.ReleaseImage = true;
            batch.AddStep(step);
        }


        /// <summary>
        /// Two steps and no snapshot: an UnSharp at 0.25 for one pass, then OrthNoiseRedux at 32,
        /// far below UltraLightNR's 120.
        /// </summary>
        public void VerySubtleNR(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            step.Passes = 1;
            batch.AddStep(step);




            step = new BatchStep(StepType.OrthNoiseRedux);
            step.iFilterPower = 32;
            batch.AddStep(step);

        }


        /// <summary>
        /// SharpRepairLoop, then QuickSharpNShine, then a final softening UnSharp.
        /// </summary>
        public void GentleOptimizerWithSoften(BatchProcess batch)
        {
            SharpRepairLoop(batch);
            QuickSharpNShine(batch);

            //Zoom In Softner
            BatchStep step = new BatchStep(StepType.UnSharp);
            // Two passes at 0.185 after QuickSharpNShine's closing composite.
            step.Passes = 2;
            step.fFilterPower = 0.185f;
            batch.AddStep(step);
        }


        /// <summary>
        /// Applies a SmartSharp, DeRing, RotateN, a blue-up green-down RGBAdjust, FxAMPRExchangeL,
        /// Normalize and BrightJuicyFX 6, and ends in a 5-pass composite against the primary
        /// original at 0.8.
        /// </summary>
        public void QuickSharpNShine(BatchProcess batch)
        {

            BatchStep step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 7;
            // Sigma is derived from size: 7 times 0.28 gives 1.96.
            step.fFilterPower = step.FilterSize * 0.28f;
            step.Use_YUV_ColorSpace = true;
            step.iFilterPower = 24;//twteak g
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 3;
            batch.AddStep(step);

            step = new BatchStep(StepType.RotateN);
            step.Param1 = 5;
            batch.AddStep(step);




            // Only Blue (+2) and Green (-1) are set; Red is left as constructed.
            step = new BatchStep(StepType.RGBAdjust);
            step.Blue = 2;
            step.Green = -1;
            batch.AddStep(step);




            step = new BatchStep(StepType.FxAMPRExchangeL);
            batch.AddStep(step);


            step = new BatchStep(StepType.Normalize);
            batch.AddStep(step);


            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 6;
            batch.AddStep(step);

            // The only composite in this class with Passes set, here to 5.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.8f;
            step.Passes = 5;
            step.SearchDiskPrimaryOriginal = true;
            batch.AddStep(step);






        }





        /// <summary>
        /// Builds nested named pairs. A composite after a box sharpen is kept as guid1, then
        /// IntensiveRepairFilter and a SmartSharp follow. A Blend names guid1 and is kept as guid2,
        /// HighEndPhoto_SharpenHard runs, and a second Blend names guid2. An RGBAdjust and a
        /// primary-original composite close the method.
        /// </summary>
        public void MultiWaySharpen(BatchProcess batch)
        {
            PrepScript(batch);


            BatchStep step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 12;
            step.FilterSize = 5;
            batch.AddStep(step);

            // Composites at 0.5 with SearchDiskPrimaryOriginal set to false explicitly, unlike the
            // closing composite, which sets it to true.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.5f;
            step.SearchDiskPrimaryOriginal = false;
            step.KeepOutput = true;
            string guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);

            // IntensiveRepairFilter includes a resample to 2048 square, placed between the kept
            // composite and the Blend that names it.
            IntensiveRepairFilter(batch);

            step = new BatchStep(StepType.SmartSharp);
            step.iFilterPower = 24;
            step.FilterSize = 9;
            step.fFilterPower = 2.25f;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            // Blend weight 0.66 against guid1; the result is kept as guid2, so the second Blend
            // can reach back past HighEndPhoto_SharpenHard.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.66f;
            step.PriorStepPetName = guid1;
            step.ReleaseImage = true;
            step.KeepOutput = true;
            string guid2 = Guid.NewGuid().ToString();
            step.StepPetName = guid2;
            batch.AddStep(step);

            // Appends PrepScript, SharpRepairLoop, a SmartSharp, PrepScript again, a full PlanE
            // run and a composite; none of these names a step, so guid2 stays the only outstanding
            // name.
            HighEndPhoto_SharpenHard(batch);


            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.75f;
            step.PriorStepPetName = guid2;
            step.ReleaseImage = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.RGBAdjust);
            step.Blue = 2;
            step.Green = -2;
            batch.AddStep(step);


            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.85f;
            step.SearchDiskPrimaryOriginal = true;
            batch.AddStep(step);
        }

        /// <summary>
        /// Runs PrepScript and SharpRepairLoop, a YUV SmartSharp, PrepScript again and PlanE at the
        /// SubPixel level, then a primary-original composite at 0.8.
        /// </summary>
        public void HighEndPhoto_SharpenHard(BatchProcess batch)
        {
            // Two PrepScript calls bracket the SmartSharp, and SharpRepairLoop adds its thirty
            // steps after the first one.
            PrepScript(batch);
            SharpRepairLoop(batch);

            // Step 1 Sharpen
            BatchStep step = new BatchStep(StepType.SmartSharp);
            step.iFilterPower = 24;
            step.FilterSize = 3;
            step.fFilterPower = 1.4f;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);
            PrepScript(batch);


            // With SubPixel, PlanE skips its opening SmartSharp and OrthNoiseRedux and its
            // softening UnSharp. It erodes with size 2, uses a size-5 UnSharp instead of a Median,
            // a box power of 10 and one final UnSharp pass. It ends with its own 0.80 composite,
            // so two 0.8 composites follow each other.
            PlanE(batch, false, Sharpness.SubPixel, 0.80);


            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.8f;
            batch.AddStep(step);



        }

        /// <summary>
        /// Runs four rounds of Median 11, ConservativeSmooth 7, YUV UnSharp 11, YUV box 12 and a
        /// 2-pass Bilateral. Round one composites at 0.725 and is kept; each later round composites
        /// at 0.225 and blends at 0.25 with the previous round's kept result. Then come
        /// SharpRepairLoop, a snapshot-median-blend, SharpRepairLoop again, and a BrightJuicyFX,
        /// Normalize and RotateN tail.
        /// </summary>
        public void RemoveCompArtifacts(BatchProcess batch)
        {

            // Every step of round one sets OptimizeForSpeed.
            BatchStep step = new BatchStep(StepType.Median);
            step.FilterSize = 11;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ConservativeSmooth);
            step.FilterSize = 7;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 11;
            step.iFilterPower = 3;
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            step.FilterSize = 5;
            step.iFilterPower = 12;
            batch.AddStep(step);


            step = new BatchStep(StepType.Bilateral);
            step.iFilterPower = 9;
            step.FilterSize = 5;
            step.Passes = 2;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);





            // Round one's output is kept under guid1 as the base for round two's Blend.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.725f;
            step.KeepOutput = true;
            string guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);


            step = new BatchStep(StepType.Median);
            step.FilterSize = 11;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ConservativeSmooth);
            step.FilterSize = 7;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 11;
            step.iFilterPower = 3;
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            step.FilterSize = 5;
            step.iFilterPower = 12;
            batch.AddStep(step);


            step = new BatchStep(StepType.Bilateral);
            step.iFilterPower = 9;
            step.FilterSize = 5;
            step.Passes = 2;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            // Later rounds composite at 0.225 before blending, where round one used 0.725.
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.225f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.25f;
            step.KeepOutput = true;
            // guid1 is reassigned only after PriorStepPetName took the old value. So this Blend
            // names the previous round's result and keeps its own output under the new GUID, which
            // the next round will name.
            guid1 = Guid.NewGuid().ToString();
            step.ReleaseImage = true;
            step.StepPetName = guid1;
            batch.AddStep(step);




            step = new BatchStep(StepType.Median);
            step.FilterSize = 11;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ConservativeSmooth);
            step.FilterSize = 7;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 11;
            step.iFilterPower = 3;
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            step.FilterSize = 5;
            step.iFilterPower = 12;
            batch.AddStep(step);


            step = new BatchStep(StepType.Bilateral);
            step.iFilterPower = 9;
            step.FilterSize = 5;
            step.Passes = 2;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.225f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.25f;
            step.KeepOutput = true;
            // Same hand-off: the previous name goes to PriorStepPetName, and the new one to this
            // step's kept output.
            guid1 = Guid.NewGuid().ToString();
            step.ReleaseImage = true;
            step.StepPetName = guid1;
            batch.AddStep(step);


            step = new BatchStep(StepType.Median);
            step.FilterSize = 11;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ConservativeSmooth);
            step.FilterSize = 7;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 11;
            step.iFilterPower = 3;
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            step.FilterSize = 5;
            step.iFilterPower = 12;
            batch.AddStep(step);


            step = new BatchStep(StepType.Bilateral);
            step.iFilterPower = 9;
            step.FilterSize = 5;
            step.Passes = 2;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.225f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.25f;
            step.KeepOutput = true;
            guid1 = Guid.NewGuid().ToString();
            step.ReleaseImage = true;
            step.StepPetName = guid1;
            batch.AddStep(step);


            step = new BatchStep(StepType.Median);
            step.OptimizeForSpeed = true;
            step.FilterSize = 11;
            batch.AddStep(step);

            step = new BatchStep(StepType.ConservativeSmooth);
            step.FilterSize = 7;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 11;
            step.iFilterPower = 3;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.Use_YUV_ColorSpace = true;
            step.FilterSize = 5;
            step.iFilterPower = 12;
            batch.AddStep(step);


            step = new BatchStep(StepType.Bilateral);
            step.iFilterPower = 9;
            step.FilterSize = 5;
            step.Passes = 2;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.225f;
            batch.AddStep(step);

            // The last round's Blend keeps nothing, so no round name is outstanding after it.
            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.25f;
            step.ReleaseImage = true;
            batch.AddStep(step);


            // SharpRepairLoop runs only after the rounds' chain is fully released.
            SharpRepairLoop(batch);

            // A short snapshot pair around a size-3 Median, blended back at 0.5.
            step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);
            step = new BatchStep(StepType.Median);
            step.FilterSize = 3;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.5f;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // A second SharpRepairLoop, run after the median pair is closed.
            SharpRepairLoop(batch);


            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 3;
            batch.AddStep(step);



            step = new BatchStep(StepType.Normalize);
            batch.AddStep(step);

            step = new BatchStep(StepType.RotateN);
            step.Param1 = 2;
            batch.AddStep(step);
        }



        /// <summary>
        /// Appends one primary-original composite; alpha goes straight into fFilterPower.
        /// </summary>
        public void CompositeToPrimaryOriginal(BatchProcess batch, float alpha)
        {
            BatchStep step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = alpha;
            batch.AddStep(step);
        }

        /// <summary>
        /// Five steps: OrthNoiseRedux 50 for two passes, a light size-5 box at 8, OrthNoiseRedux 50
        /// again, then two composites at 0.5. It names no steps, so callers can insert it between
        /// their own named pairs.
        /// </summary>
        public void PrepScript(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.OrthNoiseRedux);
            step.iFilterPower = 50;
            step.OptimizeForSpeed = false;
            step.Passes = 2;
            batch.AddStep(step);
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.OptimizeForSpeed = false;
            step.iFilterPower = 8;
            step.FilterSize = 5;
            batch.AddStep(step);
            step = new BatchStep(StepType.OrthNoiseRedux);
            step.iFilterPower = 50;
            step.Passes = 2;
            batch.AddStep(step);
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.5f;
            batch.AddStep(step);
            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.5f;
            batch.AddStep(step);
        }

        /// <summary>
        /// Keeps a 33-pass UnSharp result, composites at 0.99 and runs MeltImage. It then blends
        /// back to the kept result at 0.66, runs MeltImage again and applies DeRing 5, plus a 0.166
        /// composite when composite is set.
        /// </summary>
        public void GausimerFilter(BatchProcess batch, bool composite)
        {
            string guid = System.Guid.NewGuid().ToString();

            // 33 passes at 0.1333, kept under guid for the Blend after the first MeltImage.
            BatchStep step = new BatchStep(StepType.UnSharp);
            step.Passes = 33;
            step.fFilterPower = 0.1333f;
            step.KeepOutput = true;
            step.StepPetName = guid;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.99f;
            batch.AddStep(step);

            // MeltImage is called with false, so it adds no composite of its own; the only
            // optional composite is this method's own.
            MeltImage(batch, false);

            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.66f;
            step.PriorStepPetName = guid;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // The second MeltImage runs after the kept result is released, so no name is
            // outstanding during it.
            MeltImage(batch, false);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 5;
            batch.AddStep(step);

            if (composite)
            {
                step = new BatchStep(StepType.CompositeToOriginal);
                step.fFilterPower = 0.166f;
                batch.AddStep(step);
            }

        }

        /// <summary>
        /// BlendedRepairFilter, then a snapshot around PrepScript blended back at 0.35, then
        /// BrightJuicyFX 4 and DeRing 5.
        /// </summary>
        public void Repair(BatchProcess batch)
        {
            BlendedRepairFilter(batch);
            string guid1 = Guid.NewGuid().ToString();

            // The snapshot is taken after BlendedRepairFilter has closed its own pair.
            BatchStep step = new BatchStep(StepType.NoOp);
            step.KeepOutput = true;
            step.StepPetName = guid1;
            batch.AddStep(step);

            PrepScript(batch);

            // Weight 0.35 against the image from before PrepScript.
            step = new BatchStep(StepType.Blend);
            step.PriorStepPetName = guid1;
            step.fFilterPower = 0.35f;
            step.ReleaseImage = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 4;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 5;
            batch.AddStep(step);

        }

        /// <summary>
        /// A 12-pass UnSharp at 0.2, a BrightJuicyFX kept under guidTmp, a 0.66 composite, and a
        /// 0.66 Blend with the kept BrightJuicyFX output.
        /// </summary>
        public void BlendedRepairFilter(BatchProcess batch)
        {
            string guidTmp;
            BatchStep step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.2f;
            step.Passes = 12;
            batch.AddStep(step);

            // The kept image is the BrightJuicyFX output, taken after the 12-pass UnSharp and
            // before the composite.
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 1;
            step.KeepOutput = true;
            guidTmp = System.Guid.NewGuid().ToString();

            step.StepPetName = guidTmp;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.66f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.66f;
            step.PriorStepPetName = guidTmp;
            step.ReleaseImage = true;
            batch.AddStep(step);


        }


        /// <summary>
        /// Applies a resample to 2048 square, a 20-pass UnSharp at 0.015, a box at 8, a 2-pass
        /// UnSharp at 0.01, a 0.5 composite, DeRing 3 and BrightJuicyFX 2. Unlike the Plan methods,
        /// its Resample leaves attemptNoDownSample unset.
        /// </summary>
        public void IntensiveRepairFilter(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(2048, 2048);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);



            // Twenty very light passes at 0.015, then a box at 8, then two passes at 0.01.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.015f;
            step.Passes = 20;
            batch.AddStep(step);


            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 5;
            step.iFilterPower = 8;
            batch.AddStep(step);



            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.01f;
            step.Passes = 2;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.5f;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 3;
            batch.AddStep(step);

            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 2;
            batch.AddStep(step);


        }

        /// <summary>
        /// Resamples to 2400 square and keeps that as the reference. A thresholded UnSharp follows,
        /// then two 5-pass Bilaterals around an Emboss, then BrightJuicyFX. It blends back to the
        /// reference at 0.46 and sharpens with SmartSharp 11 and a 3-pass UnSharp.
        /// </summary>
        public void DarkenOnlyFilter(BatchProcess batch, bool applyComposite)
        {
            BatchStep step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(2400, 2400);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            // The kept image is the resampled one, not the caller's input, and it is what the
            // Blend names later.
            step.KeepOutput = true;
            string guid = System.Guid.NewGuid().ToString();
            step.StepPetName = guid;
            batch.AddStep(step);


            // Thresholded UnSharp (threshold 20, size 18, power 12) with OptimizeForSpeed, the
            // first filter after the kept resample.
            step = new BatchStep(StepType.UnSharp);
            step.OptimizeForSpeed = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 20;
            step.FilterSize = 18;
            step.fFilterPower = 12f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.OptimizeForSpeed = true;
            step.FilterSize = 5;
            step.Passes = 5;
            batch.AddStep(step);

            step = new BatchStep(StepType.Emboss);
            step.Function = StepType.Emboss;
            step.FilterSize = 15;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.Passes = 5;
            step.FilterSize = 5;
            batch.AddStep(step);

            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 5;
            batch.AddStep(step);

            // The Blend at 0.46 names the kept 2400-square resample after both Bilaterals, the
            // Emboss and BrightJuicyFX 5.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.46f;
            step.PriorStepPetName = guid;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // Sharpening comes after the Blend: SmartSharp 11 at 4.0, then three UnSharp passes at
            // 0.25.
            step = new BatchStep(StepType.SmartSharp);
            step.OptimizeForSpeed = true;
            step.FilterSize = 11;
            step.fFilterPower = 4.0f;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.Function = StepType.UnSharp;
            step.Passes = 3;
            step.fFilterPower = 0.25f;
            batch.AddStep(step);


        }

        /// <summary>
        /// Thresholded YUV SmartSharp using the caller's threshold as a limit, then an Emboss of
        /// size 3, then a 2-pass UnSharp at 0.25.
        /// </summary>
        public void SharpCycleFilter(BatchProcess batch, int thresholdVal, bool HighQuality)
        {

            BatchStep step = new BatchStep(StepType.SmartSharp);
            step.fFilterPower = 2.2f;
            step.FilterSize = 9;
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            // thresholdVal is passed straight through; nothing here checks its range.
            step.ThresholdValue = (thresholdVal);
            step.ThesholdIsLimit = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Emboss);
            step.FilterSize = 3;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.Function = StepType.UnSharp;
            step.Passes = 2;
            step.fFilterPower = 0.25f;
            batch.AddStep(step);


        }

        /// <summary>
        /// Keeps a blue-shifted copy as guid1 and embosses, then blends back weighted by the
        /// complement of sharpIntensity. It unsharpens and blends again, box-sharpens and blends by
        /// sharpIntensity, and finally blends with guid1 at 0.85.
        /// </summary>
        public void GimpNL_FilterCycleWithUnsharp(BatchProcess batch, int sharpIntensity)
        {
            // This RGBAdjust both alters the image and provides the base, guid1, that the first
            // and last Blends name.
            BatchStep step = new BatchStep(StepType.RGBAdjust);
            step.KeepOutput = true;
            step.Blue = 1;
            string guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);

            step = new BatchStep(StepType.Emboss);
            step.FilterSize = 5;
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            // Integer subtraction, then float division: sharpIntensity 25 gives 0.75, and 30 gives
            // 0.7. Nothing here limits the range, so 120 gives -0.2.
            step.fFilterPower = (100 - sharpIntensity) / 100f;
            step.PriorStepPetName = guid1;
            // guid1 is not released here because the last Blend names it again; only that Blend
            // releases it.
            step.ReleaseImage = false;
            step.KeepOutput = true;
            string guid2 = Guid.NewGuid().ToString();
            step.StepPetName = guid2;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.75f; //sigma set
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 12;
            step.ThesholdIsLimit = true;
            batch.AddStep(step);

            // The second Blend also uses the complement weight; it names guid2, releases it, and
            // is kept as guid3.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = (100 - sharpIntensity) / 100f;
            step.PriorStepPetName = guid2;
            step.ReleaseImage = true;
            step.KeepOutput = true;
            string guid3 = Guid.NewGuid().ToString();
            step.StepPetName = guid3;
            batch.AddStep(step);




            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 16; //my size =size
            step.Use_YUV_ColorSpace = true;
            step.ThesholdIsLimit = true; //myclamphi
            batch.AddStep(step);

            step = new BatchStep(StepType.Blend);
            // This time the weight is sharpIntensity itself: 25 gives 0.25, the complement of the
            // two earlier Blends.
            step.fFilterPower = (sharpIntensity) / 100f;
            step.PriorStepPetName = guid3;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // The last Blend names guid1 at 0.85, the only release of guid1.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.85f;
            step.PriorStepPetName = guid1;
            step.ReleaseImage = true;
            batch.AddStep(step);

        }

        /// <summary>
        /// Runs two identical outer rounds. Each starts with three primary-original composites at
        /// 0.10 interleaved with UnSharp, then PrepScript, IntensiveRepairFilter, and
        /// GimpNL_FilterCycleWithUnsharp at 25. A kept NoOp and three more composite/UnSharp pairs
        /// follow, then SharpRepairLoop, a second repair run, and a PrepScript, composite and
        /// UnSharp tail.
        /// </summary>
        public void ReassimilateImage(BatchProcess batch)
        {
            // Every step inside the loop is appended twice, and the nested calls draw fresh GUIDs
            // each time.
            for (int q = 0; q < 2; q++)
            {

                for (int i = 0; i < 3; i++)
                {

                    // A composite at 0.10 against the primary original comes before every UnSharp
                    // in the inner loop.
                    BatchStep step = new BatchStep(StepType.CompositeToOriginal);
                    step.fFilterPower = 0.10f;
                    step.SearchDiskPrimaryOriginal = true;
                    batch.AddStep(step);
                    step = new BatchStep(StepType.UnSharp);
                    // Passes alternate by index: i = 0, 1, 2 gives 1, 2 and 1 passes, four in all
                    // per inner loop.
                    if (i % 2 == 0)
                        step.Passes = 1;
                    else
                        step.Passes = 2;
                    step.fFilterPower = 0.125f;
                    batch.AddStep(step);
                }



                PrepScript(batch);
                IntensiveRepairFilter(batch);

                // With 25, the Blends inside use weights 0.75, 0.75, 0.25 and a final 0.85.
                GimpNL_FilterCycleWithUnsharp(batch, 25);


                BatchStep step1 = new BatchStep(StepType.NoOp);
                step1.KeepOutput = true;
                string guid = System.Guid.NewGuid().ToString();
                step1.StepPetName = guid;
                batch.AddStep(step1);
                // Same interleave as the first inner loop, but with UnSharp power 0.25 instead of
                // 0.125.
                for (int i = 0; i < 3; i++)
                {

                    BatchStep step2 = new BatchStep(StepType.CompositeToOriginal);
                    step2.fFilterPower = 0.10f;
                    step2.SearchDiskPrimaryOriginal = true;
                    batch.AddStep(step2);
                    BatchStep step3 = new BatchStep(StepType.UnSharp);
                    if (i % 2 == 0)
                        step3.Passes = 1;
                    else
                        step3.Passes = 2;
                    step3.fFilterPower = 0.25f;
                    batch.AddStep(step3);
                }
                // Thirty more steps from SharpRepairLoop between the second inner loop and the
                // second PrepScript run.
                SharpRepairLoop(batch);

                PrepScript(batch);
                IntensiveRepairFilter(batch);
                GimpNL_FilterCycleWithUnsharp(batch, 25);


                // Each outer round ends with PrepScript, a 0.25 composite and a 2-pass UnSharp at
                // 0.1.
                PrepScript(batch);
                BatchStep step11 = new BatchStep(StepType.CompositeToOriginal);
                step11.fFilterPower = 0.25f;
                step11.SearchDiskPrimaryOriginal = true;
                batch.AddStep(step11);
                BatchStep step21 = new BatchStep(StepType.UnSharp);
                step21.Passes = 2;
                step21.fFilterPower = 0.1f;
                batch.AddStep(step21);
            }
        }


        /// <summary>
        /// BrightJuicyFX at 15, the highest value given to it in this class, then DeRing 3.
        /// </summary>
        public void Brilliance(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 15;
            batch.AddStep(step);


            step = new BatchStep(StepType.DeRing);
            step.Param1 = 3;
            batch.AddStep(step);


        }

        /// <summary>
        /// Applies an Emboss of size 7 and a 0.6 composite, an UnsharpMask, GammaAdjust 4 and
        /// another 0.6 composite, then SaturationAdjust 44.
        /// </summary>
        public void GentleMedianFilter(BatchProcess batch)
        {


            BatchStep step = new BatchStep(StepType.Emboss);
            step.FilterSize = 7;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.6f;
            batch.AddStep(step);

            // This UnsharpMask gets no fields set, unlike the one in
            // NoiseReductionThenLightUnsharp.
            step = new BatchStep(StepType.UnsharpMask);
            batch.AddStep(step);

            step = new BatchStep(StepType.GammaAdjust);
            step.Param1 = 4;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.6f;
            batch.AddStep(step);


            step = new BatchStep(StepType.SaturationAdjust);
            step.Param1 = 44;
            batch.AddStep(step);
        }

        /// <summary>
        /// Sets the batch flag, resamples to 1600 by 1200, then applies UnSharp, Bilateral, Emboss,
        /// Bilateral and SmartSharp, with a 0.5 composite when performComposite is set.
        /// </summary>
        public void SoftFocusFilter(BatchProcess batch, bool performComposite)
        {

            // Set before any step is added, as in OilPaint.
            batch.NoCompositingToOriginalsInScripts = true;

            BatchStep step = new BatchStep(StepType.Resample);
            // Unlike most resamples here, the target is not square: Size takes width 1600 and
            // height 1200.
            step.NewSize = new Size(1600, 1200);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 7;
            step.fFilterPower = 2.0f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Emboss);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.FilterSize = 5;
            batch.AddStep(step);
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 2.0f;
            batch.AddStep(step);
            // performComposite adds a 0.5 composite; NewBruteForceScript passes true.
            if (performComposite) {
                step = new BatchStep(StepType.CompositeToOriginal);
                step.fFilterPower = 0.5f;
                batch.AddStep(step);
            }

        }

        /// <summary>
        /// Applies a resample to 1600 by 1200, a wide UnSharp, Bilateral, an Emboss of size 15, a
        /// Median of size 33 and two more Bilaterals. A 0.1 composite is added when
        /// performComposite is set.
        /// </summary>
        public void MeltImage(BatchProcess batch, bool performComposite)
        {
            BatchStep step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(1600, 1200);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            // Size 33 at sigma 13 is the widest UnSharp size in this class.
            step = new BatchStep(StepType.UnSharp);
            step.OptimizeForSpeed = true;
            step.FilterSize = 33;
            step.fFilterPower = 13.0f;//sigma	
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);



            step = new BatchStep(StepType.Emboss);
            step.FilterSize = 15;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            // Median size 33, matching the UnSharp size above.
            step = new BatchStep(StepType.Median);
            step.FilterSize = 33;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.FilterSize = 5;
            batch.AddStep(step);
            step = new BatchStep(StepType.Bilateral);
            step.FilterSize = 5;
            batch.AddStep(step);

            // Both GausimerFilter calls pass false, so nothing is added there.
            if (performComposite) {
                step = new BatchStep(StepType.CompositeToOriginal);
                step.fFilterPower = 0.1f;
                batch.AddStep(step);
            }

        }

        /// <summary>
        /// Runs Repair, then four size-3 SmartSharps separated by an Emboss, a Median of size 7 and
        /// a Bilateral. Then come a 0.44 composite (twice when doComposite is set), ReLight, and a
        /// final UnSharp at 0.25.
        /// </summary>
        public void LastResort(BatchProcess batch, bool HighQuality, bool doComposite)
        {


            // Repair appends BlendedRepairFilter, PrepScript inside a snapshot pair, BrightJuicyFX
            // 4 and DeRing 5 before these sharpening steps.
            Repair(batch);

            BatchStep step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Emboss);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Median);
            step.FilterSize = 7;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            step.Use_YUV_ColorSpace = true;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.Bilateral);
            step.FilterSize = 5;
            step.Passes = 1;
            step.OptimizeForSpeed = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);



            step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.44f;
            batch.AddStep(step);
            // doComposite adds a second 0.44 composite right after the first.
            if (doComposite) {
                step = new BatchStep(StepType.CompositeToOriginal);
                step.fFilterPower = 0.44f;
                batch.AddStep(step);
            }
            // ReLight adds BrightJuicyFX 2 between the composites and the closing UnSharp.
            ReLight(batch);

            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            batch.AddStep(step);


        }



        /// <summary>
        /// Five rounds of PrepScript plus one 2-pass UnSharp at 0.1, and no named steps.
        /// </summary>
        public void SharpRepairLoop(BatchProcess batch)
        {
            // The loop count fixes the size: 5 rounds of 6 steps give 30 steps per call.
            for (int i = 0; i < 5; i++)
            {
                PrepScript(batch);

                BatchStep step = new BatchStep(StepType.UnSharp);
                step.Passes = 2;
                step.fFilterPower = 0.1f;
                batch.AddStep(step);



            }
        }

        /// <summary>
        /// Runs LastResort five times and links the runs with a chain of kept steps. A 0.6
        /// composite is kept as guid1, and each 0.4 Blend names the previous link and is kept as
        /// the next, ending with a Blend on guid4. ReLight closes the method.
        /// </summary>
        public void Trellis(BatchProcess batch)
        {
            // Each LastResort call gets true for both flags, so each adds two 0.44 composites.
            LastResort(batch, true, true);


            // The head of the chain: a 0.6 composite kept as guid1 after the first LastResort.
            BatchStep step = new BatchStep(StepType.CompositeToOriginal);
            step.fFilterPower = 0.6f;
            step.KeepOutput = true;
            string guid1 = Guid.NewGuid().ToString();
            step.StepPetName = guid1;
            batch.AddStep(step);




            LastResort(batch, true, true);
            // Each Blend releases the link it names and becomes the next link, so only one chain
            // name is outstanding at a time.
            step = new BatchStep(StepType.Blend);
            step.ReleaseImage = true;
            step.fFilterPower = 0.4f;
            step.KeepOutput = true;
            step.PriorStepPetName = guid1;
            string guid2 = Guid.NewGuid().ToString();
            step.StepPetName = guid2;
            batch.AddStep(step);

            LastResort(batch, true, true);

            step = new BatchStep(StepType.Blend);
            step.ReleaseImage = true;
            step.fFilterPower = 0.4f;
            step.KeepOutput = true;
            step.PriorStepPetName = guid2;
            string guid3 = Guid.NewGuid().ToString();
            step.StepPetName = guid3;
            batch.AddStep(step);

            LastResort(batch, true, true);

            step = new BatchStep(StepType.Blend);
            step.ReleaseImage = true;
            step.fFilterPower = 0.4f;
            step.KeepOutput = true;
            step.PriorStepPetName = guid3;
            string guid4 = Guid.NewGuid().ToString();
            step.StepPetName = guid4;
            batch.AddStep(step);
            LastResort(batch, true, true);

            // The fifth link blends with guid4 and releases it, which releases the last chain
            // name.
            step = new BatchStep(StepType.Blend);
            step.ReleaseImage = true;
            step.fFilterPower = 0.4f;
            step.KeepOutput = true;
            step.PriorStepPetName = guid4;
            batch.AddStep(step);
            ReLight(batch);




        }

        /// <summary>
        /// Fixed-size version of the Plan pipeline with no sharpLevel: Erode 2, Median 5 and
        /// SmartSharp at 4500 square, sharpening with a box/unsharp/box run at 3900 square, then a
        /// resample to 2048 square.
        /// </summary>
        public void PlanB(BatchProcess batch)
        {


            BatchStep step;
            // None of PlanB's three resamples sets attemptNoDownSample.
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(4500, 4500);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);
            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 2.2f;
            batch.AddStep(step);
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(3900, 3900);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);


            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            step.Passes = 1;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 32;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);

            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.iFilterPower = 16;
            batch.AddStep(step);


            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(2048, 2048);

            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            batch.AddStep(step);



        }



        /// <summary>
        /// Unlike PlanD, treats the Once levels alongside SubPixel without remapping them, always
        /// adds the softening UnSharp, and adds no composites. Once and SubPixel share sizes,
        /// SmartSharp power and bicubic interpolation. The six SubPixel and Once levels get the
        /// box/unsharp/box run, and the two PlusPullLight levels keep and blend.
        /// </summary>
        public void PlanC(BatchProcess batch, bool relightImage, Sharpness sharpLevel)
        {

            BatchStep step;
            // 3300 and 2048 by default; SubPixel and Once use 3900 and 2048.
            int nSizeX = 3300;
            int nSizeY = 2048;
            if (sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.Once)
            {
                nSizeX = 3900;
                nSizeY = 2048;
            }
            if(nSizeY > 4500) {
                nSizeY = 4500;
            }
            if(nSizeX > 4500) {
                nSizeX = 4500;
            }
            int nInitSize = 4500;
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(nInitSize, nInitSize);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            // Added for every level here, SubPixel included: 2 passes, 3 for Repair and 4 for
            // RepairLight.
            step = new BatchStep(StepType.UnSharp);
            step.Passes = 2;
            if (sharpLevel == Sharpness.Repair) {
                step.Passes = 3;
            }
            if (sharpLevel == Sharpness.RepairLight) {
                step.Passes = 4;
            }
            step.fFilterPower = 0.15f;
            batch.AddStep(step);

            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);


            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            if(sharpLevel == Sharpness.RepairLight) {
                step.FilterSize = 7;
            }
            batch.AddStep(step);


            // SmartSharp 2.2, or 2.33 for SubPixel and Once.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 2.2f;
            if(sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.Once)
            {
                step.fFilterPower = 2.33f;
            }
            batch.AddStep(step);


            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeX,nSizeX);
            if(sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.Once)
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            else
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            }
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1.0f;
            batch.AddStep(step);


            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);



            // Power 0.2 for SubPixel, Once, SubPixelLight and OnceLight, and 0.25 otherwise.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            if(sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.Once ||
                sharpLevel == Sharpness.SubPixelLight ||
                sharpLevel == Sharpness.OnceLight)
            {
                step.fFilterPower = 0.2f;
            }
            string guidA = System.Guid.NewGuid().ToString();
            step.Passes = 1;
            if(sharpLevel == Sharpness.SubPixelPlusPullLight ||
                sharpLevel == Sharpness.OncePlusPullLight)
            {
                step.KeepOutput = true;
                step.StepPetName = guidA;
            }
            batch.AddStep(step);


            // Six levels get the box/unsharp/box run; Repair, RepairLight and any other level skip
            // it.
            if(sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.SubPixelLight ||
                sharpLevel == Sharpness.SubPixelPlusPullLight ||
                sharpLevel == Sharpness.Once ||
                sharpLevel == Sharpness.OnceLight ||
                sharpLevel == Sharpness.OncePlusPullLight)
            {
                // Step 4 Sharpen
                step = new BatchStep(StepType.ChineeseBoxSharp);
                step.iFilterPower = 32;
                step.FilterSize = 5;
                // Only SubPixel, not Once, lowers the first box power to 24.
                if(sharpLevel == Sharpness.SubPixel) {
                    step.iFilterPower = 24;
                }
                batch.AddStep(step);

                step = new BatchStep(StepType.UnSharp);
                step.FilterSize = 3;
                step.fFilterPower = 1.0f;
                batch.AddStep(step);

                // Step 5 Sharpen
                step = new BatchStep(StepType.ChineeseBoxSharp);
                step.iFilterPower = 16;
                step.FilterSize = 5;
                batch.AddStep(step);
            }

            // Both PlusPullLight levels blend the kept sharpen output back. KeepOutput is set for
            // both levels, so the Blend always names a GUID that a step stored.
            if(sharpLevel == Sharpness.SubPixelPlusPullLight ||
                sharpLevel == Sharpness.OncePlusPullLight)
            {
                step = new BatchStep(StepType.Blend);
                step.PriorStepPetName = guidA;
                step.ReleaseImage = true;
                step.fFilterPower = 0.5f;
                batch.AddStep(step);
            }

            // Final resample to 2048 square for every level.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeY,nSizeY);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            if(sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.Once)
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            batch.AddStep(step);

        }

        /// <summary>
        /// Remaps the Once and NoFX levels onto the SubPixel and Repair levels, then runs the same
        /// chain as PlanDMay25. The sizes are picked before the remap, so Once runs the SubPixel
        /// branches but keeps the default sizes of 3200 and 1440.
        /// </summary>
        public void PlanD(BatchProcess batch, bool relightImage, Sharpness sharpLevel)
        {

            BatchStep step;
            int nSizeX = 3200;
            int nSizeY = 1440;
            if(sharpLevel == Sharpness.SubPixel)
            {
                nSizeX = 3900;
                nSizeY = 2048;
            }
            // After this chain, OnceNoFX runs as Repair with 3 softening passes, and SubPixelNoFX
            // runs as RepairLight with 4 passes and Median 7.
            if(sharpLevel == Sharpness.Once)
            {
                sharpLevel = Sharpness.SubPixel;
            }
            else if(sharpLevel == Sharpness.OnceLight)
            {
                sharpLevel = Sharpness.SubPixelLight;
            }
            else if(sharpLevel == Sharpness.OncePlusPullLight)
            {
                sharpLevel = Sharpness.SubPixelPlusPullLight;
            }
            else if(sharpLevel == Sharpness.OnceNoFX)
            {
                sharpLevel = Sharpness.Repair;
            }
            else if(sharpLevel == Sharpness.SubPixelNoFX)
            {
                sharpLevel = Sharpness.RepairLight;
            }
            if(nSizeY > 4500) {
                nSizeY = 4500;
            }
            if(nSizeX > 4500) {
                nSizeX = 4500;
            }
            int nInitSize = 4500;
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(nInitSize, nInitSize);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            // After the remap, OnceLight skips this UnSharp because it now reads SubPixelLight.
            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    break;
                default:
                    step = new BatchStep(StepType.UnSharp);
                    step.Passes = 2;
                    if (sharpLevel == Sharpness.Repair) {
                        step.Passes = 3;
                    }
                    if (sharpLevel == Sharpness.RepairLight) {
                        step.Passes = 4;
                    }
                    step.fFilterPower = 0.15f;
                    batch.AddStep(step);
                    break;
            }

            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.780f;
            batch.AddStep(step);


            step = new BatchStep(StepType.Erode);
            step.FilterSize = 2;
            batch.AddStep(step);


            step = new BatchStep(StepType.Median);
            step.FilterSize = 5;
            step.OptimizeForSpeed = true;
            if(sharpLevel == Sharpness.RepairLight) {
                step.FilterSize = 7;
            }
            batch.AddStep(step);


            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.66f;
            batch.AddStep(step);

            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 1.25f;
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 10;
            step.ThesholdIsLimit = true;
            // SubPixel, which now includes a remapped Once, raises the power to 1.6.
            if(sharpLevel == Sharpness.SubPixel) {
                step.fFilterPower = 1.6f;
            }
            batch.AddStep(step);


            // nSizeX is still 3200 for a remapped Once, since only a SubPixel passed in set 3900.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeX,nSizeX);
            if(sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            else
            {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            }
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.FilterSize = 3;//2,3
            step.fFilterPower = 0.75f;
            step.Use_YUV_ColorSpace = true;
            step.ApplyThreshold = true;
            step.ThresholdValue = 10;
            step.ThesholdIsLimit = true;
            batch.AddStep(step);


            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 0.75f;
            batch.AddStep(step);



            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            if(sharpLevel == Sharpness.SubPixel ||
                sharpLevel == Sharpness.SubPixelLight) {
                step.fFilterPower = 0.2f;
            }
            string guidA = System.Guid.NewGuid().ToString();
            step.Passes = 1;
            if(sharpLevel == Sharpness.SubPixelPlusPullLight)
            {
                step.KeepOutput = true;
                step.StepPetName = guidA;
            }
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.78f;
            batch.AddStep(step);

            // A remapped Once, OnceLight or OncePlusPullLight reaches the trio through its
            // SubPixel counterpart.
            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                case Sharpness.SubPixelPlusPullLight:
                    step = new BatchStep(StepType.ChineeseBoxSharp);
                    step.iFilterPower = 32;
                    step.OptimizeForSpeed = true;
                    step.FilterSize = 5;
                    if (sharpLevel == Sharpness.SubPixel) {
                        step.iFilterPower = 24;
                    }
                    batch.AddStep(step);
                    step = new BatchStep(StepType.UnSharp);
                    step.FilterSize = 3;
                    step.fFilterPower = 0.75f;
                    step.Use_YUV_ColorSpace = true;
                    step.ApplyThreshold = true;
                    step.ThresholdValue = 10;
                    step.ThesholdIsLimit = true;
                    batch.AddStep(step);
                    step = new BatchStep(StepType.ChineeseBoxSharp);
                    step.iFilterPower = 16;
                    step.OptimizeForSpeed = true;
                    step.FilterSize = 5;
                    batch.AddStep(step);
                    break;
            }

            if(sharpLevel == Sharpness.SubPixelPlusPullLight)
            {
                step = new BatchStep(StepType.Blend);
                step.PriorStepPetName = guidA;
                step.ReleaseImage = true;
                step.fFilterPower = 0.5f;
                batch.AddStep(step);
            }

            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            step.fFilterPower = 0.78f;
            batch.AddStep(step);

            // nSizeY is 2048 only when SubPixel was passed in. A remapped Once gets 1440 square,
            // yet bicubic interpolation, because sharpLevel now reads SubPixel.
            step = new BatchStep(StepType.Resample);
            step.attemptNoDownSample = true;
            step.NewSize = new Size(nSizeY,nSizeY);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            if(sharpLevel == Sharpness.SubPixel) {
                step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            batch.AddStep(step);

        }


        /// <summary>
        /// Appends a single Normalize step.
        /// </summary>
        public void TestNormalize(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.Normalize);
            batch.AddStep(step);
        }


        /// <summary>
        /// Runs an optional SmartSharp and OrthNoiseRedux pre-pass, an upscale to 4200 square,
        /// softening, an Erode, then an UnSharp or Median by level, and an UnsharpMask. A resample
        /// to 3600 square, noise and box steps and six effect steps follow, then a primary-original
        /// composite at finalCompositAmt. No step is named, so callers can place it inside their
        /// own named pairs.
        /// </summary>
        public void PlanE(BatchProcess batch, bool relightImage, Sharpness sharpLevel, double finalCompositAmt)
        {

            BatchStep step;

            // Every level but SubPixel opens with a YUV SmartSharp (size 3, sigma 1.0,
            // iFilterPower 24) and OrthNoiseRedux 42.
            if(sharpLevel != Sharpness.SubPixel) {
                step = new BatchStep(StepType.SmartSharp);
                step.FilterSize = 3;
                step.iFilterPower = 24;//tweak g
                step.fFilterPower = 1.0f;//sigma
                step.Use_YUV_ColorSpace = true;
                batch.AddStep(step);

                step = new BatchStep(StepType.OrthNoiseRedux);
                step.iFilterPower = 42;
                batch.AddStep(step);
            }
            // Upscale to 4200 square, smaller than the 4500 used by the other Plan methods.
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(4200, 4200);
            step.attemptNoDownSample = true;
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    break;
                default:
                    step = new BatchStep(StepType.UnSharp);
                    step.Passes = 2;
                    if (sharpLevel == Sharpness.Repair) {
                        step.Passes = 3;
                    }
                    if (sharpLevel == Sharpness.RepairLight) {
                        step.Passes = 4;
                    }
                    step.fFilterPower = 0.15f;
                    batch.AddStep(step);
                    break;
            }


            // Erode size 2 for SubPixel and 3 for every other level, SubPixelLight included.
            int simplFilterSize = 2;
            if (sharpLevel != Sharpness.SubPixel) {
                simplFilterSize = 3;
            }
            step = new BatchStep(StepType.Erode);
            step.FilterSize = simplFilterSize;
            batch.AddStep(step);

            // SubPixel and SubPixelLight get a size-5 or size-7 UnSharp at 2.0; all other levels
            // get a Median of size 7, or 9 for RepairLight.
            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    step = new BatchStep(StepType.UnSharp);
                    step.FilterSize = 5;
                    if(sharpLevel == Sharpness.SubPixelLight) {
                        step.FilterSize = 7;
                    }
                    step.fFilterPower = 2.0f;
                    batch.AddStep(step);
                    break;
                default:
                    step = new BatchStep(StepType.Median);
                    step.FilterSize = 7;
                    if(sharpLevel == Sharpness.RepairLight) {
                        step.FilterSize = 9;
                    }
                    batch.AddStep(step);
                    break;

            }


            // UnsharpMask of size 5 at power 11, for every level.
            step = new BatchStep(StepType.UnsharpMask);
            step.FilterSize = 5;
            step.iFilterPower = 11;
            batch.AddStep(step);


            // Unlike the 4200 upscale, this downscale to 3600 square does not set
            // attemptNoDownSample.
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(3600, 3600);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBicubic;
            batch.AddStep(step);

            step = new BatchStep(StepType.ShatterX);
            step.iFilterPower = 8;
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.16f;
            step.Passes = 1;
            batch.AddStep(step);

            step = new BatchStep(StepType.OrthNoiseRedux);
            step.iFilterPower = 56;
            batch.AddStep(step);

            // The box power falls for the sharper levels: 10 for SubPixel, 12 for SubPixelLight
            // and 16 otherwise.
            step = new BatchStep(StepType.ChineeseBoxSharp);
            step.FilterSize = 5;
            if (sharpLevel == Sharpness.SubPixel) {
                step.iFilterPower = 10;
            } else if (sharpLevel == Sharpness.SubPixelLight) {
                step.iFilterPower = 12;
            } else {
                step.iFilterPower = 16;
            }
            batch.AddStep(step);

            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.25f;
            // One pass for SubPixel and SubPixelLight, two for the rest.
            switch (sharpLevel)
            {
                case Sharpness.SubPixel:
                case Sharpness.SubPixelLight:
                    step.Passes = 1;
                    break;
                default:
                    step.Passes = 2;
                    break;
            }
            batch.AddStep(step);


            // Six effect steps follow for every level: BrightJuicyFX 4, ColorEmboss 1, DeRing 1,
            // HighLowAdjust 3, 2, -2, DeepColorGlow 8 and RotateN 2.
            step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 4;
            batch.AddStep(step);

            step = new BatchStep(StepType.ColorEmboss);
            step.Param1 = 1;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeRing);
            step.Param1 = 1;
            batch.AddStep(step);

            step = new BatchStep(StepType.HighLowAdjust);
            step.Param1 = 3;
            step.Param2 = 2;
            step.Param3 = -2;
            batch.AddStep(step);

            step = new BatchStep(StepType.DeepColorGlow);
            step.Param1 = 8;
            batch.AddStep(step);

            step = new BatchStep(StepType.RotateN);
            step.Param1 = 2;
            batch.AddStep(step);




            //finalStep
            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            // finalCompositAmt is narrowed from double to float; the callers here pass 0.80, 0.98
            // and 0.85.
            step.fFilterPower = (float) finalCompositAmt;
            batch.AddStep(step);

        }

        /// <summary>
        /// Grade-driven recipe: repair and sharpen passes are interleaved with primary-original
        /// composites whose strength falls as imageGrades rises. A PlanE run takes its level from
        /// imageGrades. When postFilter is set, a second PlanE chain ends by blending with a kept
        /// RotateN output.
        /// </summary>
        public void BruteForceGradedScript(BatchProcess batch, bool postFilter, float imageGrades)
        {

            // Opens with IntensiveRepairFilter and SharpRepairLoop before any grade-dependent
            // step.
            IntensiveRepairFilter(batch);

            SharpRepairLoop(batch);
            BatchStep step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            // Worked example: grade 3.2 gives 0.5 here and 0.7 at the next composite, while grade
            // 2.0 gives 0.66 and 0.85.
            if (imageGrades > 2.5f){
                step.fFilterPower = 0.5f; 
            } else {
                step.fFilterPower = 0.66f; 
            }
            batch.AddStep(step);


            // YUV SmartSharp of size 5 at 1.25 between the first two composites.
            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 5;
            step.fFilterPower = 1.25f;
            step.Use_YUV_ColorSpace = true;
            batch.AddStep(step);

            step = new BatchStep(StepType.CompositeToOriginal);
            step.SearchDiskPrimaryOriginal = true;
            if (imageGrades > 2.5) {
                step.fFilterPower = 0.7f; 
            } else {
                step.fFilterPower = 0.85f; 
            }
            batch.AddStep(step);
            // DeRing 2, then another IntensiveRepairFilter before PlanE.
            step = new BatchStep(StepType.DeRing);
            step.Param1 = 2;
            batch.AddStep(step);


            IntensiveRepairFilter(batch);

            // PlanE 
            Sharpness sharp;
            // Grade 4 or more picks SubPixel, 3 up to 4 picks SubPixelLight, and below 3 picks
            // SubPixelPlusPullLight; 3.2 gives SubPixelLight.
            if (imageGrades >= 4) {
                sharp = Sharpness.SubPixel;
            }
            else if (imageGrades >= 3)
            {
                sharp = Sharpness.SubPixelLight;
            }
            else
            {
                sharp = Sharpness.SubPixelPlusPullLight;
            }
            // PlanE ends with its own 0.98 composite against the primary original.
            PlanE(batch, false, sharp, 0.98);

            // SharpRepairLoop runs after PlanE's final composite.
            SharpRepairLoop(batch);


            step = new BatchStep(StepType.CompositeToOriginal);
            // Grade 3.2 gives 0.66, and 2.0 gives 0.8.
            if (imageGrades >= 3) {
                step.fFilterPower = 0.66f; 
            } else {
                step.fFilterPower = 0.8f; 
            }
            step.SearchDiskPrimaryOriginal = true;
            batch.AddStep(step);

            SharpRepairLoop(batch);


            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 3;
            step.fFilterPower = 1f;
            batch.AddStep(step);

            IntensiveRepairFilter(batch);

            step = new BatchStep(StepType.CompositeToOriginal);
            // Three bands: 3.2 is below 3.5 but above 2, so it gives 0.7; 2.0 is not above 2, so
            // it gives 0.8.
            if (imageGrades >= 3.5) {
                step.fFilterPower = 0.6f; 
            } else if (imageGrades > 2) {
                step.fFilterPower = 0.7f; 
            } else {
                step.fFilterPower = 0.8f; 
            }
            step.SearchDiskPrimaryOriginal = true;
            batch.AddStep(step);


            // Normalize is added for every grade; the RotateN built next is not.
            step = new BatchStep(StepType.Normalize);
            batch.AddStep(step);
            // This RotateN is appended only when postFilter is set; it is then kept under guid so
            // the Blend at the end of the postFilter block can name it.
            step = new BatchStep(StepType.RotateN);
            step.Param1 = 2;

            string guid = System.Guid.NewGuid().ToString();
            if (postFilter) {
                step.KeepOutput = true;
                step.StepPetName = guid;

                batch.AddStep(step);
            }
            step = new BatchStep(StepType.CompositeToOriginal);
            // Five bands from 0.42 to 0.6: grade 3.2 gives 0.45, 2.0 gives 0.5, and 1.0 gives 0.6.
            if (imageGrades >= 3.5f) {
                step.fFilterPower = 0.42f;
            } else if (imageGrades >= 3){
                step.fFilterPower = 0.45f;
            } else if (imageGrades > 2.25) {
                step.fFilterPower = 0.475f; 
            } else if (imageGrades > 1.5f) {
                step.fFilterPower = 0.5f; 
            } else {
                step.fFilterPower = 0.6f; 
            }
            step.SearchDiskPrimaryOriginal = true;
            batch.AddStep(step);


            if (postFilter) {
                // At SubPixelPlusPullLight, PlanE takes its default branches: pre-pass, 2-pass
                // softening, Erode 3, Median 7 and box 16. It adds no named pair of its own, so
                // guid is still outstanding for the Blend below.
                PlanE(batch, false, Sharpness.SubPixelPlusPullLight, 0.85);
                step = new BatchStep(StepType.BrightJuicyFX);
                step.Param1 = 1;
                batch.AddStep(step);
                step = new BatchStep(StepType.RGBAdjust);
                step.Blue = 3;
                step.Green = -2;
                batch.AddStep(step);
                step = new BatchStep(StepType.DeRing);
                step.Param1 = 2;
                batch.AddStep(step);
                // Repair steps and a YUV box sharpen at 24, then a 0.8 composite, all before the
                // Blend that names guid.
                IntensiveRepairFilter(batch);
                SharpRepairLoop(batch);
                step = new BatchStep(StepType.ChineeseBoxSharp);
                step.FilterSize = 5;
                step.Use_YUV_ColorSpace = true;
                step.iFilterPower = 24; 
                batch.AddStep(step);
                step = new BatchStep(StepType.CompositeToOriginal);
                step.fFilterPower = 0.8f; 
                step.SearchDiskPrimaryOriginal = true;
                batch.AddStep(step);
                // Names the RotateN output kept before the grade composite and releases it.
                step = new BatchStep(StepType.Blend);
                step.PriorStepPetName = guid;
                step.ReleaseImage = true;
                step.fFilterPower = 0.66f;
                batch.AddStep(step);
                //optional
                step = new BatchStep(StepType.Normalize);
                batch.AddStep(step);
            }



        }



        /// <summary>
        /// A single BrightJuicyFX step at 2; PlanCMay15, LastResort and Trellis call it.
        /// </summary>
        public void ReLight(BatchProcess batch)
        {
            BatchStep step = new BatchStep(StepType.BrightJuicyFX);
            step.Param1 = 2;
            batch.AddStep(step);
        }


        /// <summary>
        /// Resamples to 1024 square and keeps that as guid1, applies a size-21 SmartSharp and an
        /// Emboss, blends back at 0.7, and finishes with a 3-pass UnSharp at 0.33.
        /// </summary>
        public void FixupBadSmallDistoredImage(BatchProcess batch)
        {

            BatchStep step;

            string guid1 = Guid.NewGuid().ToString();

            // 1024 square, bilinear, kept as guid1 so the Blend after the Emboss reaches back to
            // the resized image.
            step = new BatchStep(StepType.Resample);
            step.NewSize = new Size(1024, 1024);
            step.Interpolation = Drawing2D.InterpolationMode.HighQualityBilinear;
            step.KeepOutput = true;
            step.StepPetName = guid1;
            batch.AddStep(step);


            step = new BatchStep(StepType.SmartSharp);
            step.FilterSize = 21;
            // Sigma from size: 21 times 0.44 gives 9.24.
            step.fFilterPower = step.FilterSize * 0.44f;
            batch.AddStep(step);


            step = new BatchStep(StepType.Emboss);
            step.FilterSize = 5;
            step.Passes = 1;
            batch.AddStep(step);

            // The Blend at 0.7 names the kept resample and releases it.
            step = new BatchStep(StepType.Blend);
            step.fFilterPower = 0.7f;
            step.PriorStepPetName = guid1;
            step.ReleaseImage = true;
            batch.AddStep(step);

            // Three passes at 0.33 after the kept image has been released.
            step = new BatchStep(StepType.UnSharp);
            step.fFilterPower = 0.33f;
            step.Passes = 3;
            batch.AddStep(step);

        }

    }
}
