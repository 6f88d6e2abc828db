using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;

namespace fenbeVio
{
	/// <summary>
	/// A .NET class for managing preference settings for applications.<br/>
	/// <br/>
	/// The PreferenceManager class makes saving and restoring application preferences through
	/// .NET serialization mechanisms painless.  <br/>
	/// All you do is define a simple C# .NET class derived from the UserDefinedPersistantClass (this 
	/// is a base class for serialization and requires no extra work).  Any public fields that you add to your derived class
	/// will be serialized and deserialized when you write and read your preferences.
	/// <br/><br/>
	/// Preference settings are always written as a SOAP file and are always read back as SOAP.<br/>
	/// Preference settings files are written either to a file in your current startup
	/// folder or to a subfolder, named after the app, of the user's local application data folder.<br/><br/>
	/// Writing will fail especially if you run the targeted app in a Windows Environment where
	/// a non administrative user is logged in, and the app is installed in the Program Files folder.<br/>
	/// You can mitigate this by using the UserAppFolder instead of AppStartupFolder as the 
	/// StorageLocation setting for the saving of application preferences.<br/>  <br/>
    /// 
	/// </summary>
	[PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    [System.Runtime.InteropServices.ComVisible(false)]
	public class PreferenceManager
	{
        #region ClassMembers
        /// <summary>
        /// private member for the app's taskname so that the storage folder can be calculated
        /// </summary>
		string gAppTaskName;

        /// <summary>
        /// private member for the data class to store as preferences data.
        /// </summary>
		UserDefinedPersistantClass gPreferenceData;
		UserDefinedPersistantClass gReferenceCopyData;
		Form gAppForm;
		/// <summary>
		/// Last write time of the preferences file as seen at this instance's last read or write.
		/// It is the baseline for detecting writes by other instances.
		/// </summary>
		DateTime gOrigReadPrefsDateTime;
		/// <summary>
		/// Lines of the preferences file as last read, used as the "before" side of the merge.
		/// </summary>
		StringCollection gOriginalPreferenceStrings;
        /// <summary>
        /// A user define datum to keep track of read only instances, initialized by default to false
        /// </summary>
        bool gReadOnlyInstance = false;
        /// <summary>
        /// The default storage format is XML when not explicitly set to a value.
        /// </summary>
		StorageFormat gStorageFormat = StorageFormat.XML;
        /// <summary>
        /// The default storage location is UserAppFolder when not explicitly set to a value.
        /// </summary>
		StoreLocation gStorageLocation = StoreLocation.UserAppFolder;
		bool encrypt = false;

        /// <summary>
        /// The default mode for reconciling multinstance preference settings is Auto when not explicitly set to a value.
        /// </summary>
		InstanceReconcillationMethod gResolutionMethod = InstanceReconcillationMethod.Auto;
        /// <summary>
        /// The default storage filename is preferences.xml when not explicitly set to a value.
        /// </summary>
        string gStorageFileName = "preferences.xml";
        #endregion

        #region Constructors
        public PreferenceManager()
        {
            // Created here so the Auto snapshot always has a collection to fill, whichever
            // constructor is used.
            gOriginalPreferenceStrings = new StringCollection();
	    }
		/// <summary>
        /// Once you define your own public field storage class derived from the UserDefinedPersistantClass base class,<br/>
        /// you can assign it and an application taskname to this PreferenceManager class so that it will be prepared to store/restore
        /// preference settings, and this class doesn't have to know anything about your own
        /// data storage class that you have defined.
        /// </summary>
        /// <param name="userdefinedClass">First Argument: The C# .NET class that you derived from the UserDefinedPersistantClass</param>
        /// <param name="runtimeAppName">Second Arguement: User assigned name of this application, used as the subfolder name for the preferences file</param>
        /// <param name="appMainForm">Third Parameter: The application's main window as a Form.</param>
        /// <remarks>
        /// You still have to declare and instantiate the C# object, once you have derived it from UserDefinedPersistantClass.<br/>
        /// <br/>public YourDerivedPersistantClass gdatum = new YourDerivedPersistantClass();<br/>
        /// <br/>public fenbeVio.PreferenceManager gPrefsMgr = new fenbeVio.PreferenceManager(gdatum, this.ProductName, Application.OpenForms["FormMain"]);<br/>
        /// <br/>Once you have instantiated the two objects above, you are ready to load your saved application settings with a:<br/>
        /// gPrefsMgr.ReadPreferenceData();<br/>
        /// when you have closed your application, write the settings to file with the StorageFormat and StorageLocation from the settings.<br/>
        /// gPrefsMgr.Format = fenbeVio.StorageFormat.XML; <br/>
        /// gPrefsMgr.FileLocation = fenbeVio.StoreLocation.UserAppFolder;<br/>
        /// then write the datum to file<br/>
        /// gPrefsMgr.WritePreferenceData();
        /// </remarks>
		public PreferenceManager(UserDefinedPersistantClass userdefinedClass, string runtimeAppName, Form appMainForm)
		: this()
		{
            gPreferenceData = userdefinedClass;
            gAppTaskName = runtimeAppName;
            gAppForm = appMainForm;
	    }
        void gPreferenceData_NotifyRealTime(object sender, EventArgs e)
        {
            // Goes through the public overload, so Auto reconciliation applies to these writes
            // too.
            WritePreferenceData();
        }
        #endregion
        #region Properties
        /// <summary>
        /// This property is the derived class from the extended UserDefinedPersistantClass base class.<br/>
        /// You can get and set member values on this data storage object.
        /// </summary>
		public UserDefinedPersistantClass UserDefinedDataClass
		{
			get {return gPreferenceData;}
			set {gPreferenceData = value;}
        }
        /// <summary>
        /// This property defines the runtime application taskname as a string for keeping this app's preferences separate
        /// from other applications that use the PreferenceMgr class.<br/>
        /// This property gets used as the subfolder name in which to write the data file
        /// when the storage location is the user application folder.<br/>
        /// </summary>
		public string RuntimeApplicationName
        {
			// Set-only. It takes effect the next time a storage folder is computed.
			set {gAppTaskName = value;}
        }
        /// <summary>
        /// This datum keeps track of the current file storage format.<br/>initialized to XML
        /// </summary>
		public StorageFormat Format
		{
			get {return gStorageFormat;}
			set {gStorageFormat = value;}
        }
        /// <summary>
        /// This property defines the current file storage location within a users file system.<br/>
        /// The storage can be in the application's startup folder or in the user's local application data folder.<br/>
        /// </summary>
		public StoreLocation FileLocation
		{
			get {return gStorageLocation;}
			set {gStorageLocation = value;}
        }
        /// <summary>
        /// This property defines the preferences filename at the folder provided in the FileLocation and the runtime Application name
        /// as it is written out in the Environment Variable returned folder with a new subfolder with the same name.
        /// </summary>
        public string PreferencesFileName
        {
            get { return gStorageFileName; }
            set { gStorageFileName = value; }
        } 
        /// <summary>
        /// This property defines how one instance with the preferences manager classes will handle its comparing of its settings
        /// to settings of another instance that also uses the PreferenceManager class and it has different settings.
        /// It is usuable only through interactions with the SOAP file format version of the preferences files.
        /// </summary>
        public InstanceReconcillationMethod InstanceReconcilliationMode
        {
            get { return gResolutionMethod; }
            set { gResolutionMethod = value; }
        }

        #endregion
        #region Methods
		
		/// <summary>
		/// A private method to the PreferenceManager class that returns a string representation of the folder where preference setting files are stored.
		/// </summary>
		/// <returns>
		/// a string equal to the path that the preference data file resides within.
		/// </returns>
		private string GetStorageFolder()
		{
		    string appName=null, appHome, appSetbase;
			
			// Only AppStartupFolder and UserAppFolder produce a folder. Every other location
			// yields an empty string, so the path becomes a backslash followed by the file name.
			if(gStorageLocation == StoreLocation.AppStartupFolder)
			{
			    // Argument zero is the executable's path, so this is the folder the program was
			    // started from.
			    return Path.GetDirectoryName(
    	    				System.Environment.GetCommandLineArgs()[0]);
			}
			else if(gStorageLocation == StoreLocation.UserAppFolder)
			{
				appName = gAppTaskName;
				appHome = 
   		        System.Environment.GetFolderPath(
      			System.Environment.SpecialFolder.LocalApplicationData);
				// The subfolder is named by RuntimeApplicationName. If it is unset, the path ends
				// in a bare backslash directly under the local application data folder.
				appSetbase = appHome + @"\" + appName;
  				if (!Directory.Exists(appSetbase))
      			{
					try
					{
						// A failure to create the folder is swallowed and the path is still
						// returned, so the later file open reports the error.
						Directory.CreateDirectory(appSetbase);
					}
					catch
					{
					}
      			}
				return appSetbase;
			}
			else
				return "";
		}
		/// <summary>
		/// This method is called whenever you want to read your user defined data class and its values from the file storage location.
        /// It also will set the PreferenceManager's member preference storage class to that data class.
		/// </summary>
		/// <returns>Your user defined persistence class derived from the UserDefinedPersistantClass base class in this class library</returns>
		public UserDefinedPersistantClass ReadPreferenceData()
		{
			string path ="";
			SoapFormatter deSoap=null;
			FileStream dataInStream;

			// AsRegistryData leaves path empty, so no folder or file name is built for it.
			if(gStorageFormat != StorageFormat.AsRegistryData)
			{
				path = GetStorageFolder() + @"\" + gStorageFileName;
			}
			deSoap = new SoapFormatter();

			if (!File.Exists(path))
			{
				// The file does not exist yet, so the timestamp check in the Auto path would see a
				// mismatch and try to merge with a missing file. Forcing IgnoreAndOverwrite skips
				// that and creates the file from the current data.
				WritePreferenceData(false);
				gOrigReadPrefsDateTime = File.GetLastWriteTime(path);
			}
			else if(gStorageFormat ==  StorageFormat.Binary ||
				gStorageFormat ==  StorageFormat.XML)
			{
				gOrigReadPrefsDateTime = File.GetLastWriteTime(path);
			    // Only Binary and XML read an existing file. Other formats return the current data
			    // unchanged.
			    dataInStream = new FileStream(path,FileMode.Open);
				try
				{
					// Binary and XML are both read with the SOAP formatter. If deserialization
					// fails, the previously assigned data object is kept and returned.
					gPreferenceData = (UserDefinedPersistantClass) deSoap.Deserialize(dataInStream);
				}
				catch
				{
				}
				finally
				{
					dataInStream.Close();
				}
			}

			// Snapshots the file's lines as this instance read them. This is the baseline the
			// merge uses to tell which lines this instance changed. It runs after the
			// create-on-missing branch so that the file is there to read.
			if(gResolutionMethod==InstanceReconcillationMethod.Auto)
				ReadSoapFileIntoStrCollection(path, gOriginalPreferenceStrings);
			return gPreferenceData;
		}
		/// <summary>
        /// A private method that reads a soap file line by line into a string collection, replacing its previous contents.
		/// </summary>
		/// <param name="path">The path of the soap file to read</param>
		/// <param name="collection">The string collection that receives the lines of the file</param>
		private void ReadSoapFileIntoStrCollection(string path, StringCollection collection)
		{
			collection.Clear();
			string tempVal = "";
		    using (StreamReader fileReader = new StreamReader(path))
			while((tempVal=fileReader.ReadLine()) != null)
			collection.Add(tempVal);
		}
		/// <summary>
		/// This private method is used in the auto-synchronizing of two different instances of a preference serialized
		/// file set that resides on the users machine at the same time.
		/// </summary>
		/// <param name="path">The data value for path used to specify a path string name</param>
		/// <param name="sCol">The string collection where the soap file is put when loaded</param>
		private void WriteSoapFileFromBuf(string path, StringCollection sCol)
		{
		    using (StreamWriter fileWriter = new StreamWriter(path))
		    foreach(string temp in sCol)
			  fileWriter.WriteLine(temp);
		}
		/// <summary>
		/// A private method that takes the differences between two soap files to arrive at a common set of serialized
		/// preferences data points to assemble into a single soap preference file.
		/// </summary>
		/// <param name="UpdatingCollection">The lines of the soap file currently on disk, updated in place</param>
		/// <param name="thisInstanceSettings">The lines of this instance's serialized settings</param>
		/// <param name="originallyReadSettings">The lines of the soap file as this instance originally read it</param>
		private void UpdateStringCollectionAFromBOnDifferingWithC(StringCollection UpdatingCollection,
																  StringCollection thisInstanceSettings,
																  StringCollection originallyReadSettings)
		{
			int i=0;
			int UpdateCountlen = UpdatingCollection.Count;
			int Instancelen = thisInstanceSettings.Count;
			int Origlen = originallyReadSettings.Count;
			int winner;
			// Despite its name, max holds the smaller count. winner is the smallest of all three.
			// For example, disk 10 lines, instance 12 and original 11 compare only the first 10,
			// and lines past the shortest stay as on disk.
			int max = UpdateCountlen < Instancelen ? UpdateCountlen : Instancelen;
            winner = max < Origlen ? max : Origlen;
            
            // The merge is positional: line i is compared only with line i. Only lines this
            // instance changed since its read replace the disk line, so other instances' edits
            // elsewhere survive. A line inserted or removed shifts every later line out of
            // alignment.
            for(i=0; i < winner; i++)
            {
            if(thisInstanceSettings[i].CompareTo(originallyReadSettings[i]) != 0)
				UpdatingCollection[i] = thisInstanceSettings[i];
			}
		}
		/// <summary>
		/// A private method that will resolve differences between one instance of an application read and write of its preferences and
		/// another concurrent instance of your PreferenceManager object writing at the same time to the preferences file.
		/// </summary>
		private void ReconcileMultiInstanceSettings()
		{
			SoapFormatter enSoap = new SoapFormatter();
			// The in-memory data is serialized to a randomly named file in the same folder. Its
			// SOAP text can then be compared line by line with the file on disk, which uses the
			// same formatter.
			string sThisInstPath = GetStorageFolder() + @"\" + Path.GetRandomFileName();
			FileStream outStream = new FileStream(sThisInstPath, FileMode.Create);
			try
			{
				enSoap.Serialize(outStream, gPreferenceData);
			}
			catch(Exception e)
			{
				// If serialization fails, nothing is merged and the file on disk is left as
				// another instance wrote it.
				return;
			}
			finally
			{
				outStream.Close();
			}
			//read in soap file from disk into string collection
			StringCollection currentDiskPrefsCollection = new StringCollection();
			StringCollection thisInstPrefsCollection = new StringCollection();
			ReadSoapFileIntoStrCollection(GetStorageFolder() + @"\" + gStorageFileName, currentDiskPrefsCollection);
		
			//read in current in memory datum from temp file
			ReadSoapFileIntoStrCollection(sThisInstPath, thisInstPrefsCollection);

			//merge changes only to current disk file
			UpdateStringCollectionAFromBOnDifferingWithC(currentDiskPrefsCollection, thisInstPrefsCollection, gOriginalPreferenceStrings);
		
			//store merged changes to current disk file
			WriteSoapFileFromBuf(GetStorageFolder() + @"\" + gStorageFileName, currentDiskPrefsCollection);

			//cleanup
			if(File.Exists(sThisInstPath))
			{
				// A temp file that cannot be deleted is left in the storage folder without an
				// error.
				try
				{
				    File.Delete(sThisInstPath);
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// This is a private method that is encapsulated by a public way to setup default preferences, but this version can take out
		/// multiple instance reconciliation abilities so that it can be called when the preferences data file is first being
		/// written out and setup while the preferences are read in.
		/// <returns>returns true if successful writing the preferences manager's storage class backup to the preferences file.  This method can fail under certain operating system security settings.</returns>
		/// </summary>
		private bool WritePreferenceData(bool reconcileInstances)
		{
			bool ret = true;
			if(!reconcileInstances)
			{
				// The current mode is saved and restored around the call, so the override lasts
				// only for this one write.
				InstanceReconcillationMethod irm = gResolutionMethod;
				gResolutionMethod = InstanceReconcillationMethod.IgnoreAndOverwrite;
				ret = WritePreferenceData();
				gResolutionMethod = irm;
				return ret;
			}
            else
            {
                ret = WritePreferenceData();
            return ret;
            }
		}
		/// <summary>
		/// This public method needs to be called to write out a serialized version of the gPreferenceData object to a persistant storage file.
		/// The gPreferenceData class is of type UserDefinedPersistantClass that you derive your data class for serialization from, and as you add
		/// public properties to the derived class they will be serialized and deserialized when you read your preference data back into your application.
		/// </summary>
		/// <returns>returns true if the write operation is successful.</returns>
		public virtual bool WritePreferenceData()
		{
			String path="";
			DateTime CurrWriteDateTime;
			SoapFormatter enSoap;
			FileStream OutStream;
			if(gStorageFormat != StorageFormat.AsRegistryData)
			{
				path = GetStorageFolder() + @"\" + gStorageFileName;
			}
			CurrWriteDateTime = File.GetLastWriteTime(path);
            // In Auto mode a write time that differs from the one recorded at the last read or
            // write means another instance has written the file since. The settings are then
            // merged into that file instead of overwriting it.
            if(gResolutionMethod == InstanceReconcillationMethod.Auto && CurrWriteDateTime.CompareTo(gOrigReadPrefsDateTime)!=0)
            {
				ReconcileMultiInstanceSettings();
				// Refreshes the baseline so the next write from this instance overwrites directly
				// unless the file changes again underneath it.
				gOrigReadPrefsDateTime = File.GetLastWriteTime(path);
				return true;
			}
			enSoap = new SoapFormatter();
			OutStream = new FileStream(path,FileMode.Create);
			try
			{
				enSoap.Serialize(OutStream, gPreferenceData);
			}
			catch(Exception e)
			{
				return false;
			}
			finally
			{
				OutStream.Close();
			}
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			gOrigReadPrefsDateTime = File.GetLastWriteTime(path);
			return true;
		}
		#endregion
	}
	/// <summary>
	/// A serializable class that you derive from.
	/// You can then define any public fields that you want to save from your application and they
	/// will be serialized and put to a file, or read in from a file and de-serialized.
	/// </summary>
	[Serializable()]
	public class UserDefinedPersistantClass
	{
        #region Constructors
        /// <summary>
        /// Derived classes need to be serializable themselves for their own fields to be written.
        /// </summary>
        public UserDefinedPersistantClass(){}
        #endregion
	}
    #region Extended Example Class
    /// <summary>
    /// Extended Data Source Class Example that keeps a dictionary of string name/value pairs, which can store any number
    /// of string values you want. It is derived from UserDefinedPersistantClass.
    /// </summary>
    [Serializable()]
    public class PreferenceDataKeyPairs : UserDefinedPersistantClass, ISerializable
    {
        private Dictionary<String, String> preferenceDataTbl;
        #region Constructors
        public PreferenceDataKeyPairs()
        {
            preferenceDataTbl = new Dictionary<string, string>();
        }
        /// <summary>
        /// Deserialization constructor called by the formatter. keys and values must have the same
        /// length and pair up by index. A duplicate key makes Add throw.
        /// </summary>
        protected PreferenceDataKeyPairs(SerializationInfo info, StreamingContext context)
        {
            string[] keys = (string[])info.GetValue("keys", typeof(string[]));
            string[] values = (string[])info.GetValue("values", typeof(string[]));
            preferenceDataTbl = new Dictionary<string, string>();
            for (int i = 0; i < keys.Length; i++)
                preferenceDataTbl.Add(keys[i], values[i]);
        }
        #endregion
        #region methods
        public void AddPreferenceData(String fieldName, String fieldValue)
        {
            // Throws if fieldName is already present or is null. An existing value is never
            // replaced.
            preferenceDataTbl.Add(fieldName, fieldValue);
        }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // SoapFormatter cannot serialize generic types, so the dictionary is flattened into
            // two parallel string arrays.
            string[] keys = new string[preferenceDataTbl.Count];
            string[] values = new string[preferenceDataTbl.Count];
            // Keys and Values of a Dictionary enumerate in the same order, so keys[i] and
            // values[i] always belong together.
            preferenceDataTbl.Keys.CopyTo(keys, 0);
            preferenceDataTbl.Values.CopyTo(values, 0);
            info.AddValue("keys", keys);
            info.AddValue("values", values);
        }
        #endregion
        
    }
    #endregion
    public enum InstanceReconcillationMethod
    {
        /// <summary>
        /// When another instance has written the preferences file since this instance read it,
        /// merge the settings this instance changed into the file on disk.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Just overwrite the preferences file with what you wrote last from the session starting
        /// after the preferences were read at startup.  This will clobber any changes written underneath this
        /// app's instance.
        /// </summary>
        IgnoreAndOverwrite = 1,
        /// <summary>
        /// Only Auto is special-cased when writing. This and the values below take the same
        /// overwrite path as IgnoreAndOverwrite.
        /// </summary>
        LockNoUpdating = 2,
        PromptUserPerItem = 3,
        PromptUserAllOrNone = 4

    }
    public enum StorageFormat
    {
        /// <summary>
        /// Binary and XML are both written and read as SOAP. The distinction only selects which
        /// formats read an existing file.
        /// </summary>
        Binary = 0,
        XML = 1,
        PainText_INI_File = 2,
        /// <summary>
        /// This value leaves the file path empty in both read and write.
        /// </summary>
        AsRegistryData = 3,
        CommaDelimited=4,
        FieldColonValueStyle=5
    }
    public enum StoreLocation
    {
        AppStartupFolder = 0,
        /// <summary>
        /// Creates a subfolder named after the application under the user's local application data
        /// folder.
        /// </summary>
        UserAppFolder = 1,
        /// <summary>
        /// Only the two values above map to a folder. This and the values below give an empty
        /// folder string.
        /// </summary>
        ProgramsCommonFolder = 2,
        SpecifiedFolder = 3,
        WindowsSystemFolder = 4,
        WindowsSystem32Folder = 5,
	EnvironmentVariableSpecifiesFolder = 6
    }
}
