/*
 * Copies and moves files into a target directory, either one file at a time with a result code, or
 * as a whole list with progress and failures reported through events. A caller can store source
 * paths with SetSourceFile or SetSourceFileList and then call the CopyFileList or MoveFileList
 * overload without a list argument, which hands the stored list to the worker overloads.
 * CopySingleFile and MoveSingleFile instead return a FileCopyMoveResult and record the reason in
 * LastErrMessage, which also appends it to ErrLog. The constructor records the CD-ROM drive roots
 * once, and IsPathOnROM, the target-path tests and the failure messages all consult that snapshot.
 * The list workers share an error counter and an abort flag, both reset on entry; when the count
 * passes MaxErrors the run stops and MaxErrorsAbortOccurred fires.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace MyLibrary
{
    /// <summary>
    /// Decides whether a file name's extension is acceptable; IsValidFileName calls it after its
    /// character check, and AnyExtensionOK and CheckForImageExtension both match this signature.
    /// </summary>
    public delegate bool ExtensionChecker(string extension);

    /// <summary>
    /// Handler types for the per-file events; each receives this instance as sender and a data
    /// object filled in just before the event is raised.
    /// </summary>
    public delegate void FileCopyFailedDelegate(object sender, CopyFileFailed e);
    public delegate void FileCopyOKDelegate(object sender, FileCopiedOKInfo e);
    public delegate void FileMovedOKDelegate(object sender, FileMovedOKInfo e);
    public delegate void FileOperationStartDelegate(object sender, FileOperationStartInfo e);

    /// <summary>
    /// Reported in FileOperationStartInfo.opType; every start event raised here uses CopyFile,
    /// including the moves made by MoveFileList.
    /// </summary>
    public enum FileOperationType
    {
        CopyFile = 0,
        RemoveCopiedFile = 1
    }

    public class FileIOPlus
    {
        #region tiene List(string) interno!
        // NOTE WELL - This (file i/o plus) module contains an internal List or ArrayList
        // of file paths and directory locations. This is to allow the caller to add
        // one or more paths to work with multiple source file copies.
        #endregion

        #region Auxiliary declaration of Types
        public enum MoveFileListCheckResult
        {
            AllFilesOK,
            SomeFilesOK,
            NoFilesOK,
            ErrorFileListEmpty,
            ROMFilesInList
        };

        /// <summary>
        /// Returned by SetSourceFileList: AllFilesOK when every stored path exists, SomeFilesOK
        /// when at least one exists and one is missing, NoFilesOK when none exist, and
        /// ErrorFileListEmpty when nothing was stored.
        /// </summary>
        public enum SetSourceFileResult
        {
            AllFilesOK,
            SomeFilesOK,
            NoFilesOK,
            ErrorFileListEmpty
        }

        /// <summary>
        /// Results of CheckTargetPathForWriting and TestFileDestinationPath; each method returns as
        /// soon as one of its checks fails.
        /// </summary>
        public enum TargetPathTestResult { 
            PathOK,
            PathNoExist,
            PathIsRO,
            WriteTestFailed,
            ExceptionThrownOnTest
        };

        /// <summary>
        /// Numbered in the order TestRenameFileName checks them, so the value returned is the first
        /// test that failed; TestPassed means all seven checks passed.
        /// </summary>
        public enum RenameFileTestResults
        {
            inputOrOutputFileNameBlank = 0,
            inputNameIsOutputName = 1,
            inputFileIsMissing = 2,
            outputFileAlreadyExists = 3,
            outputNameHasBadChars = 4,
            inputIsOnROM = 5,
            inputIsRO = 6,
            TestPassed = 7
        }
        #endregion

        // Note well - a 'high capacity' drive is any one over 5MB
        // This means that when copying beyond this number an
        // additional 2 MB should be left free at all times.
        private const long highCapacityDriveThreshold      = 5000000; // 5 million bytes
        private const long reserveSpaceForHighCapDrive     = 2000000; // 2 million bytes

        /// <summary>
        /// Result codes of CopySingleFile and MoveSingleFile. Only CopyMoveSuccessful means the
        /// target holds a file whose length matches the source and, for a move, that the source is
        /// gone.
        /// </summary>
        public enum FileCopyMoveResult {
            CopyMoveSuccessful = 0,
            CopyFailedCannotWrite,
            CopyFailedFileAlreadyExists,
            CopyFailedCannotFindSource,
            CopyFailedTargetPathTooLong,
            CopyFailedNotEnoughDiskSpace,
            CopyFailedUnauthorizedException,
            CopyFailedUnknownCause,
            MoveIncompletCannotRemoveSourceFile
        };
        
        /// <summary>
        /// Raised synchronously on the calling thread by the copy and move methods, and skipped
        /// when no handler is attached; MaxErrorsAbortOccurred is raised only by the list workers.
        /// </summary>
        public event FileOperationStartDelegate FileOperationStarting;
        public event FileCopyOKDelegate         FileCopiedOK;
        public event FileMovedOKDelegate        FileMovedOK;
        public event FileCopyFailedDelegate     FileCopyFailed;
        public event EventHandler               MaxErrorsAbortOccurred;

        private SetSourceFileResult gAutoTestResult     = SetSourceFileResult.NoFilesOK;
        /// <summary>
        /// Message returned by LastErrMessage until the first message is set; it is not itself
        /// added to ErrLog.
        /// </summary>
        private string gLastErrMsg                      = "Error, module FILEIOPLUS, no description info available";

        /// <summary>
        /// CD-ROM drive roots such as "E:\" found by the constructor; gReadOnlyDriveCount is their
        /// number, and it is 0 when none were found or the drive scan failed.
        /// </summary>
        private string[]    gReadOnlyDriveLetters;
        private int         gReadOnlyDriveCount;
        /// <summary>
        /// Number of paths in the last list accepted by SetSourceFileList, whether or not those
        /// files exist.
        /// </summary>
        private int         gFileCount;

        /// <summary>
        /// gErrCount counts failures in the current list run and is reset to 0 by each list worker.
        /// A run stops once the count exceeds gMaxErrors, so with the default of 0 it stops at the
        /// first failure.
        /// </summary>
        private int         gErrCount = 0;
        private int         gMaxErrors = 0;
        /// <summary>
        /// Copy of the caller's list kept by SetSourceFileList and used by the CopyFileList and
        /// MoveFileList overloads that take no list; null until a non-empty list is set.
        /// </summary>
        private ArrayList   gSourceFiles = null;
        /// <summary>
        /// Created on first use by ErrLog or LastErrMessage, and only ever appended to afterwards.
        /// </summary>
        private StringCollection gErrLog = null;
        /// <summary>
        /// Set by AbortFileOperation, cleared when a list run starts, and read before each file of
        /// the run.
        /// </summary>
        private bool        gAbortCurrentOperation = false;

        public FileIOPlus()
        {
            // The read-only drive snapshot is taken here only, so drives that appear later are not
            // seen by IsPathOnROM.
            GetReadOnlyDriveInfo();
        }

        public StringCollection ErrLog
        {
            get
            {
                // Reading the log before any message exists creates it with a placeholder line.
                // Messages set afterwards are appended after that line rather than replacing it.
                if (gErrLog == null) {
                    gErrLog = new StringCollection();
                    gErrLog.Add("No Errors recorded");
                }
                return gErrLog;
            }
        }

        public string LastErrMessage
        {
            get {return gLastErrMsg;}
            set {
                // Each assignment is also appended to ErrLog, so the log keeps every message in
                // order while this property returns only the latest.
                if (gErrLog == null) {
                    gErrLog = new StringCollection();
                }
                gErrLog.Add(value);
                gLastErrMsg = value;
            }
        }

        public SetSourceFileResult SrcFileCheckResult
        {
            get { return gAutoTestResult; }
        }

        /// <summary>
        /// Checks that a directory exists, is not on a CD-ROM drive, and accepts a newly written
        /// file, returning the result of the first check that fails.
        /// </summary>
        public TargetPathTestResult CheckTargetPathForWriting(string pathToCheck)
        {
            bool exists = false;
            // A null or empty path is reported as missing instead of being passed to
            // Directory.Exists.
            if (String.IsNullOrEmpty(pathToCheck))
            {
                return TargetPathTestResult.PathNoExist;
            }
            if (pathToCheck.CompareTo("") == 0)
            {
                return TargetPathTestResult.PathNoExist;
            }

            // Check for existence of the target path
            try {
                exists = Directory.Exists(pathToCheck);
                if (exists == false) {
                    return TargetPathTestResult.PathNoExist;
                }
            }
            catch {
                return TargetPathTestResult.ExceptionThrownOnTest;
            }

            // put fast/efficient tests here first ...
            if (IsPathOnROM(pathToCheck)) {
                return TargetPathTestResult.PathIsRO;
            }

            // confirm by trying writing a file...
            StringBuilder tempFileName =
                new StringBuilder(pathToCheck + '\\' + Path.GetRandomFileName());
            try {
                using (StreamWriter sw = new StreamWriter(tempFileName.ToString())) {
                    sw.Write("This is the ");
                    sw.WriteLine("header for the file.");
                    sw.WriteLine("-------------------");
                    sw.Write("The date is: ");
                    sw.WriteLine(DateTime.Now);
                }
            }
            catch {
                // Any failure to create or write the probe, including a refusal of access, is
                // reported here as ExceptionThrownOnTest rather than as PathIsRO.
                return TargetPathTestResult.ExceptionThrownOnTest;
            }
            // If the write appeared to succeed but the probe cannot be found, the location is
            // treated as read-only. File.Delete runs outside any try, so a failure to delete the
            // probe reaches the caller.
            if (File.Exists(tempFileName.ToString())) {
                File.Delete(tempFileName.ToString());
                return TargetPathTestResult.PathOK;
            }
            return TargetPathTestResult.PathIsRO;
        }

        /// <summary>
        /// Write-only. Values outside 0 to 999 are ignored and the previous limit stays. With
        /// MaxErrors set to 3, a list run tolerates three failures and stops on the fourth, when
        /// gErrCount reaches 4, which is greater than 3.
        /// </summary>
        public int MaxErrors
        {
            set {
                if (value >= 0 && value < 1000) {
                    gMaxErrors = value;
                }
            }
        }

        /// <summary>
        /// Wraps one path in a list so the single-file case goes through the same checks; a null or
        /// empty path gives ErrorFileListEmpty.
        /// </summary>
        public SetSourceFileResult SetSourceFile(string inputFile)
        {
            ArrayList sFiles = new ArrayList();
            sFiles.Add(inputFile);
            return SetSourceFileList(sFiles);
        }

        public SetSourceFileResult SetSourceFileList(ArrayList InputFileList)
        {
            bool someFilesExist = false;
            bool atLeastOneFileIsMissing = false;
            SetSourceFileResult retValue = SetSourceFileResult.AllFilesOK;

            if (InputFileList == null) {
                return SetSourceFileResult.ErrorFileListEmpty;
            }
            if (InputFileList.Count == 0) {
                return SetSourceFileResult.ErrorFileListEmpty;
            }
            // Only the first entry is tested for emptiness. Later null or empty entries are stored
            // and count as missing files, and an entry that is not a string makes the cast throw.
            string firstFileName = (string)InputFileList[0];
            if (String.IsNullOrEmpty(firstFileName)) {
                return SetSourceFileResult.ErrorFileListEmpty;
            }
            // The list is cloned so later changes to the caller's list do not alter the stored
            // one. It replaces any earlier list even when none of its files exist.
            gSourceFiles = (ArrayList)InputFileList.Clone();
            gFileCount = gSourceFiles.Count;
            // Each path is tested once. For three paths with one missing, both flags end up true
            // and the result is SomeFilesOK; with all three missing, only atLeastOneFileIsMissing
            // is set and the result is NoFilesOK.
            foreach (string filePath in gSourceFiles) {
                if (File.Exists(filePath)) {
                    someFilesExist = true;
                }
                else {
                    atLeastOneFileIsMissing = true;
                }
            }
            if (atLeastOneFileIsMissing) {
                if (someFilesExist == false) {
                    return SetSourceFileResult.NoFilesOK;
                }
                return SetSourceFileResult.SomeFilesOK;
            }
            return retValue;
        }

        public int FileCount { get { return gFileCount; }}

        /// <summary>
        /// Compares the first three characters of the path, such as "E:\" taken from
        /// "E:\photos\a.jpg", with each CD-ROM root in the snapshot. The comparison is
        /// case-sensitive, and a relative or UNC path does not match any drive root.
        /// </summary>
        public bool IsPathOnROM(string fileOrDirName) 
        {
            bool retValue = false;
            if (string.IsNullOrEmpty(fileOrDirName))
            {
                return retValue; // empty 
            }
            // A path shorter than three characters is compared whole, so "E:" is checked against
            // roots such as "E:\" and does not equal them.
            int location = (fileOrDirName.Length >= 3) ? 3 : fileOrDirName.Length;
            string driveSpec = fileOrDirName.Substring(0, location);
            bool onROMIfTrue = false;
            if (gReadOnlyDriveCount > 0) {
                foreach (string driveLoc in gReadOnlyDriveLetters) {
                    if (driveLoc.CompareTo(driveSpec) == 0) {
                        onROMIfTrue = true;
                        break;
                    }
                }
            }
            else {
                return retValue;
            }
            return onROMIfTrue;
        }

        /// <summary>
        /// Makes the same existence and CD-ROM checks as CheckTargetPathForWriting but without the
        /// write test. An exception from the existence test is reported here as PathNoExist, not as
        /// ExceptionThrownOnTest.
        /// </summary>
        public TargetPathTestResult TestFileDestinationPath(string destDirectoryName)
        {
            TargetPathTestResult retVal = TargetPathTestResult.PathOK;

            if (String.IsNullOrEmpty(destDirectoryName))
            {
                return TargetPathTestResult.PathNoExist;
            }
            if (destDirectoryName.CompareTo("") == 0)
            {
                return TargetPathTestResult.PathNoExist;
            }
            if (destDirectoryName.Length <= 0)
            {
                return TargetPathTestResult.PathNoExist;
            }
            try
            {
                if (Directory.Exists(destDirectoryName) == false)
                {
                    return TargetPathTestResult.PathNoExist;
                }
            }
            catch
            {
                return TargetPathTestResult.PathNoExist;
            }
            if (IsPathOnROM(destDirectoryName))
            {
                return TargetPathTestResult.PathIsRO;
            }
            return retVal;
        }

        /// <summary>
        /// Runs the list overload of CopyFileList on the list stored by SetSourceFileList. When no
        /// list is stored, it returns at once and raises no events.
        /// </summary>
        public void CopyFileList(string destinationPath, bool createCopyForDups)
        {
            if (gSourceFiles == null) {
                return;
            }
            if (gSourceFiles.Count == 0) {
                return;
            }
            CopyFileList(gSourceFiles, destinationPath, createCopyForDups);
        }

        /// <summary>
        /// Runs the list overload of MoveFileList on the stored list. When no list is stored, it
        /// returns at once and raises no events.
        /// </summary>
        public void MoveFileList(string destinationPath, bool createCopyForDups)
        {
            if (gSourceFiles == null) {
                return;
            }
            if (gSourceFiles.Count == 0) {
                return;
            }
            MoveFileList(gSourceFiles, destinationPath, createCopyForDups);
        }

        /// <summary>
        /// Moves each file into destinationPath and reports progress through events instead of a
        /// return value. When source and target share a path root the file is moved with File.Move;
        /// otherwise it is copied, checked by length, and the source is deleted. Files already
        /// moved stay moved if the run stops part way.
        /// </summary>
        public void MoveFileList(ArrayList moveFileList,
                                 string destinationPath, bool createCopyForDups)
        {
            // Declared outside the try so the catch blocks can report the target that was being
            // built when the failure occurred.
            StringBuilder destFileName = new StringBuilder(destinationPath);
            gAbortCurrentOperation = false;
            gErrCount = 0;
            foreach (string filePath in moveFileList) {
                // The abort flag is read only here, so the file in progress completes before an
                // AbortFileOperation call takes effect.
                if (gAbortCurrentOperation) {
                    return;
                }
                try {
                    // The target is destinationPath, a backslash and the source's file name;
                    // "D:\in" and "C:\x\a.jpg" give "D:\in\a.jpg".
                    string filenameOnly = Path.GetFileName(filePath);
                    destFileName = new StringBuilder(destinationPath);
                    destFileName.Append("\\");
                    destFileName.Append(filenameOnly);
                    bool reportFileExists = false;
                    if (File.Exists(destFileName.ToString())) {
                        reportFileExists = true;
                        // A clash is given a "(copy-NN)" name. If that name is 255 characters or
                        // longer, or GetNameForDuplicateTarget used up its attempts and returned a
                        // name that exists, the clash still counts.
                        if (createCopyForDups) {
                            // under normal input conditions this call ALWAYS works
                            reportFileExists = false;
                            destFileName =
                                new StringBuilder(GetNameForDuplicateTarget(destFileName.ToString()));
                            if (destFileName.ToString().Length >= 255 ||
                                File.Exists(destFileName.ToString())) {
                                reportFileExists = true;
                            }
                        }
                        // The clash is reported and counted here only when a FileCopyFailed
                        // handler is attached. Without one, the operation goes ahead, the existing
                        // target makes File.Move or File.Copy throw an IOException, and the catch
                        // blocks count that instead.
                        if (reportFileExists && (FileCopyFailed != null))
                        {
                            CopyFileFailed cpFailed = new CopyFileFailed();
                            cpFailed.exceptionIfInterested = new Exception("Cannot create file name for duplicate target");
                            cpFailed.srcFileName = filePath;
                            cpFailed.destPath = destFileName.ToString();
                            cpFailed.errorMessage = "Cannot create file name for duplicate target.";
                            cpFailed.methodName = "MoveFileList(ArrayList copyFileList, String destinationPath)";
                            FileCopyFailed(this, cpFailed);
                            gErrCount++;
                            // break leaves the loop without raising MaxErrorsAbortOccurred, unlike
                            // the check after the catch blocks. continue skips that shared check,
                            // since the count has just been compared here.
                            if (gErrCount > gMaxErrors) {
                                break; // abort this copy, error is fatal
                            }
                            continue; // just go on to the next file
                        }
                    }
                    // The start event reports the final target name, after any duplicate renaming.
                    if (FileOperationStarting != null)
                    {
                        FileOperationStartInfo opInfo = new FileOperationStartInfo();
                        opInfo.srcFile = filePath;
                        opInfo.destFile = destFileName.ToString();
                        opInfo.opType = FileOperationType.CopyFile;
                        FileOperationStarting(this, opInfo);
                    }
                    // The intent is to perform all copies using an internal Cut & Paste,
                    // as this does not alter the modified/accessed times or otherwise
                    // damage the media that is the source of the data
                    string srcDrive = Path.GetPathRoot(filePath);
                    string destDrive = Path.GetPathRoot(destFileName.ToString());
                    // Path.GetPathRoot gives a value such as "C:\" for each side. When the roots
                    // match, File.Move renames the file on the same volume without copying its
                    // data; when they differ, the file is copied and then deleted.
                    if (srcDrive.CompareTo(destDrive) == 0)
                    {
                        File.Move(filePath, destFileName.ToString());
                        // On a same-volume move, FileCopiedOK and FileMovedOK are both raised,
                        // each with the length read from the moved file.
                        if (File.Exists(destFileName.ToString()))
                        {
                            FileInfo dest = new FileInfo(destFileName.ToString());
                            if (FileCopiedOK != null) {
                                FileCopiedOKInfo coStuff = new FileCopiedOKInfo();
                                coStuff.src = filePath;
                                coStuff.dest = destFileName.ToString();
                                coStuff.bytes = dest.Length; // from the completed copy...
                                FileCopiedOK(this, coStuff);
                            }
                            if (FileMovedOK != null) {
                                FileMovedOKInfo mvStuff = new FileMovedOKInfo();
                                mvStuff.src = filePath;
                                mvStuff.dest = destFileName.ToString();
                                mvStuff.bytes = dest.Length; // from the completed move...
                                FileMovedOK(this, mvStuff);
                            }
                        }
                    }
                    else {
                        // File.Copy does not overwrite, so a target that appeared after the
                        // existence check causes an IOException.
                        File.Copy(filePath, destFileName.ToString());
                        if (File.Exists(destFileName.ToString())) {
                            // compare the files based on length
                            FileInfo dest = new FileInfo(destFileName.ToString());
                            FileInfo src = new FileInfo(filePath);
                            long destLen = dest.Length;
                            long srcLen = src.Length;
                            // Equal lengths are taken as a good copy. A read-only attribute
                            // carried over from the source is replaced by Archive alone, which
                            // also clears any other attributes, so later operations on the target
                            // are not refused.
                            if ((destLen == srcLen)) {
                                if ((dest.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                                    // assure that further file operations can occur...
                                    dest.Attributes = FileAttributes.Archive;
                                }
                                if (FileCopiedOK != null) {
                                    FileCopiedOKInfo coStuff = new FileCopiedOKInfo();
                                    coStuff.src = filePath;
                                    coStuff.dest = destFileName.ToString();
                                    coStuff.bytes = destLen; // from the completed copy...
                                    FileCopiedOK(this, coStuff);
                                }
                                // Delete in advance of the move event report...
                                try {
                                    // The source is removed before FileMovedOK is raised so
                                    // handlers see a finished move. A failed delete is swallowed;
                                    // the copy then stays in place with no move event and no error
                                    // counted.
                                    File.Delete(filePath);
                                }
                                catch (System.Exception) {
                                    // do nothing...
                                }
                                if (File.Exists(filePath) == false)
                                {
                                    if (FileMovedOK != null) {
                                        FileMovedOKInfo mvStuff = new FileMovedOKInfo();
                                        mvStuff.src = filePath;
                                        mvStuff.dest = destFileName.ToString();
                                        mvStuff.bytes = destLen; // from the completed copy...
                                        FileMovedOK(this, mvStuff);
                                    }
                                }
                            }
                            else {
                                // A length mismatch is raised as an exception so the general catch
                                // below reports and counts it; the mismatched target file is left
                                // where it is.
                                throw new Exception("Error, file source and destination sizes non-identical");
                            }
                        }
                    }
                }
                catch (UnauthorizedAccessException uaEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = uaEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        // An access failure on a CD-ROM target gets a read-only-media message; any
                        // other access failure gets a general refusal message.
                        if (IsPathOnROM(destFileName.ToString())) {
                            cpFailed.errorMessage = "Cannot save to CD, DVD, or other read-only storage";
                        }
                        else {
                            cpFailed.errorMessage = "Access to target device has been refused...";
                        }
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                catch (System.IO.PathTooLongException tooLongEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = tooLongEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "the filename of source or target is too long...";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                catch (System.IO.IOException ioEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = ioEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "system I/O error, cause unknown...";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                catch (System.Exception nonspecificEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = nonspecificEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "failure of unknown origin occurred";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                // Checked after every file, including successful ones, so the run stops and raises
                // the event as soon as a failure pushes the count past the limit.
                if (gErrCount > gMaxErrors) {
                    if (MaxErrorsAbortOccurred != null) {
                        MaxErrorsAbortOccurred(this, new EventArgs());
                    }
                    return; // just abort, error count is too high
                }
            }
            // Pending window messages are processed once, after the loop ends.
            Application.DoEvents();
        }

        /// <summary>
        /// Asks a running list operation to stop before its next file. Each run clears the flag
        /// when it starts, so a call made before a run begins has no effect on it.
        /// </summary>
        public void AbortFileOperation()
        {
            gAbortCurrentOperation = true;
        }

        /// <summary>
        /// Copies each file into destinationDir and leaves the sources in place. Duplicate
        /// handling, events and the error limit work as in MoveFileList, and a free-space check
        /// comes first for each file. Files already copied remain when the run stops.
        /// </summary>
        public void CopyFileList(ArrayList copyFileList, string destinationDir, bool createCopyForDups) {
            gAbortCurrentOperation = false;
            gErrCount = 0;
            StringBuilder destFileName = new StringBuilder(destinationDir);
            foreach (string filePath in copyFileList) {
                if (gAbortCurrentOperation) {
                    return;
                }
                try {
                // Reading Length throws FileNotFoundException for a missing source; that exception
                // derives from IOException and is reported by the IOException catch.
                FileInfo src = new FileInfo(filePath);
                long srcLength = src.Length;
                // Free space is checked on the root of destinationDir for each file's own length,
                // so space taken by earlier copies in the same run is already reflected.
                string driveLetter = Path.GetPathRoot(destinationDir);
                if (ConfirmDiskSpace(driveLetter, srcLength) == false) {
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = new Exception("Not enough disk space available");
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "Not enough disk space available.";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                    gErrCount++;
                    if (gErrCount > gMaxErrors) {
                        // break skips the in-loop limit check; the check after the loop raises
                        // MaxErrorsAbortOccurred for this case.
                        break; // just abort, error count is too high
                    }
                    continue; // ignore that one and do more...
                }
                    string filenameOnly = Path.GetFileName(filePath);
                    destFileName = new StringBuilder(destinationDir);
                    destFileName.Append("\\");
                    destFileName.Append(filenameOnly);
                    bool reportFileExists = false;
                    if (File.Exists(destFileName.ToString())) {
                        reportFileExists = true;
                        if (createCopyForDups) {
                            // under normal input conditions this call ALWAYS works
                            reportFileExists = false;
                            destFileName =
                                new StringBuilder(GetNameForDuplicateTarget(destFileName.ToString()));
                            if (destFileName.ToString().Length >= 255 ||
                                File.Exists(destFileName.ToString())) {
                                reportFileExists = true;
                            }
                        }
                        if (reportFileExists && (FileCopyFailed != null)) {
                            CopyFileFailed cpFailed = new CopyFileFailed();
                            cpFailed.exceptionIfInterested = new Exception("Cannot create file name for duplicate target");
                            cpFailed.srcFileName = filePath;
                            cpFailed.destPath = destFileName.ToString();
                            cpFailed.errorMessage = "Cannot create file name for duplicate target.";
                            cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                            FileCopyFailed(this, cpFailed);
                            gErrCount++;
                            if (gErrCount > gMaxErrors) {
                                break; // just abort, error count is too high
                            }
                            continue; // just go on to the next file
                        }
                    }
                    if (FileOperationStarting != null) {
                        FileOperationStartInfo opInfo = new FileOperationStartInfo();
                        opInfo.srcFile = filePath;
                        opInfo.destFile = destFileName.ToString();
                        opInfo.opType = FileOperationType.CopyFile;
                        FileOperationStarting(this, opInfo);
                    }
                    // File.Copy leaves the source unchanged and throws an IOException if the
                    // target already exists.
                    File.Copy(filePath, destFileName.ToString());
                    if (File.Exists(destFileName.ToString())) {
                        // compare the files based on length
                        FileInfo dest = new FileInfo(destFileName.ToString());
                        long destLen = dest.Length;
                        // When the lengths differ, or the target is missing after the copy, no
                        // event is raised and the error count is unchanged.
                        if (destLen == new FileInfo(filePath).Length) {
                            if ((dest.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                                // assure that further file operations can occur...
                                dest.Attributes = FileAttributes.Archive;
                            }
                            if (FileCopiedOK != null)
                            {
                                FileCopiedOKInfo coStuff = new FileCopiedOKInfo();
                                coStuff.src = filePath;
                                coStuff.dest = destFileName.ToString();
                                coStuff.bytes = destLen; // from the completed copy...
                                FileCopiedOK(this, coStuff);
                            }
                        }
                    }
                }
                catch (UnauthorizedAccessException uaEx) {
                    gErrCount++;
                    if (FileCopyFailed != null)
                    {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = uaEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        if (IsPathOnROM(destFileName.ToString()))
                        {
                            cpFailed.errorMessage = "Cannot save to CD, DVD, or other read-only storage";
                        }
                        else {
                            cpFailed.errorMessage = "Access to target device has been refused...";
                        }
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                catch (System.IO.PathTooLongException tooLongEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = tooLongEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "the filename of source or target is too long...";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                catch (System.IO.IOException ioEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = ioEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "system I/O error, cause unknown...";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                catch (System.Exception nonspecificEx) {
                    gErrCount++;
                    if (FileCopyFailed != null) {
                        CopyFileFailed cpFailed = new CopyFileFailed();
                        cpFailed.exceptionIfInterested = nonspecificEx;
                        cpFailed.srcFileName = filePath;
                        cpFailed.destPath = destFileName.ToString();
                        cpFailed.errorMessage = "failure of unknown origin occurred";
                        cpFailed.methodName = "CopyFileList(ArrayList copyFileList, String destinationPath)";
                        FileCopyFailed(this, cpFailed);
                    }
                }
                if (gErrCount > gMaxErrors) {
                    if (this.MaxErrorsAbortOccurred != null) {
                        MaxErrorsAbortOccurred(this, new EventArgs());
                    }
                    return; // just abort, error count is too high
                }
                // Processing window messages after each file lets the interface redraw and lets a
                // handler call AbortFileOperation, which the next iteration then sees.
                Application.DoEvents();
            }
            // The count can exceed the limit here only after a break, because every other failure
            // path either checks the limit inside the loop or returns first. This raises the abort
            // event for those break exits.
            if (gErrCount > gMaxErrors) {
                if (this.MaxErrorsAbortOccurred != null) {
                    MaxErrorsAbortOccurred(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Returns true when copying the given number of bytes still leaves room on the volume. The
        /// remaining space must be above zero, and on volumes larger than 5,000,000 bytes it must
        /// be at least 2,000,000. Example: with 10,000,000 bytes free on a large volume, a
        /// 9,000,000-byte file leaves 1,000,000 and fails, while a 7,000,000-byte file leaves
        /// 3,000,000 and passes.
        /// </summary>
        public bool ConfirmDiskSpace(string VolumeName, long bytesRequiredToCopyCreateFiles)
        {
            // DriveInfo expects a drive letter or root such as "C:\"; input it cannot use throws
            // ArgumentException, which is not caught here.
            DriveInfo drive = new DriveInfo(VolumeName);
            long freeSpaceAvailablePriorToOp = drive.AvailableFreeSpace;
            long freeSpaceAvailablePriorToOpChk = freeSpaceAvailablePriorToOp - bytesRequiredToCopyCreateFiles;
            // A remainder of exactly zero also fails; on a volume of 5,000,000 bytes or less, any
            // positive remainder passes.
            if (freeSpaceAvailablePriorToOpChk <= 0) {
                return false;   // not enough disk space to perform copy
            }
            long driveTotalSize = drive.TotalSize;
            if (driveTotalSize > highCapacityDriveThreshold) {
                if (freeSpaceAvailablePriorToOpChk < reserveSpaceForHighCapDrive) {
                    // The remaining free space will be less than 2MB free
                    // on a large (greater than 5 MB volume), and the
                    // chance of aiding fragmentation is excessive...
                    return false;
                }
           }
            return true;
        }

        /// <summary>
        /// Copies first and removes the source only after CopySingleFile confirms the copy, so a
        /// failed copy leaves the source untouched. If removal fails, the copy stays at the target
        /// and MoveIncompletCannotRemoveSourceFile is returned, with the reason in LastErrMessage.
        /// </summary>
        public FileCopyMoveResult MoveSingleFile(string srcPath, string destinationDir,
                                  bool createCopyFileForDups) {
            FileCopyMoveResult moveResult
                = this.CopySingleFile(srcPath, destinationDir, createCopyFileForDups);
            if (moveResult != FileCopyMoveResult.CopyMoveSuccessful) {
                return moveResult; // copy failed or source filename was missing...
            }
            string temp = Path.GetFileName(srcPath);
            try {
                FileInfo fiSrc = new FileInfo(srcPath);
                // A read-only source is reset to Archive alone so File.Delete is not refused.
                if ((File.Exists(srcPath) && ((fiSrc.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)))
                {
                    fiSrc.Attributes = FileAttributes.Archive; // Remove COPY and WRITE restrictions...
                }
                File.Delete(srcPath);
            }
            catch (System.Exception ex) {
                this.LastErrMessage = ex.Message;
                return FileCopyMoveResult.MoveIncompletCannotRemoveSourceFile;
            }
            // Confirms that the source is really gone before the move is reported as successful.
            if (File.Exists(srcPath)) {
                return FileCopyMoveResult.MoveIncompletCannotRemoveSourceFile;
            }
            return FileCopyMoveResult.CopyMoveSuccessful;
        }

        /// <summary>
        /// Builds another name next to a clashing target by inserting a marker before the
        /// extension: "D:\in\a.jpg" becomes "D:\in\a(copy-01).jpg", then "(copy-02)", and so on.
        /// The marker always begins "copy-0", so attempt 10 gives "(copy-010)". After 100 attempts
        /// it returns the last candidate even if that file exists, which is why callers test the
        /// result again.
        /// </summary>
        private string GetNameForDuplicateTarget(string destThatISDuplicatePath)
        {
            int attemptCount = 1;
            StringBuilder dupMarker = new StringBuilder("(copy-0" + attemptCount.ToString() + ")");
            string dirLocHalf = Path.GetDirectoryName(destThatISDuplicatePath);
            string fileNameHalf = Path.GetFileName(destThatISDuplicatePath);
            string dotExtension = Path.GetExtension(fileNameHalf);
            string alteredFileName = Path.GetFileNameWithoutExtension(fileNameHalf);
            StringBuilder newFileName =
                new StringBuilder(dirLocHalf + '\\' + alteredFileName + dupMarker.ToString() + dotExtension);
            while (File.Exists(newFileName.ToString()) && attemptCount < 100) {
                // keep going until we either find a good file to work with, reach
                // 100 tries...or about 100 duplicate files exist in the target
                // directory for the user (and I do know people who have THAT many!)
                attemptCount++;
                dupMarker = new StringBuilder("(copy-0" + attemptCount.ToString() + ")");
                newFileName =
                    new StringBuilder(dirLocHalf + '\\' + alteredFileName + dupMarker.ToString() + dotExtension);
            }
            return newFileName.ToString();
        }

        /// <summary>
        /// Copies one file into destinationDir and returns a result code instead of raising failure
        /// events; FileOperationStarting is its only event. Each failure sets LastErrMessage and so
        /// adds a line to ErrLog.
        /// </summary>
        public FileCopyMoveResult CopySingleFile(string srcPath, string destinationDir, bool createCopyFileForDups)
        {
            bool fileOK = false;        // assume file not found...
            try {
                if (File.Exists(srcPath)) {
                    fileOK = true;
                }
            }
            catch {
                // nothing to do
            }
            // Any exception from the existence test is treated the same as a missing source.
            if (fileOK == false) {
                this.LastErrMessage = "Source file not found";
                return FileCopyMoveResult.CopyFailedCannotFindSource;
            }
            FileInfo fileInf = new FileInfo(srcPath);
            long srcLength = fileInf.Length;
            // The first three characters of destinationDir are taken as the volume, such as "E:\"
            // from "E:\backup". This code runs outside the try, so an exception from here reaches
            // the caller.
            string driveLetter = destinationDir.Substring(0, 3);
            if (this.ConfirmDiskSpace(driveLetter, srcLength) == false) {
                StringBuilder sb = new StringBuilder("Disk space on ");
                sb.Append(driveLetter + " has become very low, cannot continue...");
                this.LastErrMessage = sb.ToString();
                return FileCopyMoveResult.CopyFailedNotEnoughDiskSpace;
            }
            try {
                string justTheFilename = Path.GetFileName(srcPath);
                StringBuilder destFilePath = new StringBuilder(destinationDir);
                destFilePath.Append("\\");
                destFilePath.Append(justTheFilename);
                // Without createCopyFileForDups, an existing target ends the copy with
                // CopyFailedFileAlreadyExists. With it, the "(copy-NN)" name must be shorter than
                // 255 characters and must not exist yet.
                if (File.Exists(destFilePath.ToString())) {
                    if (createCopyFileForDups) {
                        // test for sanity on the created file name this creates
                        destFilePath = new StringBuilder(this.GetNameForDuplicateTarget(destFilePath.ToString()));
                        if (destFilePath.ToString().Length >= 255 ||
                            File.Exists(destFilePath.ToString())) {
                            this.LastErrMessage = "creation of workaround duplicate file name exceeds filename length limit";
                            return FileCopyMoveResult.CopyFailedCannotWrite;
                        }
                    }
                    else {
                        this.LastErrMessage = "copy/move would overwrite an existing file (of the same name) ";
                        return FileCopyMoveResult.CopyFailedFileAlreadyExists;
                    }
                }
                if (FileOperationStarting != null) {
                    FileOperationStartInfo opInfo = new FileOperationStartInfo();
                    opInfo.srcFile = srcPath;
                    opInfo.destFile = destFilePath.ToString();
                    opInfo.opType = FileOperationType.CopyFile;
                    FileOperationStarting(this, opInfo);
                }
                File.Copy(srcPath, destFilePath.ToString());
                // Success requires the target to exist with the source's length; otherwise control
                // leaves the try and reaches the unknown-cause result below.
                if (File.Exists(destFilePath.ToString())) {
                    // compare the files based on length
                    FileInfo dest = new FileInfo(destFilePath.ToString());
                    long destLen = dest.Length;
                    if (destLen == new FileInfo(srcPath).Length) {
                        if ((dest.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                            // assure that further file operations can occur...
                            dest.Attributes = FileAttributes.Archive;
                        }
                        return FileCopyMoveResult.CopyMoveSuccessful;
                    }
                }
            }
            catch (UnauthorizedAccessException uaEx) {
                this.LastErrMessage = uaEx.Message;
                return FileCopyMoveResult.CopyFailedUnauthorizedException;
            }
            catch (System.IO.PathTooLongException tooLongEx) {
                this.LastErrMessage = tooLongEx.Message;
                return FileCopyMoveResult.CopyFailedTargetPathTooLong;
            }
            catch (System.Exception ex) {
                this.LastErrMessage = ex.Message;
                return FileCopyMoveResult.CopyFailedUnknownCause;
            }
            // Reached only when the copy produced no target, or a target of a different length;
            // that target is not removed.
            this.LastErrMessage = "An unknown failure occurred in method CopySingleFile";
            return FileCopyMoveResult.CopyFailedUnknownCause;
        }

        /// <summary>
        /// Collects the roots of all drives whose type is CDRom. If listing the drives fails with
        /// an access or I/O error the snapshot stays empty, and IsPathOnROM then returns false for
        /// every path.
        /// </summary>
        private void GetReadOnlyDriveInfo()
        {
            gReadOnlyDriveLetters = new string[0];
            gReadOnlyDriveCount = 0;
            int driveCount = 0;
            // Scratch array for up to 50 roots; the roots found are then copied into an array of
            // exactly their number.
            string[] drives = new string[50];

            try {
                DriveInfo[] di = DriveInfo.GetDrives();
                foreach (DriveInfo driveInfo in di) {
                    DriveType dType = driveInfo.DriveType;
                    if (dType == DriveType.CDRom) {
                        drives[driveCount++] = driveInfo.Name;
                    }
                }
            }
            catch (UnauthorizedAccessException) {
                return; // abort, permissions of user block this on reads
            }
            catch (IOException) {
                return; // abort, cannot read, that'sall....
            }
            if (driveCount > 0) {
                gReadOnlyDriveLetters = new string[driveCount];
                for (int i = 0; i < driveCount; i++) {
                    gReadOnlyDriveLetters[i] = drives[i];
                }
            }
            gReadOnlyDriveCount = driveCount;
        }

        /// <summary>
        /// Runs the checks in the order of RenameFileTestResults and returns the first one that
        /// fails. The CD-ROM test is applied to NewName, and relative names are resolved against
        /// the current directory by the existence checks.
        /// </summary>
        public RenameFileTestResults TestRenameFileName(string OriginalName, string NewName)
        {
            if (String.IsNullOrEmpty(OriginalName) || String.IsNullOrEmpty(NewName))
            {
                return RenameFileTestResults.inputOrOutputFileNameBlank;
            }
            if (OriginalName.Length == 0 || NewName.Length == 0)
            {
                return RenameFileTestResults.inputOrOutputFileNameBlank;
            }
            // Names that differ only in case are not treated as the same name here.
            if (OriginalName.CompareTo(NewName) == 0)
            {
                return RenameFileTestResults.inputNameIsOutputName;
            }
            if (File.Exists(OriginalName) == false)
            {
                return RenameFileTestResults.inputFileIsMissing;
            }
            if (File.Exists(NewName))
            {
                return RenameFileTestResults.outputFileAlreadyExists;
            }
            // AnyExtensionOK accepts every extension, so only the character check in
            // IsValidFileName applies to the new name.
            if (IsValidFileName(Path.GetFileName(NewName), this.AnyExtensionOK) == false)
            {
                return RenameFileTestResults.outputNameHasBadChars;
            }
            if (IsPathOnROM(NewName))
            {
                return RenameFileTestResults.inputIsOnROM;
            }
            FileInfo finfo = new FileInfo(OriginalName);
            if ((finfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                return RenameFileTestResults.inputIsRO;
            }
            return RenameFileTestResults.TestPassed;
        }

        /// <summary>
        /// Rejects null or empty names and names containing any character from
        /// Path.GetInvalidPathChars, then leaves the final decision to the supplied checker.
        /// </summary>
        public bool IsValidFileName(string fileName, ExtensionChecker extensionCheckDelegate)
        {
            if (String.IsNullOrEmpty(fileName) || fileName.Length <= 0)
            {
                return false;
            }
            int badCharInd = fileName.IndexOfAny(Path.GetInvalidPathChars());
            if (badCharInd > -1)
            {
                return false;
            }
            return extensionCheckDelegate(fileName);
        }

        /// <summary>
        /// Returns false when the name has no extension or when Utility.DetermineFileType classes
        /// it as Gif, and true for every other extension. Its signature matches ExtensionChecker,
        /// so it can be passed to IsValidFileName.
        /// </summary>
        public bool CheckForImageExtension(string fileName)
        {
            string extension = string.Empty;
            try
            {
                // If Path.GetExtension throws, the empty default is kept and the method returns
                // false.
                extension = Path.GetExtension(fileName);
            }
            catch
            {
                // nothing to do
            }
            if (String.IsNullOrEmpty(extension))
            {
                return false;
            }
            Utility.ImageFileType fileType = Utility.DetermineFileType(extension);
            if (fileType == Utility.ImageFileType.Gif)
            {
                return false;
            }
            return true;
        }

        // accepts every extension...
        public bool AnyExtensionOK(string fileName)
        {
            return true;
        }
    } // end of class
} // end of namespace
