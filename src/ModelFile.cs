/*
 * Plain data holder with settable string properties for a file name, an author name and an UpTime.
 */
using System;

namespace DRABEVIK
{
    public class ModelFile
    {
        public string FileName
        {
            get;
            set;
        }
        public string AuthorName
        {
            get;
            set;
        }

        public String UpTime
        {
            get;
            set;
        }
    }
}
