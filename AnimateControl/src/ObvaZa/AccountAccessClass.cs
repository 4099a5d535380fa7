/*
 * Keeps account records in memory as comma-separated lines of flag, user name, password hash and
 * NFC hash, read from the account data file. Queries scan these lines, and edits replace, add or
 * remove lines and set m_bDirty. Nothing reaches disk until SaveData runs, which first copies the
 * old file to the backup path. A flag of "1" marks a checked user, and IsAdministrator treats that
 * as administrator. User names compare without regard to case, while hashes compare exactly.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;

namespace ObvaZa
{
	class AccountAccessClass
	{
		public const string ACCOUNT_DATAFILE = "\\Program Files\\DORDARIO\\ActiveSecurity\\ActSecAccount.dat";
		public const string ACCOUNT_BACKFILE = "\\Program Files\\DORDARIO\\ActiveSecurity\\ActSecAccount.bak";

		ArrayList m_dataArray;
		bool m_bDirty;

		public AccountAccessClass()
		{
			m_dataArray = new ArrayList();
			StreamReader sr = new StreamReader(ACCOUNT_DATAFILE, Encoding.Default);
			m_bDirty = false;
            while (sr.Peek() >= 0)
            {
                string strLine = sr.ReadLine();
				strLine.Trim();
				m_dataArray.Add(strLine);
            }
			sr.Close();
		}

		public int GetAccountList(ref ArrayList pArray)
		{
			string[] subarray;

			foreach (string pStr in m_dataArray)
			{
				if (pStr.Length != 0)
				{
					subarray = pStr.Split(",".ToCharArray());
					pArray.Add(subarray[1]);
				}
			}
			return pArray.Count;
		}

		public int AddAccount(string strUserName, string strPasswdMD5, string strNFCMD5)
		{
			// New accounts always start with flag "0", so they are not checked until SetUserCheck
			// sets them.
			string strAccount = string.Format("0,{0},{1},{2}", strUserName, strPasswdMD5, strNFCMD5);
			m_dataArray.Add(strAccount);
			m_bDirty = true;
			return 0;
		}

		public bool IsRegisterdNFCMD5(string strNFCMD5)
		{
			string[] subarray;

			foreach (string pStr in m_dataArray)
			{
				// The substring test is a quick filter, and only an exact match on the fourth
				// field counts.
				if (pStr.IndexOf(strNFCMD5) != -1)
				{
					subarray = pStr.Split(",".ToCharArray());
					if (subarray[3].CompareTo(strNFCMD5) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsRegisterdUserName(string stUserName)
		{
			string pStr;
			string[] subarray;

			foreach (string strElem in m_dataArray)
			{
				// The whole line is lowercased, so user name matching ignores case.
				pStr = strElem.ToLower();
				if (pStr.IndexOf(stUserName.ToLower()) != -1)
				{
					subarray = pStr.Split(",".ToCharArray());
					if (subarray[1].CompareTo(stUserName.ToLower()) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsRegisterdPasswdMD5(string stPasswdMD5)
		{
			string[] subarray;

			foreach (string strElem in m_dataArray)
			{
				if (strElem.IndexOf(stPasswdMD5) != -1)
				{
					subarray = strElem.Split(",".ToCharArray());
					if (subarray[2].CompareTo(stPasswdMD5) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsCheckedUser(string stUserName)
		{
			bool bCheck;
			string[] subarray;

			if (stUserName != null && stUserName.Length > 0)
			{
				bCheck = false;
				foreach (string pStr in m_dataArray)
				{
					// bCheck is reset for each line, so only the flag of the first line whose name
					// matches is returned; an empty or unknown name gives false.
					bCheck = false;
					subarray = pStr.Split(",".ToCharArray());
					if (subarray[0].CompareTo("1") == 0)
					{
						bCheck = true;
					}
					if (subarray[1].ToLower().CompareTo(stUserName.ToLower()) == 0)
					{
						return bCheck;
					}
				}
			}
			return false;
		}

		public bool IsCheckedNFCMD5(string stNFCMD5)
		{
			bool bCheck = false;
			string[] subarray;

			foreach (string pStr in m_dataArray)
			{
				bCheck = false;
				subarray = pStr.Split(",".ToCharArray());
				if (subarray[0].CompareTo("1") == 0)
				{
					bCheck = true;
				}
				if (subarray[3].CompareTo(stNFCMD5) == 0)
				{
					return bCheck;
				}
			}
			return false;
		}

		public bool IsCheckedPasswdMD5(string stPasswdMD5)
		{
			bool bCheck = false;
			string[] subarray;

			foreach (string pStr in m_dataArray)
			{
				bCheck = false;
				subarray = pStr.Split(",".ToCharArray());
				if (subarray[0].CompareTo("1") == 0)
				{
					bCheck = true;
				}
				if (subarray[2].CompareTo(stPasswdMD5) == 0)
				{
					return bCheck;
				}
			}
			return false;
		}

		public bool IsAdministrator(string strUserName)
		{
			if ((strUserName == null) || (strUserName.Length <= 0))
			{
				return false;
			}

			// Administrator status is the same as the checked flag "1" on the user's record.
			if (IsCheckedUser(strUserName))
			{
				return true;
			}

			return false;
		}

		public bool ChangePassword(string strUserName, string strPasswordMD5)
		{
			string pAccount;
			string[] pSubAcocount;
			string pLowerStr;

			for (int i = 0; i < m_dataArray.Count; i++)
			{
				pLowerStr = m_dataArray[i].ToString().ToLower();
				if (pLowerStr.IndexOf(strUserName.ToLower()) != -1)
				{
					pSubAcocount = m_dataArray[i].ToString().Split(",".ToCharArray());
					if (pSubAcocount[1].ToLower().CompareTo(strUserName.ToLower()) != 0)
					{
						continue;
					}
					// Only the first record whose name matches exactly, ignoring case, gets the
					// new hash, and the line is rebuilt with the other three fields unchanged.
					pSubAcocount[2] = strPasswordMD5;
					pAccount = string.Format("{0},{1},{2},{3}", pSubAcocount[0], pSubAcocount[1], pSubAcocount[2], pSubAcocount[3]);
					m_dataArray[i] = pAccount;
					m_bDirty = true;
					break;
				}
			}
			return false;
		}

		public bool ChangeNFC(string strUserName, string strNFCMD5)
		{
			string pAccount;
			string[] pSubAcocount;
			string pLowerStr;

			for (int i = 0; i < m_dataArray.Count; i++)
			{
				pLowerStr = m_dataArray[i].ToString().ToLower();
				if (pLowerStr.IndexOf(strUserName.ToLower()) != -1)
				{
					pSubAcocount = m_dataArray[i].ToString().Split(",".ToCharArray());
					if (pSubAcocount[1].ToLower().CompareTo(strUserName.ToLower()) != 0)
					{
						continue;
					}
					// Works like ChangePassword, but replaces the fourth field with the new NFC
					// hash.
					pSubAcocount[3] = strNFCMD5;
					pAccount = string.Format("{0},{1},{2},{3}", pSubAcocount[0], pSubAcocount[1], pSubAcocount[2], pSubAcocount[3]);
					m_dataArray[i] = pAccount;
					m_bDirty = true;
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// When nothing has changed since the last load or save, this returns without touching the
		/// disk. Otherwise it clears the read-only attribute on both files, ignoring any errors. It
		/// then copies the current file over the backup and rewrites the data file from memory.
		/// </summary>
		public bool SaveData()
		{
			if (m_bDirty == true)
			{
				try
				{
					FileInfo tmpfileinfo = new FileInfo(ACCOUNT_DATAFILE);
					if ((tmpfileinfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						tmpfileinfo.Attributes = FileAttributes.Normal;
					}

				}
				catch
				{

				}

				try
				{
					FileInfo tmpfileinfo = new FileInfo(ACCOUNT_BACKFILE);
					if ((tmpfileinfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						tmpfileinfo.Attributes = FileAttributes.Normal;
					}

				}
				catch
				{
				}

				// The copy is made before the rewrite, so the backup holds the contents from
				// before this save.
				File.Copy(ACCOUNT_DATAFILE, ACCOUNT_BACKFILE, true);

				StreamWriter sw = new StreamWriter(ACCOUNT_DATAFILE, false, Encoding.Default);

				foreach (string strLine in m_dataArray)
				{
					sw.WriteLine(strLine);
				}
				sw.Flush();
				sw.Close();
				m_bDirty = false;
			}
			return true;
		}

		public bool SetUserCheck(string stUserName, bool bValue)
		{
			bool b;
			string[] subarray;
			string NewAccount;

			b = false;
			for (int i = 0; i < m_dataArray.Count; ++i)
			{
				b = false;
				subarray = (m_dataArray[i] as string).Split(",".ToCharArray());
				if (subarray[1].ToLower().CompareTo(stUserName.ToLower()) == 0)
				{
					if (bValue)
					{
						NewAccount = string.Format("{0},{1},{2},{3}", "1", subarray[1], subarray[2], subarray[3]);
						// The record is removed and added again at the end, so changing a flag
						// moves that user to the last line of the file.
						m_dataArray.RemoveAt(i);
						m_dataArray.Add(NewAccount);
						m_bDirty = true;
					}
					else
					{
						NewAccount = string.Format("{0},{1},{2},{3}", "0", subarray[1], subarray[2], subarray[3]);
						m_dataArray.RemoveAt(i);
						m_dataArray.Add(NewAccount);
						m_bDirty = true;
					}
					return b;
				}
			}
			return false;
		}
		public int DeleteAccount(string stUserName)
		{
			string[] subarray;

			for (int i = 0; i < m_dataArray.Count; ++i)
			{
				if ((m_dataArray[i] as string).ToLower().IndexOf(stUserName.ToLower()) != -1)
				{
					subarray = (m_dataArray[i] as string).Split(",".ToCharArray());
					if (subarray[1].ToLower().CompareTo(stUserName.ToLower()) == 0)
					{
						// Only the first exact name match is removed; the return value is 1 for a
						// deletion and 0 when no name matched.
						m_dataArray.RemoveAt(i);
						m_bDirty = true;
						return 1;
					}
				}
			}
			return 0;
		}

		public string GetUserName(string stMD5)
		{
			string strUserName = "";

			// An empty hash would pass every IndexOf filter, so it returns "" here before any
			// search.
			if (stMD5.Length == 0)
			{
				return "";
			}
			// The NFC hash field is searched before the password field, so a value found in both
			// resolves through the NFC match.
			strUserName = GetUserNameFromNFCMD5(stMD5);
			if (strUserName.Length == 0)
			{
				strUserName = GetUserNameFromPasswdMD5(stMD5);
				if (strUserName.Length == 0)
				{
					return "";
				}
			}
			return strUserName;
		}

		public string GetUserNameFromNFCMD5(string stNFCMD5)
		{
			string[] subarray;

			foreach (string strElem in m_dataArray)
			{
				if (strElem.IndexOf(stNFCMD5) != -1)
				{
					subarray = strElem.Split(",".ToCharArray());
					if (subarray[3].CompareTo(stNFCMD5) == 0)
					{
						// The name is returned as stored in the file, with its original case.
						return subarray[1];
					}
				}
			}
			return "";
		}

		public string GetUserNameFromPasswdMD5(string stPasswdMD5)
		{
			string[] subarray;

			foreach (string strElem in m_dataArray)
			{
				if (strElem.IndexOf(stPasswdMD5) != -1)
				{
					subarray = strElem.Split(",".ToCharArray());
					if (subarray[2].CompareTo(stPasswdMD5) == 0)
					{
						return subarray[1];
					}
				}
			}
			return "";
		}

	}
}
