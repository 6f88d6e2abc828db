/*
 * Reads and changes the scheduling priority class of the running process. It can set a fixed class
 * or step one level up or down the ladder Idle, BelowNormal, Normal, AboveNormal, High, RealTime.
 * Each method fetches the current process afresh and writes its PriorityClass directly, so calls
 * share no state beyond the process itself. AppCrawl and the captured process id need an instance;
 * every other member is static.
 */
using System.Linq;
using System.Diagnostics;
//2022-01-19: flexible Process Priority Shifting(upping, downing) by two options-used inside the app or throughout all windows
//10-06-2021: reducing from priority REALTIME to Idle,  just to test shifting in class!
//10-06-2021: highVal shifting
//10-06-2021: low value Shifting
public class AppPriority
{
    #region fields n propys
    /// <summary>
    /// Captured once when an instance is built; it does not follow later lookups.
    /// </summary>
    private int _mainProcID = Process.GetCurrentProcess().Id;
    /// <summary>
    /// Queries the process again on every read rather than caching the name.
    /// </summary>
    private static string CurrentProcName { get { return Process.GetCurrentProcess().ProcessName; } }
    public enum ShiftDirection
    {
        up,down
    }
    #endregion
    #region Constructor

    public AppPriority()
    {
    }
    #endregion
    #region System wide process shiftings-01
    //************************************  TESTING THE SPEED LEVELS IN WIN SYSTEM  ************************************  //
    public static void SetAppPriority(ProcessPriorityClass ProcessPriorityClass_enumMember)
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass_enumMember;
    }

    public static ProcessPriorityClass GetApplicationPriority()
    {
        return Process.GetCurrentProcess().PriorityClass;
    }

    public static ProcessPriorityClass AppGearShift(ShiftDirection upOrDown)
    {
        // Reads the live class first, so the step is relative to whatever any earlier call or
        // outside tool left in place.
        ProcessPriorityClass origPocPe = Process.GetCurrentProcess().PriorityClass;
        // Fallback result when no case below matches the current class.
        ProcessPriorityClass newPocPe = ProcessPriorityClass.Normal;
        if (upOrDown == ShiftDirection.up)
        {
            switch (origPocPe)
            {
                // Upward shifting tops out at High and holds there; the up path never selects
                // RealTime.
                case ProcessPriorityClass.High:
                    newPocPe = ProcessPriorityClass.High;
                    break;
                case ProcessPriorityClass.AboveNormal:
                    newPocPe = ProcessPriorityClass.High;
                    break;
                case ProcessPriorityClass.Normal:
                    newPocPe = ProcessPriorityClass.AboveNormal;
                    break;
                case ProcessPriorityClass.BelowNormal:
                    newPocPe = ProcessPriorityClass.Normal;
                    break;
                case ProcessPriorityClass.Idle:
                    newPocPe = ProcessPriorityClass.BelowNormal;
                    break;
            }
        }
        // A separate if rather than else, but the two directions cannot both match one enum value.
        if (upOrDown == ShiftDirection.down)
        {
            switch (origPocPe)
            {
                // Idle is the floor; shifting down from Idle keeps Idle instead of wrapping.
                case ProcessPriorityClass.Idle:
                    newPocPe = ProcessPriorityClass.Idle;
                    break;
                case ProcessPriorityClass.RealTime:
                    // The down path steps RealTime to High, so repeated down calls walk the whole
                    // ladder: RealTime, High, AboveNormal, Normal, BelowNormal, Idle.
                    newPocPe = ProcessPriorityClass.High;
                    break;
                case ProcessPriorityClass.High:
                    newPocPe = ProcessPriorityClass.AboveNormal;
                    break;
                case ProcessPriorityClass.AboveNormal:
                    newPocPe = ProcessPriorityClass.Normal;
                    break;
                case ProcessPriorityClass.Normal:
                    newPocPe = ProcessPriorityClass.BelowNormal;
                    break;
                case ProcessPriorityClass.BelowNormal:
                    newPocPe = ProcessPriorityClass.Idle;
                    break;
                default:
                    // Any class outside the six listed falls back to Normal.
                    newPocPe = ProcessPriorityClass.Normal;
                    break;
            }
        }
        // Written even when the class is unchanged. Example: starting at Normal and shifting down
        // writes and returns BelowNormal. The value returned is the one requested, not a fresh
        // read-back.
        Process.GetCurrentProcess().PriorityClass = newPocPe;
        return newPocPe;
    }
    //USING METHODS TO SHIFT UP AND DOWN
    //REALTIME 
    public static void AppNitroNotRecommended()
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.RealTime;
    }
    //HIGH
    public static void AppSprint()
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;
    }
    //ABOVENORMAL
    public static void AppHustle()
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.AboveNormal;
    }

    //NORMAL
    public static void AppWalk()
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Normal;
    }
    //LOWER
    public static void AppStroll()
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
    }
    //LOWEST
    public void AppCrawl()
    {
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.Idle;
    }
    #endregion
}
