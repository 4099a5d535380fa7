/*
 * Keeps a display name and an explanation template for each of eleven device commands, all
 * starting empty until callers set them through the properties. ExchangeIDtoString and
 * ExchengeIDtoExplain turn a command ID string into one of these strings. Each strips hyphens,
 * parses the rest as an integer and switches on fixed codes. The explanation lookup also reads
 * "key=value" pairs, separated by ';', from an option string and fills them into the template with
 * string.Format. The properties must be set before the lookups run, or every result is an empty
 * string.
 */
namespace RalsaRa
{
    using System;

    /// <summary>
    /// Each command has a pair of settable strings, such as Lock and LockExplain, which the two
    /// lookup methods read through the public properties rather than the fields.
    /// </summary>
    internal class EXplainClass
    {
        /// <summary>
        /// Every field starts as "" rather than null, so a lookup for a command whose text was
        /// never set returns an empty string, not null.
        /// </summary>
        private string m_AppLaunch = "";
        private string m_AppLaunchExplain = "";
        private string m_Call = "";
        private string m_CallExplain = "";
        private string m_Delete = "";
        private string m_DeleteExplain = "";
        private string m_GPS = "";
        private string m_GPSExplain = "";
        private string m_Lock = "";
        private string m_LockExplain = "";
        private string m_PowerDown = "";
        private string m_PowerDownExplain = "";
        private string m_Reset = "";
        private string m_ResetExplain = "";
        private string m_Sound = "";
        private string m_SoundExplain = "";
        private string m_SendResult = "";
        private string m_SendResultExplain = "";
        private string m_Unlock = "";
        private string m_UnlockExplain = "";
        private string m_Vibrator = "";
        private string m_VibratorExplain = "";

        /// <summary>
        /// Like every property here, this one is a plain get/set over its backing field, with no
        /// validation and no change notification.
        /// </summary>
        public string AppLaunch
        {
            get
            {
                return this.m_AppLaunch;
            }
            set
            {
                this.m_AppLaunch = value;
            }
        }

        public string AppLaunchExplain
        {
            get
            {
                return this.m_AppLaunchExplain;
            }
            set
            {
                this.m_AppLaunchExplain = value;
            }
        }

        public string Call
        {
            get
            {
                return this.m_Call;
            }
            set
            {
                this.m_Call = value;
            }
        }

        public string CallExplain
        {
            get
            {
                return this.m_CallExplain;
            }
            set
            {
                this.m_CallExplain = value;
            }
        }

        public string Delete
        {
            get
            {
                return this.m_Delete;
            }
            set
            {
                this.m_Delete = value;
            }
        }

        public string DeleteExplain
        {
            get
            {
                return this.m_DeleteExplain;
            }
            set
            {
                this.m_DeleteExplain = value;
            }
        }

        /// <summary>
        /// Maps a numeric command code to that command's display name. An unparsable or unknown
        /// code gives "", which matches what an unset name returns, so callers cannot tell the two
        /// apart.
        /// </summary>
        public string ExchangeIDtoString(string ID)
        {
            // Hyphens are removed before parsing, so "1-0" becomes "10" and maps to Lock, and "-1"
            // becomes "1" and maps to Delete. ID must not be null, because this call sits outside
            // the try block and would throw to the caller.
            string strID = ID.Replace("-", "");
            try
            {
                // Convert.ToInt32 throws on text that is not a whole number or is out of Int32
                // range. The catch below swallows that, so such input reaches the final return "".
                switch (Convert.ToInt32(strID))
                {
                    case 10:
                        return this.Lock;

                    case 11:
                        return this.AppLaunch;

                    case 0:
                        return this.Reset;

                    case 50:
                        return this.Sound;

                    case 1:
                        return this.Delete;

                    case 30:
                        return this.GPS;

                    case 2:
                        return this.PowerDown;

                    case 70:
                        return this.SendResult;

                    case 60:
                        return this.Call;

                    case 99:
                        return this.Unlock;

                    case 51:
                        return this.Vibrator;
                }
            }
            catch
            {
            }
            // Reached when the parsed code matches no case or when parsing failed.
            return "";
        }

        /// <summary>
        /// Returns the explanation text for a command code. For codes 11, 50, 1, 30, 60 and 51, it
        /// first fills the template's placeholders from strOption. For the other codes strOption is
        /// ignored and may be anything, including null.
        /// </summary>
        public string ExchengeIDtoExplain(string ID, string strOption)
        {
            // The ID is normalised exactly as in ExchangeIDtoString, so both methods resolve the
            // same codes for the same input.
            string strID = ID.Replace("-", "");
            try
            {
                switch (Convert.ToInt32(strID))
                {
                    case 10:
                        return this.LockExplain;

                    case 11:
                    {
                        // For app launch, strOption needs at least two ';'-separated segments,
                        // each with a value after '='. For "name=Foo;opt=Bar", strAppName[1] is
                        // "Foo" and strAppOption[1] is "Bar". A missing ';' or '=' makes an index
                        // throw, and the catch turns that into "".
                        string[] strAppName = strOption.Split(';')[0].Split('=');
                        string[] strAppOption = strOption.Split(';')[1].Split('=');
                        // The template is expected to use {0} for the app name and {1} for its
                        // option. A placeholder index above 1 or a malformed brace makes
                        // string.Format throw, which also ends in "".
                        return string.Format(this.AppLaunchExplain, strAppName[1], strAppOption[1]);
                    }
                    case 0:
                        return this.ResetExplain;

                    case 50:
                    {
                        // Only the first segment's value is used, and only up to the next '='.
                        // "vol=3;x=y" yields "3", and "vol=a=b" yields "a".
                        string[] strSound = strOption.Split(';')[0].Split('=');
                        return string.Format(this.SoundExplain, strSound[1]);
                    }
                    case 1:
                    {
                        // The delete, GPS, call and vibrator cases follow the same pattern as
                        // sound: one value from the first segment, formatted into {0} of the
                        // matching template.
                        string[] strDelete = strOption.Split(';')[0].Split('=');
                        return string.Format(this.DeleteExplain, strDelete[1]);
                    }
                    case 30:
                    {
                        string[] strGPS = strOption.Split(';')[0].Split('=');
                        return string.Format(this.GPSExplain, strGPS[1]);
                    }
                    case 2:
                        return this.PowerDownExplain;

                    case 70:
                        return this.SendResultExplain;

                    case 60:
                    {
                        string[] strCall = strOption.Split(';')[0].Split('=');
                        return string.Format(this.CallExplain, strCall[1]);
                    }
                    case 99:
                        return this.UnlockExplain;

                    case 51:
                    {
                        string[] strVibrator = strOption.Split(';')[0].Split('=');
                        return string.Format(this.VibratorExplain, strVibrator[1]);
                    }
                }
            }
            catch
            {
            }
            // Returned for unknown or unparsable codes, and for a null or malformed strOption on
            // the codes that read it.
            return "";
        }

        public string GPS
        {
            get
            {
                return this.m_GPS;
            }
            set
            {
                this.m_GPS = value;
            }
        }

        public string GPSExplain
        {
            get
            {
                return this.m_GPSExplain;
            }
            set
            {
                this.m_GPSExplain = value;
            }
        }

        public string Lock
        {
            get
            {
                return this.m_Lock;
            }
            set
            {
                this.m_Lock = value;
            }
        }

        public string LockExplain
        {
            get
            {
                return this.m_LockExplain;
            }
            set
            {
                this.m_LockExplain = value;
            }
        }

        public string PowerDown
        {
            get
            {
                return this.m_PowerDown;
            }
            set
            {
                this.m_PowerDown = value;
            }
        }

        public string PowerDownExplain
        {
            get
            {
                return this.m_PowerDownExplain;
            }
            set
            {
                this.m_PowerDownExplain = value;
            }
        }

        public string Reset
        {
            get
            {
                return this.m_Reset;
            }
            set
            {
                this.m_Reset = value;
            }
        }

        public string ResetExplain
        {
            get
            {
                return this.m_ResetExplain;
            }
            set
            {
                this.m_ResetExplain = value;
            }
        }

        public string Sound
        {
            get
            {
                return this.m_Sound;
            }
            set
            {
                this.m_Sound = value;
            }
        }

        public string SoundExplain
        {
            get
            {
                return this.m_SoundExplain;
            }
            set
            {
                this.m_SoundExplain = value;
            }
        }

        public string SendResult
        {
            get
            {
                return this.m_SendResult;
            }
            set
            {
                this.m_SendResult = value;
            }
        }

        public string SendResultExplain
        {
            get
            {
                return this.m_SendResultExplain;
            }
            set
            {
                this.m_SendResultExplain = value;
            }
        }

        public string Unlock
        {
            get
            {
                return this.m_Unlock;
            }
            set
            {
                this.m_Unlock = value;
            }
        }

        public string UnlockExplain
        {
            get
            {
                return this.m_UnlockExplain;
            }
            set
            {
                this.m_UnlockExplain = value;
            }
        }

        public string Vibrator
        {
            get
            {
                return this.m_Vibrator;
            }
            set
            {
                this.m_Vibrator = value;
            }
        }

        /// <summary>
        /// This is the last of the paired properties. The vibrator template receives one argument,
        /// taken from the first option segment when code 51 is looked up.
        /// </summary>
        public string VibratorExplain
        {
            get
            {
                return this.m_VibratorExplain;
            }
            set
            {
                this.m_VibratorExplain = value;
            }
        }
    }
}
