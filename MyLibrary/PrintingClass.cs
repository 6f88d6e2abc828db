/*
 * Generates and classifies ten-character serial keys tied to a user name, and gates features
 * behind a static flag. GenerateKey derives a prefix of up to three hex digits from the user name
 * and then fills six more hex digits whose ranges or fixed values depend on the requested KeyType.
 * GetKeyType reverses this: it first looks for the fixed temporary-key digits, then recomputes the
 * prefix and finally tests digit ranges. Both methods rely on the layout "XXX-XXXXXX", so
 * GetKeyType's string indices after the dash are one higher than GenerateKey's array positions.
 * CheckPrintRegistration only reads the flag that callers set through PrintJobs.
 */
using System;
using System.Text;
using System.Windows.Forms;
namespace MyLibrary
{
    public class PrintingClass
    {
        public PrintingClass()
        {
        }

        /// <summary>
        /// Process-wide switch shared by every caller; once set to true, each later
        /// CheckPrintRegistration call shows the notice and reports the feature as blocked.
        /// </summary>
        public static bool PrintJobs
        {
            get
            {
                return curPrintJobs;
            }
            set
            {
                curPrintJobs = value;
            }
        }

        /// <summary>
        /// Returns true, after the user dismisses the modal box, when the named feature must stay
        /// locked; returns false with no UI when the flag is off.
        /// </summary>
        public static bool CheckPrintRegistration(string Feature)
        {
            if (curPrintJobs)
            {
                System.Windows.Forms.MessageBox.Show("The trail period for testing out Image Windows has ended; the " +
                                                     Feature +
                                                     " feature will become available when a serial number is entered. To register the software, please select 'About' from the 'System' menu and click the link for product registration.",
                                                     "Please register Image Window",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Asterisk);
                return true;
            }
            return false;
        }

        public static string GenerateKey(string userName, KeyType kType)
        {
            char[] keyChars = new char[9];
            long charCode = 1;
            int ctr = 0;
            // Only the characters at indices 0, 1, 3 and 4 are multiplied: index 2 still advances
            // ctr but is skipped, and the loop stops after index 4. Shorter names use what they
            // have, and an empty name leaves charCode at 1.
            foreach (char item in userName)
            {
                if (ctr == 2)
                {
                    ++ctr;
                    continue;
                }
                charCode *= item;
                ++ctr;
                if (ctr == 5)
                    break;
            }
            // Example "abcde": 97*98*100*101 = 96,010,600, % 4095 = 3325, hex "CFD". Results below
            // 255 are scaled by ten (1 becomes 10, giving "A"), so the prefix may be shorter than
            // three digits; the largest remainder, 4094, still fits in three.
            int hexval = (int)(charCode % 4095);
            if (hexval < 255)
                hexval *= 10;
            string hexString = hexval.ToString("X");
            ctr = 0;
            foreach (char item in hexString)
            {
                keyChars[ctr++] = item;
            }
            // Array positions 3 to 8 are filled according to kType; types with no case here leave
            // them unwritten.
            ctr = 3;
            Random rand = new Random(DateTime.Now.Millisecond);
            string hexGenrator = "";
            char partVal = ' ';
            string randPartVal = "";
            char ch = ' ';
            for (int i = ctr; i < 9; ++i)
            {
                switch (kType)
                {
                    case KeyType.UNREGISTEREDKEY:
                        // Next(0, 15) returns 0 to 14, so each slot receives one hex digit from 0
                        // to E.
                        int randval = rand.Next(0, 15);
                        // the digit at key position 6 stays below '4', so that GetKeyType never
                        // reads a trial key as registered
                        if (i == 5)
                            randval = randval % 4;
                        randPartVal = randval.ToString("X");
                        ch = randPartVal[0];
                        keyChars[i] = ch;
                        break;
                    case KeyType.TEMPKEY:
                        int randtempval = rand.Next(0, 15);
                        randPartVal = randtempval.ToString("X");
                        ch = randPartVal[0];
                        keyChars[i] = ch;
                        break;
                    // Each range is chosen to pass GetKeyType's checks: positions 5 to 8 land at
                    // string indices 6 to 9. For example, Next(4, 9) yields 4 to 8, which lies
                    // inside GetKeyType's '4' to '9' window.
                    case KeyType.REGISTEREDKEY_SU:
                        switch (i)
                        {
                            case 5:
                                int randval1 = rand.Next(4, 9);
                                hexGenrator = randval1.ToString("X");
                                partVal = hexGenrator[0];
                                keyChars[i] = partVal;
                                break;
                            case 6:
                                int randval2 = rand.Next(8, 15);
                                hexGenrator = randval2.ToString("X");
                                partVal = hexGenrator[0];
                                keyChars[i] = partVal;
                                break;
                            case 7:
                                int randval3 = rand.Next(7, 11);
                                hexGenrator = randval3.ToString("X");
                                partVal = hexGenrator[0];
                                partVal = hexGenrator[0];
                                keyChars[i] = partVal;
                                break;
                            case 8:
                                int randval4 = rand.Next(3, 7);
                                hexGenrator = randval4.ToString("X");
                                partVal = hexGenrator[0];
                                partVal = hexGenrator[0];
                                keyChars[i] = partVal;
                                break;
                            default:
                                hexGenrator = rand.Next(0, 15).ToString("X");
                                partVal = hexGenrator[0];
                                partVal = hexGenrator[0];
                                keyChars[i] = partVal;
                                break;
                        }
                        break;
                    default:
                        break;

                }
            }
            // The dash is inserted after the third character, giving ten characters such as
            // "CFD-xxxxxx", so every later array position moves one index to the right in the
            // string.
            StringBuilder serialNumber = new StringBuilder();
            int cnt = 0;
            foreach (char item in keyChars)
            {
                serialNumber.Append(item);
                ++cnt;
                if (cnt == 3)
                    serialNumber.Append('-');
            }
            // A temporary key overwrites string indices 5, 7 and 8 with one fixed triple.
            // GetKeyType reads those same indices in that order and passes them to IsTempKey, so
            // the triples here and the patterns there must change together.
            if (kType == KeyType.TEMPKEY)
            {
                Random rand2 = new Random(DateTime.Now.Millisecond);
                int randVal = rand2.Next(0, 3);


                if (randVal == 0)
                {
                    serialNumber[5] = '1';
                    serialNumber[8] = 'F';
                    serialNumber[7] = 'E';
                }
                else if (randVal == 1)
                {
                    serialNumber[5] = '3';
                    serialNumber[7] = 'C';
                    serialNumber[8] = '7';
                }
                else if (randVal == 2)
                {
                    serialNumber[8] = 'A';
                    serialNumber[5] = 'A';
                    serialNumber[7] = '2';
                }
                else if (randVal == 3)
                {
                    serialNumber[8] = '1';
                    serialNumber[7] = 'D';
                    serialNumber[5] = '5';
                }
            }

            return serialNumber.ToString();
        }

        /// <summary>
        /// The key must be at least ten characters long, and the user name must be the one used to
        /// generate it, because the prefix is recomputed from that name.
        /// </summary>
        public static KeyType GetKeyType(string key, string userName)
        {
            // Three placeholder spaces give the builder a length of three, so the indexed writes
            // below can fill it in any order.
            StringBuilder keyPattern = new StringBuilder();
            keyPattern.Append("   ");
            keyPattern[2] = key[8];
            keyPattern[1] = key[7];
            keyPattern[0] = key[5];
            if (IsTempKey(keyPattern.ToString()))
                return KeyType.TEMPKEY;

            // This must stay identical to the prefix derivation in GenerateKey; any difference
            // turns every existing non-temporary key into INVALIDKEY.
            long charCode = 1;
            int ctr = 0;
            foreach (char item in userName)
            {
                if (ctr == 2)
                {
                    ++ctr;
                    continue;
                }
                charCode *= item;
                ++ctr;
                if (ctr == 5)
                    break;
            }

            int hexval = (int)(charCode % 4095);
            if (hexval < 255)
                hexval *= 10;
            string hexString = hexval.ToString("X");
            ctr = 0;
            char[] keyChars = new char[3];
            foreach (char item in hexString)
            {
                keyChars[ctr++] = item;
            }
            if (!IsTempKey(key))
            {
                ctr = 0;
                // Any mismatch among the first three characters returns INVALIDKEY before the
                // registration ranges are examined.
                foreach (char item in keyChars)
                {
                    if (!(item == key[ctr++]))
                    {
                        return KeyType.INVALIDKEY;
                    }
                }
            }

            // String indices 6 to 9 correspond to GenerateKey's array positions 5 to 8. The key is
            // REGISTEREDKEY_SU only if all four fall inside their windows; otherwise it is
            // UNREGISTEREDKEY. Because letters sort after digits, the check "not below '8'" also
            // accepts 'A' to 'F'.
            char ch1 = key[6];
            char ch3 = key[7];
            char ch5 = key[8];
            char ch7 = key[9];
            bool isRegistered = true;
            if (ch1 < '4' || ch1 > '9')
                isRegistered = false;
            if (isRegistered)
            {
                if (ch3 < '8')
                    isRegistered = false;
            }
            if (isRegistered)
            {
                if (ch5 < '7' || ch5 > 'B')
                    isRegistered = false;
                if (isRegistered)
                {
                    if (ch7 < '3' || ch7 > '7')
                        isRegistered = false;
                }
            }
            if (isRegistered)
                return KeyType.REGISTEREDKEY_SU;
            else
                return KeyType.UNREGISTEREDKEY;
        }

        /// <summary>
        /// Compares a three-character pattern against four uppercase hex strings computed from the
        /// constants below; a match on any of them marks the key as temporary.
        /// </summary>
        private static bool IsTempKey(string keyPattern)
        {
            bool isTempKey = false;
            int tempKeyPattern1 = 0x5cd;
            int tempKeyPattern2 = 0xa1d;
            int tempKeyPattern3 = 0x1e8;
            int tempKeyPattern4 = 0x3c5;
            string tempKeyPattern1str, tempKeyPattern2str, tempKeyPattern3str, tempKeyPattern4str;

            tempKeyPattern1str = (tempKeyPattern3 + 7).ToString("X");
            tempKeyPattern2str = (tempKeyPattern1 + 4).ToString("X");
            tempKeyPattern3str = (tempKeyPattern4 + 2).ToString("X");
            tempKeyPattern4str = (tempKeyPattern2 + 13).ToString("X");

            if (string.Equals(tempKeyPattern1str, keyPattern))
                return true;
            if (string.Equals(tempKeyPattern3str, keyPattern))
                return true;
            if (string.Equals(tempKeyPattern4str, keyPattern))
                return true;
            if (string.Equals(tempKeyPattern2str, keyPattern))
                return true;

            return isTempKey;
        }

        /// <summary>
        /// GenerateKey assigns digits only for the first three values. GetKeyType never returns
        /// REGISTEREDKEY_MU.
        /// </summary>
        public enum KeyType { UNREGISTEREDKEY, TEMPKEY, REGISTEREDKEY_SU, REGISTEREDKEY_MU, INVALIDKEY };
        /// <summary>
        /// Defaults to false, so CheckPrintRegistration blocks nothing until PrintJobs is set.
        /// </summary>
        private static bool curPrintJobs;
    }
}
