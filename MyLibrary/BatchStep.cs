/*
 * Holds the settings and working state for one step of a batch image-processing sequence: the
 * operation type, filter size and strength, threshold, resize target, interpolation mode, pass
 * count and how the step's output is kept. The constructor hands off to initFields, which can also
 * be called later to reset an existing step to defaults for a new StepType. Public properties
 * mostly pass straight through to the internal fields. Only StepNumber and Image check what they
 * are given, and neither of them throws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyLibrary
{
    public class BatchStep
    {
        internal int nPasses = 1;
        /// <summary>
        /// Starting value for quota, which is exposed as CyclesPerTimeSlice; initFields restores it
        /// on every reset.
        /// </summary>
        public const int defaultQSize = 33;

        internal StepType stepSpecification;
        internal int stepNumber;
        internal string stepPetName;  // 'short name'
        internal bool bKeepOutput;
        internal string priorStepPetName;
        internal bool bReleaseTempImage;
        internal int kDiameter;
        internal float fFilterPowerParam;	//1.0f = 'normal' strength		real, (floating point) power setting: e.g., sublimation's strength, smear's line length
        internal int iFilterPowerParam;		//	integer power/param							smear's angular precision
        internal Size size;
        /// <summary>
        /// Five general integer parameters. Only the first three are reachable through public
        /// properties (Param1–3 and Red/Green/Blue); adjust4 and adjust5 can only be set from
        /// inside the library.
        /// </summary>
        internal int adjust1, adjust2, adjust3, adjust4, adjust5;
        internal string directoryName;
        internal string pathFileExt;
        internal string fileName;
        internal Bitmap image;
        internal bool bSaveTempFile, bSavedToDisk;
        internal InterpolationMode interpolation;
        internal int threshold;
        internal bool bThresholdIsLowerLimit; //if true, threshold is a lower limit, else upper
        internal int CurrentFileNo;
        internal bool optimize;
        internal bool applyThreshold;
        internal bool useCS_YUV;
        internal int quota;
        internal int imageWidth, imageHeight;
        public bool attemptNoDownSample;
        bool quickKernel;
        internal bool attemptLocatePrimaryOrig;


        public BatchStep(StepType t)
        {
            initFields(t);
        }

        /// <summary>
        /// Not every field is reset here: size, interpolation, fileName, CurrentFileNo,
        /// attemptNoDownSample and quickKernel keep whatever values they already had, so reusing a
        /// step carries them over to the new StepType.
        /// </summary>
        public void initFields(StepType t)
        {
            // -1 marks a step with no number yet. The StepNumber setter accepts only 1 to 499, so
            // it cannot put this value back.
            stepNumber = -1;
            // Both names start as the literal string "NONE" rather than null, so code that
            // compares names always gets a string.
            priorStepPetName = "NONE";
            bKeepOutput = false;
            stepPetName = "NONE";
            nPasses = 1;
            bReleaseTempImage = false;


            stepSpecification = t;
            imageHeight = 0;
            imageWidth = 0;
            // Only the reference is dropped here; any Bitmap held before the reset is not disposed
            // by this method.
            image = null;
            iFilterPowerParam = 0;
            fFilterPowerParam = 0.0f;
            bSaveTempFile = false;
            directoryName = "";
            pathFileExt = "";
            kDiameter = 0;
            threshold = 0;
            bThresholdIsLowerLimit = false;
            adjust1 = adjust2 = adjust3 = adjust4 = adjust5 = 0;
            // The quota becomes 33, the value of defaultQSize.
            quota = defaultQSize;
            bSavedToDisk = false;
            optimize = false;
            applyThreshold = false;
            useCS_YUV = false;
            attemptLocatePrimaryOrig = false;
        }

        #region properties and 'get/set methods'
        public StepType Function
        {
            get { return stepSpecification; }
            set { stepSpecification = value; }
        }

        public string StepFunctionToString
        {
            get { return stepSpecification.ToString(); }
        }

        public int Param1
        {
            get { return adjust1; }
            set { adjust1 = value; }
        }

        public bool UseQuickApplicator
        {
            get { return quickKernel; }
            set { quickKernel = value; }
        }

        public bool SearchDiskPrimaryOriginal
        {
            get { return attemptLocatePrimaryOrig; }
            set { attemptLocatePrimaryOrig = value; }
        }

        public int Param2
        {
            get { return adjust2; }
            set { adjust2 = value; }
        }

        

        public int Param3
        {
            get { return adjust3; }
            set { adjust3 = value; }
        }

        /// <summary>
        /// Red is another name for adjust1, the same field as Param1, so setting Red to 200 also
        /// makes Param1 read 200. Green and Blue share fields with Param2 and Param3 in the same
        /// way.
        /// </summary>
        public int Red
        {
            get { return adjust1; }
            set { adjust1 = value; }
        }

        public int Green
        {
            get { return adjust2; }
            set { adjust2 = value; }
        }


        public int Blue
        {
            get { return adjust3; }
            set { adjust3 = value; }
        }

        public int StepNumber
        {
            get { return stepNumber; }
            // Values outside the range are ignored without any error. For example, assigning 0 or
            // 500 leaves the previous number in place, which is still -1 right after initFields.
            set { if (value > 0 && value < 500) stepNumber = value; }
        }

        public Bitmap Image
        {
            get { return image; }
            // A null assignment is ignored, so this property cannot clear the image; only
            // initFields sets it back to null.
            set { if (value != null) image = value; }
        }

        public int FilterSize
        {
            get { return kDiameter; }
            set { kDiameter = value; }
        }

        public float fFilterPower
        {
            get { return fFilterPowerParam; }
            set { fFilterPowerParam = value; }
        }

        public int iFilterPower
        {
            get { return iFilterPowerParam; }
            set { iFilterPowerParam = value; }
        }

        public bool OptimizeForSpeed
        {
            get { return optimize; }
            set { optimize = value; }
        }

        public bool ApplyThreshold
        {
            get { return applyThreshold; }
            set { applyThreshold = value; }
        }

        public int ThresholdValue
        {
            get { return threshold; }
            set { threshold = value; }
        }

        /// <summary>
        /// After initFields this is false, which makes the threshold an upper limit until it is
        /// changed.
        /// </summary>
        public bool ThesholdIsLimit
        {
            get { return bThresholdIsLowerLimit; }
            set { bThresholdIsLowerLimit = value; }
        }

        public Size NewSize
        {
            get { return size; }
            set { size = value; }
        }

        public bool OutputStepToDebugFile
        {
            get { return bSaveTempFile; }
            set { bSaveTempFile = value; }
        }

        public int CyclesPerTimeSlice
        {
           get { return quota; }
           set { quota = value; }
        }

        public InterpolationMode Interpolation
        {
            get { return interpolation; }
            set { interpolation = value; }
        }

        /// <summary>
        /// Starts at 1 from both the field initializer and initFields. The setter accepts any
        /// value, including zero or a negative number.
        /// </summary>
        public int Passes
        {
            get { return nPasses; }
            set { nPasses = value; }
        }

        public bool Use_YUV_ColorSpace
        {
            get { return useCS_YUV; }
            set { useCS_YUV = value; }
        }


        //while executing function in batch sequence how to treat its tempFile output
        public bool KeepOutput
        {
            get { return bKeepOutput; }
            set { bKeepOutput = value; }
        }

        /// <summary>
        /// Only stores the flag; nothing in this class releases or disposes the image based on it.
        /// </summary>
        public bool ReleaseImage
        {
            get { return bReleaseTempImage; }
            set { bReleaseTempImage = value; }
        }


        //'name' maintains downstream dependency
        public string StepPetName
        {
            get { return stepPetName; }
            set { stepPetName = value; }
        }
       
        /// <summary>
        /// Starts as "NONE" after initFields, like StepPetName, and accepts any string, including
        /// null.
        /// </summary>
        public string PriorStepPetName
        {
            get { return priorStepPetName; }
            set { priorStepPetName = value; }
        }

        #endregion
    }
}
