/*
 * Holds a batch run's progress counters as plain read/write properties. No property checks or
 * derives anything, so each value, TotalProgress included, is only what a caller last set. Two
 * delegate types pass either the whole object or a float and an int to listeners.
 */
namespace MyLibrary
{
	public class ProgressData
	{
		private int _pass;
		private int _totalPasses;
        private int _currentStep;
        private int _totalSteps;
        private int _totalFiles;
        private int _currentFile;
        private int _totalStepsAndPasses;
        private int _stepsAndPassesComplete;
        private string _jobFriendlyName;
        private string _fileName;
        private float _filterProgress = 0;
        private int _scanLine;
        private float _totalProgress = 0;

        public ProgressData()
        {
        }

        /// <summary>
        /// Not computed from the pass, step or file counters, and no range is enforced.
        /// </summary>
        public float TotalProgress
        {
            get {return _totalProgress;}
            set { _totalProgress = value; }
        }

        public float FilterProgress
        {
            get {return _filterProgress;}
            set {_filterProgress = value;}
        }
        public int ScanLine 
        {
            get { return _scanLine; }
            set { _scanLine = value; }
        }
        /// <summary>
        /// These two counts are separate fields. Nothing keeps StepsAndPassesDone at or below
        /// stepNPassCnt.
        /// </summary>
        public int stepNPassCnt { get { return _totalStepsAndPasses; } set { _totalStepsAndPasses = value; } }
        public int StepsAndPassesDone { get { return _stepsAndPassesComplete; } set { _stepsAndPassesComplete = value; } }
        public string FileName
        {
            get { return _fileName;} 
            set { _fileName = value;}
        }
        public string JobFriendlyName
        {
            get { return _jobFriendlyName;} 
            set { _jobFriendlyName = value;}
        }
 
		public int Pass
        {
			get  { return  _pass;}
			set  { _pass = value;}
		}

		public int TotalPasses
		{
			get  { return  _totalPasses;}
			set  { _totalPasses = value;}
		}
		
		public int CurrentStep
		{
			get  { return  _currentStep;}
			set  { _currentStep = value;}
		}

		public int TotalSteps
		{
			get  { return  _totalSteps;}
			set  { _totalSteps = value;}
		}

		public int TotalFiles
		{
			get  { return  _totalFiles;}
			set  { _totalFiles = value;}
		}
		
		public int CurrentFile
		{
			get  { return  _currentFile;}
			set  { _currentFile = value;}
		}
	}

    /// <summary>
    /// ProgressData is a class, so the handler receives a reference. Writes to that same instance
    /// after the call are visible through it.
    /// </summary>
    public delegate void BatchProgressDelg(MyLibrary.ProgressData e);
    public delegate void FilterProgressDelgType(float progress, int dataProcessed);
}
