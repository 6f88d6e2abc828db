/*
 * Lists view layouts plus None as a serializable enum whose default value is ThumbNails.
 */
using System;

namespace PhotoProjectApp
{
    [Serializable]
    public enum ViewType
    {
        ThumbNails,
        Detail,
        Icons,
        List,
        None,
    }
}
