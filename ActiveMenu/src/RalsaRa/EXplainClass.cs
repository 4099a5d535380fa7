using System;

namespace RalsaRa
{
	
	/// <summary>
	/// Holds a label and an explanation template for each button code. Every field starts as "", so
	/// lookups before the properties are set return empty strings.
	/// </summary>
	class EXplainClass
	{
		public EXplainClass()
		{
		}
		#region ----- public member property -----
        /// <summary>
        /// 버튼 Reset 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Reset
		{
			get
			{
				return m_Reset;
			}
			set
			{
				m_Reset = value;
			}
		}

        /// <summary>
        /// 버튼 Lock 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Lock
		{
			get
			{
				return m_Lock;
			}
			set
			{
				m_Lock = value;
			}
		}

        /// <summary>
        /// 버튼 Delete 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Delete
		{
			get
			{
				return m_Delete;
			}
			set
			{
				m_Delete = value;
			}
		}

        /// <summary>
        /// 버튼 PowerDown 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string PowerDown
		{
			get
			{
				return m_PowerDown;
			}
			set
			{
				m_PowerDown = value;
			}
		}

        /// <summary>
        /// 버튼 AppLaunch 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string AppLaunch
		{
			get
			{
				return m_AppLaunch;
			}
			set
			{
				m_AppLaunch = value;
			}
		}

        /// <summary>
        /// 버튼 GPS 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string GPS
		{
			get
			{
				return m_GPS;
			}
			set
			{
				m_GPS = value;
			}
		}

        /// <summary>
        /// 버튼 Sound 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Sound
		{
			get
			{
				return m_Sound;
			}
			set
			{
				m_Sound = value;
			}
		}

        /// <summary>
        /// 버튼 Vibrator 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Vibrator
		{
			get
			{
				return m_Vibrator;
			}
			set
			{
				m_Vibrator = value;
			}
		}

        /// <summary>
        /// 버튼 Call 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Call
		{
			get
			{
				return m_Call;
			}
			set
			{
				m_Call = value;
			}
		}
		
		 /// <summary>
        /// 버튼 Unlock 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string Unlock
		{
			get
			{
				return m_Unlock;
			}
			set
			{
				m_Unlock = value;
			}
		}
		/// <summary>
        /// 버튼 SendResult 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string SendResult
		{
			get
			{
				return m_SendResult;
			}
			set
			{
				m_SendResult = value;
			}
		}
		
		/// <summary>
        /// 버튼 ResetExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string ResetExplain
		{
			get
			{
				return m_ResetExplain;
			}
			set
			{
				m_ResetExplain = value;
			}
		}

        /// <summary>
        /// 버튼 LockExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string LockExplain
		{
			get
			{
				return m_LockExplain;
			}
			set
			{
				m_LockExplain = value;
			}
		}

        /// <summary>
        /// 버튼 DeleteExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string DeleteExplain
		{
			get
			{
				return m_DeleteExplain;
			}
			set
			{
				m_DeleteExplain = value;
			}
		}

        /// <summary>
        /// 버튼 PowerDownExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string PowerDownExplain
		{
			get
			{
				return m_PowerDownExplain;
			}
			set
			{
				m_PowerDownExplain = value;
			}
		}

        /// <summary>
        /// 버튼 AppLaunchExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string AppLaunchExplain
		{
			get
			{
				return m_AppLaunchExplain;
			}
			set
			{
				m_AppLaunchExplain = value;
			}
		}

        /// <summary>
        /// 버튼 GPSExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string GPSExplain
		{
			get
			{
				return m_GPSExplain;
			}
			set
			{
				m_GPSExplain = value;
			}
		}

        /// <summary>
        /// 버튼 SoundExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string SoundExplain
		{
			get
			{
				return m_SoundExplain;
			}
			set
			{
				m_SoundExplain = value;
			}
		}

        /// <summary>
        /// 버튼 VibratorExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string VibratorExplain
		{
			get
			{
				return m_VibratorExplain;
			}
			set
			{
				m_VibratorExplain = value;
			}
		}

        /// <summary>
        /// 버튼 CallExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string CallExplain
		{
			get
			{
				return m_CallExplain;
			}
			set
			{
				m_CallExplain = value;
			}
		}

		/// <summary>
        /// 버튼 UnlockExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string UnlockExplain
		{
			get
			{
				return m_UnlockExplain;
			}
			set
			{
				m_UnlockExplain = value;
			}
		}

		/// <summary>
        /// 버튼 SendResultExplain 속성.
		/// 값을 내 외부로부터 설정받는다.
        /// </summary>
		public string SendResultExplain
		{
			get
			{
				return m_SendResultExplain;
			}
			set
			{
				m_SendResultExplain = value;
			}
		}
        #endregion ----- public member property -----

		
        #region ----- ID값에 해당하는 문자열 리턴함수-----
		/// <summary>
        /// ID값에 해당하는 문자열 리턴.
        /// </summary>
        public string ExchangeIDtoString(string ID)
        {
        	 
        	// Hyphens are removed before parsing, so "1-0" becomes "10" and maps to Lock, while
        	// "0-1" becomes "01" and maps to Delete. A null ID throws here, outside the try, so
        	// the exception reaches the caller.
        	string tID=ID.Replace("-","");
        	
            try
            {
            	// A non-numeric, empty or out-of-range ID makes Convert.ToInt32 throw; the empty
            	// catch below turns that into an empty result. The codes 0, 1, 2, 10, 11, 30, 50,
            	// 51, 60, 70 and 99 must stay in step with ExchengeIDtoExplain.
            	switch (Convert.ToInt32(tID))
            	{
            		case 0:return Reset;
            	    case 10:return Lock;
            	    case 1:return Delete;
            	    case 2:return PowerDown;
            	    case 11:return AppLaunch;
            	    case 30:return GPS;
            	    case 50:return Sound;
            	    case 51:return Vibrator;
            	    case 60:return Call;
            	    case 70:return SendResult;
            	    case 99:return Unlock;
            	}
            }
            catch
            {
            }
            // Reached for unknown codes and for parse failures alike, so callers cannot tell the
            // two apart.
            return "";
        }
        #endregion	
        #region ----- ID값에 해당하는 설명 리턴함수-----
		/// <summary>
        /// ID값에 해당하는 AppName 리턴함수.
        /// </summary>
        public string ExchengeIDtoExplain(string ID,string strOption)
        {
        	// As in ExchangeIDtoString, a null ID throws here, before the try, and is not caught.
        	string tID=ID.Replace("-","");
        	 
            try
            {
            	// Any exception in the switch, including a bad strOption or a bad template, is
            	// swallowed and yields an empty string.
            	switch (Convert.ToInt32(tID))
            	{
            		//RESET
            		case 0:return ResetExplain;
            		    
            		//LOCK
            		case 10:return LockExplain;
            	            
            		//DELETE
            		case 1:
						// strOption is read as "key=value;key=value"; only the value of the first
						// pair is used. For example, "file=a.txt;x=1" gives "a.txt". A first
						// segment without '=' raises IndexOutOfRangeException, which ends in "".
						string []sDelete = strOption.Split(';');
						string []sDeleteSingle = sDelete[0].Split('=');
						// DeleteExplain is a composite format string. {0} receives the value, and
						// literal braces must be doubled or string.Format throws.
						return string.Format(DeleteExplain,sDeleteSingle[1]);
						
            		    
            		//POWEROFF
            		case 2:return PowerDownExplain;
            	    
            		//APP LAUNCHER
            		case 11:
						// Needs at least two ';' segments. The first value fills {0} and the
						// second fills {1}, so "name=Mail;opt=1" formats AppLaunchExplain with
						// "Mail" and "1".
						string []sAppLauncher = strOption.Split(';');
						string []sAppLauncherName = sAppLauncher[0].Split('=');
						// Only the text between the first and second '=' is kept, so "opt=a=b"
						// gives "a".
						string []sAppLauncherOption = sAppLauncher[1].Split('=');
						return string.Format(AppLaunchExplain,sAppLauncherName[1],sAppLauncherOption[1]);
            	    
            		//GPS
             		case 30:
            			// Same single-pair rule as Delete: only the first value is passed to
            			// GPSExplain.
            			string []sGPS = strOption.Split(';');
						string []sGPSSingle = sGPS[0].Split('=');
						return string.Format(GPSExplain,sGPSSingle[1]);	
            		
            		//SOUND
            	    case 50:
            			string []sSound = strOption.Split(';');
						string []sSoundSingle = sSound[0].Split('=');
						return string.Format(SoundExplain,sSoundSingle[1]);
            	    //BELL
            	    case 51:
            			// This case formats VibratorExplain, so code 51 is the vibrator entry.
            			string []sBell = strOption.Split(';');
						string []sBellSingle = sBell[0].Split('=');
						return string.Format(VibratorExplain,sBellSingle[1]); 
            		//CALL
            	    case 60:
            			string []sCall = strOption.Split(';');
						string []sCallSingle = sCall[0].Split('=');
						return string.Format(CallExplain,sCallSingle[1]);

            	    //SEND RESULT
            	    case 70:return SendResultExplain;

            	    //UNLOCK
            	    case 99:return UnlockExplain;
            	   
            	}
            }
            catch
            {
            }
            // Empty result for unknown codes, parse failures and malformed options.
            return "";
        }
        #endregion	
		
        #region ----- private variable -----
        /// <summary>
        /// 버튼 Reset 값.
        /// </summary>
		private string m_Reset = "";
		
        /// <summary>
        /// 버튼 Lock 값
        /// </summary>
		private string m_Lock = "";
		
        /// <summary>
        /// 버튼 Delete 값
        /// </summary>
		private string m_Delete = "";
		
        /// <summary>
        /// 버튼 PowerDown 값
        /// </summary>
		private string m_PowerDown = "";
		
        /// <summary>
        /// 버튼 AppLaunch 값
        /// </summary>
		private string m_AppLaunch = "";
		
        /// <summary>
        /// 버튼 GPS 값
        /// </summary>
		private string m_GPS = "";
		
        /// <summary>
        /// 버튼 Sound 값
        /// </summary>
		private string m_Sound = "";
		
        /// <summary>
        /// 버튼 Vibrator 값
        /// </summary>
		private string m_Vibrator = "";
		
        /// <summary>
        /// 버튼 Call 값
        /// </summary>
		private string m_Call = "";
		
		/// <summary>
        /// 버튼 Unlock 값
        /// </summary>
		private string m_Unlock = "";
        
		/// <summary>
        /// 버튼 SendResult 값
        /// </summary>
		private string m_SendResult = "";
        
		/// <summary>
        /// 버튼 Reset의 설명 값.
        /// </summary>
		private string m_ResetExplain = "";
		
        /// <summary>
        /// 버튼 Lock의 설명 값
        /// </summary>
		private string m_LockExplain = "";
		
        /// <summary>
        /// 버튼 Delete의 설명 값
        /// </summary>
		private string m_DeleteExplain = "";
		
        /// <summary>
        /// 버튼 PowerDown의 설명 값
        /// </summary>
		private string m_PowerDownExplain = "";
		
        /// <summary>
        /// 버튼 AppLaunch의 설명 값
        /// </summary>
		private string m_AppLaunchExplain = "";
		
        /// <summary>
        /// 버튼 GPS의 설명 값
        /// </summary>
		private string m_GPSExplain = "";
		
        /// <summary>
        /// 버튼 Sound의 설명 값
        /// </summary>
		private string m_SoundExplain = "";
		
        /// <summary>
        /// 버튼 Vibrator의 설명 값
        /// </summary>
		private string m_VibratorExplain = "";
		
        /// <summary>
        /// 버튼 Call의 설명 값
        /// </summary>
		private string m_CallExplain = "";
		       
        /// <summary>
        /// 버튼 Unlock의 설명 값
        /// </summary>
		private string m_UnlockExplain = "";
		
        /// <summary>
        /// 버튼 SendResult의 설명 값
        /// </summary>
		private string m_SendResultExplain = "";
		#endregion ----- private variable -----
	}
}
