/*
 * Extends string with a Split that splits by a regular expression and can drop trailing empty
 * entries from the result, while empties between non-empty entries stay.
 */
using System.Text.RegularExpressions;

internal static class StringHelperClass
{
    internal static string[] Split(this string source, string regexDelimiter, bool trimTrailingEmptyStrings)
    {
        string[] splitArray = Regex.Split(source, regexDelimiter);

        // Trim trailing empty strings from the resulting array.
        // E.g. 
        //   [ "A", "B", "", "", "", "" ]   becomes   [ "A", "B" ]
        //   [ "A", "", "B", "", "", "" ]   becomes   [ "A", "", "B" ]
        //   [ "", "", "", "", "", "" ]     becomes   [ ]

        if (trimTrailingEmptyStrings)
        {
            // Arrays of zero or one element are returned unchanged, so a single empty entry is
            // kept even when trimming is requested.
            if (splitArray.Length > 1)
            {
                // Scans back from the end, testing element i-1; at the first non-empty one the
                // array is cut to length i. Example: ["A","B","",""] stops at i=2 and becomes
                // ["A","B"]; if i reaches 0, everything was empty and the array is cut to length
                // 0.
                for (int i = splitArray.Length; i >= 0; i--)
                {
                    if (i == 0 || splitArray[i - 1].Length > 0)
                    {
                        if (i < splitArray.Length)
                        {
                            System.Array.Resize(ref splitArray, i);
                        }

                        break;
                    }
                }
            }
        }

        return splitArray;
    }
}
