/*
 * Stores a viewing state for each image file (location, zoom, interpolation mode, last-opened
 * time) in a three-level dictionary keyed by path pieces. AddImgRecallItem and GetImgRecallData
 * both split the full path with GetPathSegments into root, subpath and file name, so a path saved
 * once is found again under the same three keys. A lookup that misses at any level returns a
 * default PositionData flagged with NoDataAvailable. The class and its nested structs are marked
 * serializable.
 */
using System;
using System.Drawing;
using System.Text; // string builder
using System.IO;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace MyLibrary
{
    [System.Serializable]
    public class ImageRecall
    {
        /// <summary>
        /// Outer key is the root, middle key the subpath, inner key the file name; for example
        /// "C:\Pics\2020\a.jpg" is stored under "C:\Pics\", "2020\" and "a.jpg".
        /// </summary>
        internal Dictionary<string, Dictionary<string, Dictionary<string, recallImageData>>> recallFileCatalog;

        public ImageRecall()
        {
            recallFileCatalog = new Dictionary<string, Dictionary<string, Dictionary<string, recallImageData>>>();
        }

        public void Recall()
        {

        }

        [System.Serializable]
        public struct PositionData
        {
            public bool NoDataAvailable;
            public Point Location;
            public double Zoom;
            public InterpolationMode iMode;
            public DateTime lastOpened;
        }

        [System.Serializable]
        public struct recallImageData
        {
            public PositionData imgPosData;
        }

        // Get the saved position for the image
        public PositionData GetImgRecallData(string pathName)
        {
            string root;
            string path;
            string file;
            GetPathSegments(pathName, out root, out path, out file);
            // Default returned when any of the three levels is missing: origin location, zoom 1,
            // default interpolation and NoDataAvailable set, so callers can tell it from saved
            // data.
            PositionData noData = new PositionData();
            noData.Location = new Point(0, 0);
            noData.Zoom = 1;
            noData.iMode = InterpolationMode.Default;
            noData.NoDataAvailable = true;

            Dictionary<string, Dictionary<string, recallImageData>> pathways;
            if (recallFileCatalog.ContainsKey(root))
                pathways = recallFileCatalog[root];
            else
                return noData;

            Dictionary<string, recallImageData> fileData;
            if (pathways.ContainsKey(path))
                fileData = pathways[path];
            else
                return noData;

            recallImageData data;
            if (fileData.ContainsKey(file))
                data = fileData[file];
            else
                return noData;

            // Returns the struct exactly as it was stored, including whatever NoDataAvailable
            // value the caller saved.
            return data.imgPosData;
        }

        // Add data to the recall list
        public void AddImgRecallItem(string pathName, PositionData pData)
        {
            string root;
            string path;
            string file;
            GetPathSegments(pathName, out root, out path, out file);
            recallImageData imgData = new recallImageData();
            imgData.imgPosData = pData;

            // Creates only the dictionary levels that are missing, then adds the entry and returns
            // early.
            if (recallFileCatalog.ContainsKey(root) == false)
            {
                recallFileCatalog.Add(root, new Dictionary<string, Dictionary<string, recallImageData>>());
                var pathways = recallFileCatalog[root];
                pathways.Add(path, new Dictionary<string, recallImageData>());
                var fileData = pathways[path];
                fileData.Add(file, imgData);
                return;
            }

            var pwys = recallFileCatalog[root];

            if (pwys.ContainsKey(path) == false)
            {
                pwys.Add(path, new Dictionary<string, recallImageData>());
                var fileData = pwys[path];
                fileData.Add(file, imgData);
                return;
            }
            var fData = pwys[path];
            if (fData.ContainsKey(file) == false)
            {
                fData.Add(file, imgData);
                return;
            }

            // A path that is already present has its entry replaced, so repeated saves keep only
            // the latest position.
            fData[file] = imgData;
        }
        private void GetPathSegments(string path, out string root, out string subpath, out string fName)
        {
            // Only backslashes are counted; the count picks the one-directory case below.
            int separators = 0;
            int i;
            for (i = 0; i < path.Length; i++)
            {
                if (path[i] == '\\')
                {
                    separators += 1;
                }
            }

            string directory = Path.GetDirectoryName(path);
            fName = Path.GetFileName(path);
            string pathRoot = Path.GetPathRoot(path);
            int pathRootLength = pathRoot.Length;

            // if path is to a file in the root
            if (directory.Length == pathRootLength)
            {
                // For example "C:\a.jpg" has directory "C:\" of the same length as its root, so
                // the subpath becomes the fixed key "NONE".
                root = pathRoot;
                subpath = "NONE";
                return;
            }

            // if path is to a file in the first directory below the root
            if (separators == 2)
            {

                // For example "C:\Pics\a.jpg" gives root "C:\" and subpath "Pics\".
                StringBuilder sb = new StringBuilder(directory.Substring(pathRootLength));
                sb.Append('\\');
                subpath = sb.ToString();
                root = Path.GetPathRoot(path);
                return;
            }
            // If we reach here then it must be a path to a file far away from the root
            string tempSubPath = directory.Substring(pathRootLength);
            // For example "C:\Pics\2020\a.jpg" gives tempSubPath "Pics\2020"; the first directory
            // is folded into the root "C:\Pics\" and the rest becomes subpath "2020\".
            int index = 0;
            var sb2 = new StringBuilder(pathRoot);
            for (i = 0; i < tempSubPath.Length && tempSubPath[i] != '\\'; ++i)
            {
                sb2.Append(tempSubPath[index++]);
            }
            sb2.Append("\\");
            root = sb2.ToString();
            // Skips the separator that ends the first directory, so the subpath starts at the next
            // name.
            index++;
            StringBuilder sb1 = new StringBuilder();
            int count = 0;
            for (; index < tempSubPath.Length; ++index)
            {
                sb1.Append(tempSubPath[index]);
                count++;
            }
            sb1.Append('\\');
            subpath = sb1.ToString();
        }
    }
}
