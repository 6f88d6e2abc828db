using System.Windows.Forms;

namespace MyLibrary
{
    public class AlphaNumericCompareClass
    {
        public AlphaNumericCompareClass()
        {
        }

        /// <summary>
        /// Do an ascii compare, but within numeric strings, 
        /// do a numerical comparison of the digit strings.
        /// </summary>
        /// <param name="s1">First string</param>
        /// <param name="s2">Second string</param>
        /// <returns>1 if s1 sorts after s2, -1 if before, 0 otherwise.</returns>
        public unsafe static int AlphaNumericCompare(char* s1, char* s2)
        {
            bool dontcompare = false;

            // we no longer check for pointers; require them to be valid before entering routine
            if (*s1 > *s2)
            {
                // A differing first char decides the result at once unless both are digits, e.g.
                // "b" vs "a" gives 1 with no length scan.
                if (!(*s1 >= '0' && *s1 <= '9'))
                {
                    return 1;
                }
                else if (!(*s2 >= '0' && *s2 <= '9'))
                {
                    return 1;
                }
                else
                {
                    dontcompare = true;
                    // do digit compare
                }
            }
            else if (*s2 > *s1)
            {
                if (!(*s2 >= '0' && *s2 <= '9'))
                {
                    return -1;
                }
                else if (!(*s1 >= '0' && *s1 <= '9'))
                {
                    return -1;
                }
                else
                {
                    dontcompare = true;
                    // do digit compare
                }
            }

            // pretest for string length
            int len1 = 0;
            while (s1[len1] != '\0')
            {
                len1++;
                // The count stops at 128 chars; below only whether a string is empty is used.
                if (len1 >= 128) break;
            }
            int len2 = 0;
            while (s2[len2] != '\0')
            {
                len2++;
                if (len2 >= 128) break;
            }

            // Empty sorts first, e.g. "" vs "a" gives -1, and "" vs "" gives 0.
            if (len1 == 0)
            {
                // empty string is always less, unless both are empty
                if (len2 > 0) return -1;
                return 0;
            }

            if (len2 == 0)
            {
                return 1;
            }

            // Reset so the first-char result above does not carry into the scan.
            dontcompare = false;
            bool end1 = false, end2 = false;

            // We will test for the string size once while doing the main
            // compare to significantly improve the speed of the
            // ascii compare meshed with the numerical compare
            for (int i = 0; ; i++)
            {
                // we add the tests for null terminated very early
                // end1 marks that either string ended; end2 that both ended together, meaning
                // equal up to the end.
                if (*s1 == '\0') end1 = true;

                if (*s2 == '\0')
                {
                    if (end1) end2 = true;
                    else end1 = true;
                }

                if (end2 || end1) break;

                // Stops at the first position where both have a digit, leaving s1 and s2 at the
                // start of the two numbers.
                if (*s1 >= '0' && *s1 <= '9' &&
                    *s2 >= '0' && *s2 <= '9')
                {
                    // if we are here, they both have a numeric
                    // value at the same time. do digit compare
                    dontcompare = true;
                    break;
                }
                else if (*s1 == *s2)
                {
                    // keep scanning chars
                    s1++; s2++;
                }
                else
                {
                    // break to chars compare below
                    break;
                }
            }

            // Equal text with no digit run counts as equal.
            if (end2) return 0;

            // regular ascii compare to find out if a difference exists
            if (!dontcompare)
            {
                if (*s1 > *s2) return 1;
                else if (*s2 > *s1) return -1;
            }

            // this should never happen
            if (end1)
            {
                // One string is a prefix of the other; the shorter sorts first, e.g. "ab" before
                // "abc".
                if (*s1 == '\0') return -1;
                return 1;
            }

            // found where they are both numeric
            int i1 = 0;
            while (*s1 >= '0' && *s1 <= '9' && *s1 != '\0')
            {
                s1++; i1++;
            }

            // Digit runs over 63 chars overflow this buffer and throw IndexOutOfRangeException.
            char[] buf1 = new char[64];  // some number of maxdigits here.

            // rewind to numeric beginning...
            s1 -= i1;

            // make a copy of the numeric portion of *s1 to
            // do a digital compare - skip leading zeroes...

            int i2 = 0;
            // Leading zeros are dropped so "007" and "7" both become "7" and compare as the same
            // value.
            bool leading = false;
            for (int i = 0; i < i1; i++)
            {
                if (s1[i] != '0') leading = true;

                if (s1[i] != '0' || leading)
                {
                    buf1[i2++] = s1[i];
                }
            }

            buf1[i2] = (char)0;

            int j1 = 0;
            while (*s2 >= '0' && *s2 <= '9' && *s2 != '\0')
            {
                s2++; j1++;
            }

            char[] buf2 = new char[64];  // some number of maxdigits here.

            s2 -= j1;

            // make a copy of the numeric portion of *s2 to
            // do a digital compare - skip leading zeroes...
            int j2 = 0;
            leading = false;
            for (int i = 0; i < j1; i++)
            {
                if (s2[i] != '0') leading = true;
                if (s2[i] != '0' || leading)
                {
                    buf2[j2++] = s2[i];
                }
            }

            buf2[j2] = (char)0;

            // Once zeros are stripped, a longer digit run is the larger number, e.g. "10" beats
            // "9" although '1' < '9'.
            if (i2 > j2) return 1;
            else if (j2 > i2) return -1;

            bool done1 = false, done2 = false;
            // we are guaranteed to have the same number of digits in the buffers copies
            if (i2 != 0)
            {
                // Same length, so the first differing digit decides, e.g. "42" vs "45" gives -1.
                for (int i = 0; i < i2 && buf1[i] != '\0' && buf2[i] != '\0'; i++)
                {
                    if (buf1[i] > buf2[i])
                    {
                        done1 = true;
                        break;
                    }

                    if (buf2[i] > buf1[i])
                    {
                        done2 = true;
                        break;
                    }
                }
            }

            if (done1) return 1;
            else if (done2) return -1;

            // DO an ASCII compare of the remainders....
            int len = 0;

            // Skips past the digits compared above; the rest of each string is compared
            // recursively.
            s1 += i1;
            while (*s1 != '\0') { s1++; len++; }

            s1 -= len;

            // Sized to hold the whole remainder plus its terminator.
            char[] buf = new char[len + 1];

            for (int i = 0; i < len; i++) { buf[i] = *s1++; }
            buf[len] = (char)0;

            int len3 = 0;

            s2 += j1;
            while (*s2 != '\0') { s2++; len3++; }

            s2 -= len3;

            // Equal numbers with nothing after sort first, e.g. "file2" before "file2a"; "a01" and
            // "a1" give 0.
            if (len == 0)
            {
                if (len3 != 0) return -1;
                return 0;
            }

            if (len3 == 0)
            {
                if (len != 0) return 1;
                return 0;
            }

            char[] buf2b = new char[len3 + 1];
            for (int i = 0; i < len3; i++) { buf2b[i] = *s2++; }
            buf2b[len3] = (char)0;

            fixed (char* s = buf)
            {
                fixed (char* ss = buf2b)
                {
                    // The copies are pinned so their addresses stay fixed for the recursive call.
                    return AlphaNumericCompare(s, ss);
                }
            }
        }
    }
}  // MyLibrary namespace
