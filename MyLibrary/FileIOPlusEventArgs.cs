/*
 * Argument types for reports on file copies and moves, carrying source, destination and bytes, or
 * failure details with an optional exception, plus three exception types for failed file
 * operations.
 */
using System;

namespace MyLibrary
{
    public class FileOperationStartInfo:EventArgs
    {
        public string srcFile;
        public string destFile;
        public FileOperationType opType;
    }
    public class FileCopiedOKInfo : EventArgs
    {
        public string src;
        public string dest;
        public long bytes;//bytes of the file copied
    }
    public class CopyFileFailed : EventArgs
    {
        /// <summary>
        /// Every text field starts as an empty string rather than null, so a handler can read any
        /// field the sender left unset.
        /// </summary>
        public string srcFileName = string.Empty;
        public string destPath = string.Empty;
        public string errorMessage = string.Empty;
        public string methodName = string.Empty;
        /// <summary>
        /// Stays null unless the sender attaches the exception behind the failure.
        /// </summary>
        public Exception exceptionIfInterested = null;
    }
    public class FileMovedOKInfo : EventArgs
    {
        public string src;
        public string dest;
        public long bytes;//bytes of the file moved
    }
    public class FileCopyFailedInfo : EventArgs
        {
    }
    public class FileMoveOpFailed : EventArgs
    {
        
    }
    public class SourceFileNotFoundException : Exception
    {
        private string srcFileName = string.Empty;
        private string destPath = string.Empty;
        private string errorMessage = string.Empty;
        private string methodName = string.Empty;
    }
    public class DestinationNotWritable : Exception
    {
        private string srcFileName = string.Empty;
        private string destPath = string.Empty;
        private string errorMessage = string.Empty;
        private string methodName = string.Empty;
    }
    public class CannotMoveFromROMDriveException : Exception
    {
        private string srcFileName = string.Empty;
        private string destPath = string.Empty;
        private string errorMessage = string.Empty;
        private string methodName = string.Empty;
    }
}
