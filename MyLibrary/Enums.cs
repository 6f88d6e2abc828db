using System;

namespace MyLibrary
{
    /// <summary>
    /// Only names and values are defined here; callers give them meaning.
    /// </summary>
    public enum OrigInfo : int
    {
        MangledNoExistsError = 0,
        OnlyMangledExists = 1,
        OriginalExists = 2
    }

    // enum to define sorting order
    public enum SortingOrder : int { Ascending = 0, Descending = 1 };
    // SortOnColumnType enum, in case we use one of them later.
    [Serializable]
    public enum SortOnColumnType : int
    {
        /// <summary>
        /// Values follow declaration order from 0, so None is 4.
        /// </summary>
        FileName = 0,
        FileSize,
        Date,
        FileType,
        None
    };
} // MyLibrary namespace
