/*
 * Orders file paths by the integer after the last underscore in each file name, ignoring the
 * folder and the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EvteRen.Util
{
    public class ComparableFilePathModel : IComparer<string>
    {
        #region IComparer<string> member
        public int Compare(string x, string y)
        {
            string x_strName = Path.GetFileNameWithoutExtension(x);
            string y_strName = Path.GetFileNameWithoutExtension(y);
            // With no underscore, LastIndexOf gives -1, so the whole name is parsed; "scan_12.png"
            // yields "12".
            string x_Name = x_strName.Substring(x_strName.LastIndexOf('_')+1);
            string y_Name = y_strName.Substring(y_strName.LastIndexOf('_')+1);
            // Compares as numbers rather than text, so "a_2" precedes "a_10".
            if (int.Parse(x_Name) > int.Parse(y_Name))
            {
                return 1;
            }
            else if (int.Parse(x_Name) < int.Parse(y_Name))
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        #endregion IComparer<string> member
    }
}
