// Stand-in for the handheld vendor's Calib.SystemLibNet library: only the members that this suite calls.
// Where the handheld would act, it prints what it was asked on standard output.
using System;

namespace Calib.SystemLibNet
{
    public static class Api
    {
        /// <summary>
        /// This stub only prints its name and never resets the device; the tests count these lines.
        /// </summary>
        public static void SysSoftReset()
        {
            Console.WriteLine("SysSoftReset");
        }

        public static int SysPlayVibrator(int nType, int nCount, int nOnTime, int nOffTime)
        {
            Console.WriteLine("SysPlayVibrator {0} {1} {2} {3}", nType, nCount, nOnTime, nOffTime);
            return 0;
        }
    }
}
