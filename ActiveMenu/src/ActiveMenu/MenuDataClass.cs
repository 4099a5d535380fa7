/*
 * Loads a menu definition from an XML file under ENV\INI beside the running assembly into a
 * DataSet with a fixed schema (tables Ver, Font, FontColor, Image and Menu), then builds Font
 * objects and cuts bitmap strips from ENV\BMP\VGA or ENV\BMP\QVGA into five-frame lists. Getters
 * read the first Ver row for screen-wide settings, or find a button row by menu name and 1-based
 * button number. A 1-based ID is then turned into a position in the font list, the FontColor rows
 * or the image lists. ExchangeMenuCommand and GetMenuNameFromAddress walk a string of button
 * digits from the top menu through nested menus. Most getters catch every exception and return a
 * fallback value, and all lists are filled only in the constructor.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace ActiveMenu
{
	public class MenuDataClass
	{
		/// <summary>
		/// Holds the schema built by Initialization and the rows read from the XML file; every
		/// lookup below goes through it by table name.
		/// </summary>
		private DataSet dataSetMenu;
		private DataTable dataVerTable;
		private DataColumn dataNumberColumn;
		private DataColumn dataShowBtnNumColumn;
		private DataColumn dataPressMenuItemColumn;
		private DataColumn dataTitleFontIDColumn;
		private DataColumn dataVersionFontIDColumn;
		private DataColumn dataTitleFontColorIDColumn;
		private DataColumn dataTitleBkImageIDColumn;
		private DataColumn dataMenuBkImageIDColumn;
		private DataColumn dataScrollBarImageIDColumn;
		private DataColumn dataF1BkImageIDColumn;
		private DataColumn dataF2BkImageIDColumn;
		private DataColumn dataF3BkImageIDColumn;
		private DataColumn dataF4BkImageIDColumn;
		private DataColumn dataTopMenuNameColumn;
		private DataColumn dataMenuFileVerColumn;
		private DataColumn dataShowVerColumn;
		private DataTable dataFontTable;
		private DataColumn dataFontIDColumn;
		private DataColumn dataFontNameColumn;
		private DataColumn dataFontSizeColumn;
		private DataColumn dataFontStyleColumn;
		private DataTable dataFontColorTable;
		private DataColumn dataFontColorIDColumn;
		private DataColumn dataFontColorRColumn;
		private DataColumn dataFontColorGColumn;
		private DataColumn dataFontColorBColumn;
		private DataTable dataBtnImageTable;
		private DataColumn dataBtnImageIDColumn;
		private DataColumn dataBtnImagePathColumn;
		private DataTable dataMenuTable;
		private DataColumn dataMenuFontIDColumn;
		private DataColumn dataMenuFontColorIDColumn;
		private DataColumn dataMenuBtnImageIDColumn;
		private DataColumn dataMenuCommandColumn;
		private DataColumn dataMenuExePathColumn;
		private DataColumn dataMenuExeOptionColumn;
		private DataColumn dataMenuPluginColumn;
		private DataColumn dataMenuBtnTitleColumn;
		private DataColumn dataMenuNameColumn;
		/// <summary>
		/// One entry per Image row, in table row order; each entry is an ArrayList of up to five
		/// frame bitmaps, so an image ID N maps to entry N-1 regardless of the Image table's own ID
		/// column.
		/// </summary>
		private ArrayList arrayBtnImage =new ArrayList();
		private ArrayList arrayFontList = new ArrayList();
		/// <summary>
		/// Ten entries, one per BtnNum00.png to BtnNum09.png, indexed 0 to 9; an entry is an empty
		/// list when its file could not be loaded.
		/// </summary>
		private ArrayList arrayBtnNumIcon = new ArrayList();
		/// <summary>
		/// Frames of BtnDirIcon.png, stored flat (not wrapped in a per-image list as the other
		/// arrays are).
		/// </summary>
		private ArrayList arrayBtnFolderIcon = new ArrayList();
		private ArrayList arrayFuncBtnImage = new ArrayList();
		private string strINIFileName="";
		/// <summary>
		/// strPath is a file name relative to ENV\INI; it is combined with that folder, not used as
		/// a full path.
		/// </summary>
		public MenuDataClass(string strPath)
		{			
			string strAppPath=Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string strIniPath = Path.Combine(strAppPath,@"ENV\INI");
			strINIFileName=Path.Combine(strIniPath,strPath);
			// The bitmap folder depends on the display class, so the same Image rows resolve to
			// different files on VGA and QVGA screens.
			string strBmpPath = Path.Combine(Path.Combine(strAppPath,"ENV"),"BMP");
			if(NativeWindowClass.IsVGA()){
				strBmpPath=Path.Combine(strBmpPath,"VGA");
			}else{
				strBmpPath=Path.Combine(strBmpPath,"QVGA");
			}
			
			// The schema must exist before ReadXml so that the five tables and their typed
			// columns, with their default values, are in place when the file's rows are loaded.
			this.Initialization();
			// Any read failure, including a missing or malformed file, is replaced by a generic
			// exception, so the original error detail is lost to the caller.
			try{
				this.dataSetMenu.ReadXml(strINIFileName);				
			}catch{
				throw new Exception("cannot open xml file");
			}
			//Make Font List
			for(int i=0;i<this.dataSetMenu.Tables["Font"].Rows.Count;i++){
				// The Style string is scanned for the letters B, I, U and S, each adding one flag;
				// other letters are ignored, so the column default "AB" gives Bold only.
				FontStyle style=FontStyle.Regular;
				if(this.dataSetMenu.Tables["Font"].Rows[i]["Style"].ToString().IndexOf('B')!=-1)
					style |= FontStyle.Bold;
				if(this.dataSetMenu.Tables["Font"].Rows[i]["Style"].ToString().IndexOf('I')!=-1)
					style |= FontStyle.Italic;
				if(this.dataSetMenu.Tables["Font"].Rows[i]["Style"].ToString().IndexOf('U')!=-1)
					style |= FontStyle.Underline;
				if(this.dataSetMenu.Tables["Font"].Rows[i]["Style"].ToString().IndexOf('S')!=-1)
					style |= FontStyle.Strikeout;				
				// Size is stored in tenths of a point: the default 140 becomes a 14-point font.
				// Font N in the file is list entry N-1, in row order.
				arrayFontList.Add(new Font(this.dataSetMenu.Tables["Font"].Rows[i]["Name"].ToString(),Convert.ToInt32(this.dataSetMenu.Tables["Font"].Rows[i]["Size"])/10f,style));
			}
			//Make Image List
			for(int i=0;i<this.dataSetMenu.Tables["Image"].Rows.Count;i++){
				// A fresh list is added for every row even when loading fails, so the list stays
				// aligned with the Image table's row positions.
				ArrayList thisImageArray = new ArrayList();
				try{
					// If the file is missing or unreadable the catch leaves the list empty (or
					// with the frames already cut), and getters then return that empty or short
					// list.
					Image imageLoad=new Bitmap(Path.Combine(strBmpPath,this.dataSetMenu.Tables["Image"].Rows[i]["Path"].ToString()));
					// The source bitmap is a horizontal strip of five equal frames. For a
					// 250-pixel-wide strip iw is 50, and frame j=3 is copied from x=100 to 149;
					// any remainder pixels when the width is not a multiple of five are dropped.
					int iw=imageLoad.Width/5;
					for(int j=1;j<=5;j++){
						Image thisBkIamge=new Bitmap(iw,imageLoad.Height);
						Rectangle thisSrcRect=new Rectangle(iw*(j-1),0,iw,imageLoad.Height);
						Rectangle thisDestRect=new Rectangle(0,0,thisBkIamge.Width,thisBkIamge.Height);
						Graphics thisBkImageGfx = Graphics.FromImage(thisBkIamge);
						thisBkImageGfx.DrawImage(imageLoad,thisDestRect,thisSrcRect,GraphicsUnit.Pixel);
						thisBkImageGfx.Dispose();
						thisImageArray.Add(thisBkIamge);
					}
					imageLoad.Dispose();
					imageLoad=null;
				}catch{}
				// Each entry is the per-image frame list, so callers index it by state (frame 0 to
				// 4).
				arrayBtnImage.Add(thisImageArray);
	
			}
			//Make Btn Num Icon Array
			for(int i=0;i<10;i++){
				ArrayList thisIconArray = new ArrayList();
				try{
					string strFilePath = "BtnNum" + i.ToString("00") + ".png";
					Image iconLoad=new Bitmap(Path.Combine(strBmpPath,strFilePath));
					int iw=iconLoad.Width/5;
					for(int j=1;j<=5;j++){
						Image thisIconImage=new Bitmap(iw,iconLoad.Height);
						Rectangle thisSrcRect=new Rectangle(iw*(j-1),0,iw,iconLoad.Height);
						Rectangle thisDestRect=new Rectangle(0,0,thisIconImage.Width,thisIconImage.Height);
						Graphics thisIconImageGfx = Graphics.FromImage(thisIconImage);
						thisIconImageGfx.DrawImage(iconLoad,thisDestRect,thisSrcRect,GraphicsUnit.Pixel);
						thisIconImageGfx.Dispose();
						thisIconArray.Add(thisIconImage);
					}
					iconLoad.Dispose();
					iconLoad=null;
				}catch{}
				arrayBtnNumIcon.Add(thisIconArray);
			}
			//Make Btn Folder Icon Array
			{
				// The folder icon is cut the same way as the button images, but frames go straight
				// into arrayBtnFolderIcon instead of this local list.
				ArrayList thisIconArray = new ArrayList();
				try{
					string strFilePath = "BtnDirIcon.png";
					Image iconLoad=new Bitmap(Path.Combine(strBmpPath,strFilePath));
					int iw=iconLoad.Width/5;
					for(int j=1;j<=5;j++){
						Image thisIconImage=new Bitmap(iw,iconLoad.Height);
						Rectangle thisSrcRect=new Rectangle(iw*(j-1),0,iw,iconLoad.Height);
						Rectangle thisDestRect=new Rectangle(0,0,thisIconImage.Width,thisIconImage.Height);
						Graphics thisIconImageGfx = Graphics.FromImage(thisIconImage);
						thisIconImageGfx.DrawImage(iconLoad,thisDestRect,thisSrcRect,GraphicsUnit.Pixel);
						thisIconImageGfx.Dispose();
						// If an exception occurs partway through, the frames already added stay,
						// so the list may hold fewer than five images.
						arrayBtnFolderIcon.Add(thisIconImage);
					}
					iconLoad.Dispose();
					iconLoad=null;
				}catch{}				
			}

		}		
		/// <summary>
		/// Walks a button address such as "12" one character at a time from the top menu. Returns 1
		/// with strExePath/strOptionPath set when an exec or system command is reached, 2 with
		/// strExePath set to the final menu name when the address ends inside a submenu, and 0 for
		/// an empty address, a plugin button, or any other action. The ref parameters are left
		/// unchanged when 0 is returned.
		/// </summary>
		public int ExchangeMenuCommand(string strMenuCommand,ref string strExePath,ref string strOptionPath){
			if(strMenuCommand.Length==0){
				return 0;	//blank
			}
			// Text elements are single characters here, so each button number in the address is
			// one digit 1 to 9; "0" or a letter makes the lookups fail and yields "blank", which
			// ends the walk with 0.
			TextElementEnumerator iter = StringInfo.GetTextElementEnumerator(strMenuCommand);
			string strMenu = GetTopMenuName();
			bool fIter = true;
			while(iter.MoveNext()){
				// A button with a non-empty Plugin column stops the walk at once with 0, before
				// its Command is checked.
				string strPlugin = GetBtnPlugin(strMenu,iter.Current.ToString());
				if(strPlugin.Length!=0){		//plugin
					return 0;
				}else{
					string strBtnAction = GetBtnAction(strMenu,iter.Current.ToString());
					switch(strBtnAction){
						case "menu":
							// For a "menu" button, ExePath holds the name of the submenu, which
							// becomes the MenuName used for the next digit. Example "12": if
							// button 1 of the top menu is "menu" with ExePath "Sub", digit 2 is
							// looked up among the rows whose MenuName is "Sub".
							strMenu = GetBtnExePath(strMenu,iter.Current.ToString());
							break;
						case "exec":
							// An exec button returns its executable path and option from the
							// current menu's row for that digit.
							strExePath = GetBtnExePath(strMenu,iter.Current.ToString());
							strOptionPath = GetBtnExeOption(strMenu,iter.Current.ToString());
							return 1;	//exec
						case "logoff":
							strExePath = "logoff";
							strOptionPath = "";
							return 1;
						case "logoffdown":
							strExePath = "logoffdown";
							strOptionPath = "";
							return 1;	//logoffdown
						case "off":
							strExePath = "off";
							strOptionPath = "";
							return 1;	//off
						case "reset":
							strExePath = "reset";
							strOptionPath = "";
							return 1;	//reset
						case "forcereset":
							strExePath = "forcereset";
							strOptionPath = "";
							return 1;	//forcereset
						case "tskmgr":
							strExePath = "tskmgr";
							strOptionPath = "";
							return 1;	//tskmgr
						// Any other action, including "blank" from a missing row, stops the walk;
						// fIter false makes the method return 0 below.
						default:
							fIter = false;
							break;
					}
				}
				if(!fIter){
					break;
				}
			}
			// Reached only when every digit was a "menu" step; an empty menu name (no top menu)
			// still yields 0.
			if(fIter && strMenu.Length!=0){
				strExePath = strMenu;
				strOptionPath = "";
				return 2;	//menu
			}
			return 0;
		}
		/// <summary>
		/// True when the Ver row's PressMenuItem is non-zero; a missing row or value gives false,
		/// matching the column default 0.
		/// </summary>
		public bool PressMenuItem(){
			try{
				int nPressMenuItem = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["PressMenuItem"]);
				if(nPressMenuItem == 0){
					return false;
				}
				return true;
			}catch{
				return false;
			}			
		}
		/// <summary>
		/// Unlike PressMenuItem, a read failure here gives true, matching the ShowBtnNum column
		/// default 1.
		/// </summary>
		public bool IsShowBtnNum()
		{
			try{
				int nShowBtnNum = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["ShowBtnNum"]);
				if(nShowBtnNum == 0){
					return false;
				}
				return true;
			}catch{
				return true;
			}			
		}
		/// <summary>
		/// Name of the menu the address walks start from; empty when the Ver row is missing.
		/// </summary>
		public string GetTopMenuName()
		{
			try{
				return this.dataSetMenu.Tables["Ver"].Rows[0]["TopMenuName"].ToString();				
			}catch{
				return "";
			}
		}
		public string GetMenuFileVer()
		{
			try{
				return this.dataSetMenu.Tables["Ver"].Rows[0]["MenuFileVer"].ToString();
			}catch{
				return "";
			}
		}
		/// <summary>
		/// Returns the raw ShowVer integer, 0 when it cannot be read.
		/// </summary>
		public int GetShowVer()
		{
			try{
				int nShowVer = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["ShowVer"]);
				return nShowVer;
			}catch{
				return 0;
			}
		}
		/// <summary>
		/// FontID is 1-based: FontID 2 returns arrayFontList[1]. An out-of-range ID falls back to
		/// the first font, so at least one Font row must exist or the fallback itself throws.
		/// </summary>
		public Font GetTitleFont()
		{
			try{
				int nFontID = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["FontID"]);
				return (Font)arrayFontList[nFontID-1];
			}catch{
				return (Font)arrayFontList[0];
			}
		}
		public Font GetVersionFont()
		{
			try{
				int nFontID = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["VerFontID"]);
				return (Font)arrayFontList[nFontID-1];
			}catch{
				return (Font)arrayFontList[0];
			}
		}
		/// <summary>
		/// FontColorID picks a FontColor row by 1-based position, not by its ID column: FontColorID
		/// 2 reads Rows[1]. A missing row, or a component outside 0 to 255 (which makes
		/// Color.FromArgb throw), gives black.
		/// </summary>
		public System.Drawing.Color GetTitleTextColor()
		{
			try{
				int nFontColorID = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["FontColorID"]);
				return System.Drawing.Color.FromArgb(Convert.ToInt32(this.dataSetMenu.Tables["FontColor"].Rows[nFontColorID-1]["R"]),
													Convert.ToInt32(this.dataSetMenu.Tables["FontColor"].Rows[nFontColorID-1]["G"]),
													Convert.ToInt32(this.dataSetMenu.Tables["FontColor"].Rows[nFontColorID-1]["B"]));
			}catch{
				return System.Drawing.Color.FromArgb(0,0,0);
			}					
		}
		/// <summary>
		/// Only frame 0 of the referenced image is returned; TitleBkImageID is a string column,
		/// which Convert.ToInt32 parses.
		/// </summary>
		public Image GetTitleBkImage()
		{
			try{
				int nBkImageID = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["TitleBkImageID"]);
				return (Image)((ArrayList)arrayBtnImage[nBkImageID-1])[0];
			}catch(Exception){
				return null;
			}		
		}
		public Image GetFormBkImage()
		{
			try{
				int nBkImageID = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["MenuBkImageID"]);
				return (Image)((ArrayList)arrayBtnImage[nBkImageID-1])[0];
			}catch{
				return null;
			}
		}
		public Image GetScrollImage()
		{
			try{
				int nBkImageID = Convert.ToInt32(this.dataSetMenu.Tables["Ver"].Rows[0]["ScrollBarImageID"]);
				return (Image)((ArrayList)arrayBtnImage[nBkImageID-1])[0];
			}catch{
				return null;
			}	
		}
		/// <summary>
		/// Maps "F1" to "F4" to the matching Ver column and returns that image's whole frame list.
		/// Any other string leaves the field name empty, the column lookup throws, and null is
		/// returned, as it is for an out-of-range ID.
		/// </summary>
		public ArrayList GetFuncBtnBkImageArray(string strBtn)
		{
			string strFieldName = "";
			switch(strBtn){
				case "F1":
					strFieldName = "F1BkImageID";					
					break;
				case "F2":
					strFieldName = "F2BkImageID";					
					break;
				case "F3":
					strFieldName = "F3BkImageID";					
					break;
				case "F4":
					strFieldName = "F4BkImageID";					
					break;
			}
			try{
				int nImageListID = Convert.ToInt32(dataSetMenu.Tables["Ver"].Rows[0][strFieldName]);
				return (ArrayList)arrayBtnImage[nImageListID-1];
			}catch(Exception){
				
			}
			return null;
		}
		/// <summary>
		/// nID is the digit 0 to 9; anything outside the loaded range gives null rather than
		/// throwing.
		/// </summary>
		public ArrayList GetBtnNumIconArray(int nID)
		{
			if(nID < 0 || nID >= arrayBtnNumIcon.Count)
			{
				return null;
			}
			return (ArrayList)arrayBtnNumIcon[nID];
		}
		/// <summary>
		/// Returns the shared list itself, so changes made by a caller affect every later caller.
		/// </summary>
		public ArrayList GetBtnFolderIconArray()
		{
			if(arrayBtnFolderIcon !=null){
				return arrayBtnFolderIcon; 
			}else{
				return null;
			}
		}
		private void DebugText(string strLog){
			string str = (DateTime.Now).ToShortTimeString() + " " + strLog;
			System.IO.StreamWriter sw = new System.IO.StreamWriter("\\flashdisk\\debug.txt",true,System.Text.Encoding.Unicode);			
			sw.WriteLine(str);
			sw.Flush();
			sw.Close();
		}
		/// <summary>
		/// Returns the Menu rows whose MenuName equals strMenuName; button number N means the Nth
		/// row in this result.
		/// </summary>
		private DataRow[] SelectDataSet(string strMenuName)
		{
			DataRow[] thisFind;
			// Single quotes are doubled so a name such as O'Brien stays inside the filter's string
			// literal, and null is treated as an empty name.
			string sqlQuery = "MenuName = '"+(strMenuName ?? "").Replace("'","''")+"'";
			thisFind = this.dataSetMenu.Tables["Menu"].Select(sqlQuery);
			return thisFind;
		}
		/// <summary>
		/// The button getters share one pattern: parse strBtnNo, select the menu's rows, and read
		/// row nIndex-1 when enough rows exist. Button "3" with FontID 2 gives arrayFontList[1];
		/// fewer than three rows gives the first font.
		/// </summary>
		public Font GetBtnFont(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				// nIndex 0 passes this check (Length >= 0) but thisFind[-1] throws, so button "0"
				// always ends in the catch fallback.
				if(thisFind.Length>=nIndex){

					int nFontID = Convert.ToInt32(thisFind[nIndex-1]["FontID"]);
					return (Font)arrayFontList[nFontID-1];				
				}else{
					return (Font)arrayFontList[0];
				}				
			}catch{
				return (Font)arrayFontList[0];
			}
		}
		/// <summary>
		/// Resolves the row's FontColorID through the FontColor table by 1-based position, as
		/// GetTitleTextColor does; any miss gives black.
		/// </summary>
		public Color GetBtnTextColor(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){

					int nFontColorID = Convert.ToInt32(thisFind[nIndex-1]["FontColorID"]);
					return System.Drawing.Color.FromArgb(Convert.ToInt32(this.dataSetMenu.Tables["FontColor"].Rows[nFontColorID-1]["R"]),
														Convert.ToInt32(this.dataSetMenu.Tables["FontColor"].Rows[nFontColorID-1]["G"]),
														Convert.ToInt32(this.dataSetMenu.Tables["FontColor"].Rows[nFontColorID-1]["B"]));
				}else{
					return System.Drawing.Color.FromArgb(0,0,0);
				}				
			}catch{
				return System.Drawing.Color.FromArgb(0,0,0);
			}
		}
		/// <summary>
		/// Returns the full frame list of the button's image, or null when the row, the ID or the
		/// image entry is missing.
		/// </summary>
		public ArrayList GetBtnBkImageArray(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					int nBtnImageID = Convert.ToInt32(thisFind[nIndex-1]["BtnImageID"]);
					return (ArrayList)arrayBtnImage[nBtnImageID-1];					
				}else{
					return null;
				}				
			}catch(Exception ){
				return null;
			}
		}
		public string GetBtnTitle(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					return thisFind[nIndex-1]["BtnTitle"].ToString();
				}else{
					return "";
				}				
			}catch{
				return "";
			}
		}
		/// <summary>
		/// A non-empty result marks the button as a plugin, which makes ExchangeMenuCommand stop
		/// with 0.
		/// </summary>
		public string GetBtnPlugin(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					return thisFind[nIndex-1]["Plugin"].ToString();
				}else{
					return "";
				}				
			}catch{
				return "";
			}
		}
		/// <summary>
		/// "F1" and "F4" return fixed actions without reading the table. Every other value is
		/// parsed as a 1-based row number, and a parse failure or a missing row gives "blank".
		/// </summary>
		public string GetBtnAction(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex=0;
				
				switch(strBtnNo){
					case "F1":
						return "back";
					case "F4":
						return "main";
					default:
						nIndex = Convert.ToInt32(strBtnNo);		
						break;
				}
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					return thisFind[nIndex-1]["Command"].ToString();
				}else{
					return "blank";
				}				
			}catch{
				return "blank";
			}			
		}
		/// <summary>
		/// For "menu" buttons this column holds the submenu name that the address walks follow.
		/// </summary>
		public string GetBtnExePath(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					return thisFind[nIndex-1]["ExePath"].ToString();
				}else{
					return "";
				}				
			}catch{
				return "";
			}	
		}
		public string GetBtnExeOption(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					return thisFind[nIndex-1]["ExeOption"].ToString();
				}else{
					return "";
				}				
			}catch{
				return "";
			}
		}
		/// <summary>
		/// Same lookup as the other button getters; any failure, including a column the loaded data
		/// does not have, yields an empty string.
		/// </summary>
		public string GetBtnExeWorkPath(string strMenuName,string strBtnNo)
		{
			try{
				int nIndex  = Convert.ToInt32(strBtnNo);		
				DataRow[] thisFind = this.SelectDataSet(strMenuName);
				if(thisFind.Length>=nIndex){
					return thisFind[nIndex-1]["ExeWorkPath"].ToString();
				}else{
					return "";
				}				
			}catch{
				return "";
			}	
		}
		/// <summary>
		/// Empties the in-memory Menu table; every button lookup then finds no rows until
		/// AddMenuItemData is called.
		/// </summary>
		public void ClearMenuItemData()
		{
			dataSetMenu.Tables["Menu"].Rows.Clear();
		}
		/// <summary>
		/// Rows are appended in call order, which fixes button numbers within each MenuName: the
		/// first row added for "Main" is button 1. FontID and Plugin are not set, so they take the
		/// column defaults 1 and "".
		/// </summary>
		public void AddMenuItemData(string MenuName,string BtnTitle,int FontColorID,int BtnImageID,string Command,string ExePath,string ExeOption)
		{
			DataRow dataRow = dataSetMenu.Tables["Menu"].NewRow();
			dataRow["MenuName"] = MenuName;
			dataRow["BtnTitle"] = BtnTitle;
			dataRow["FontColorID"] = FontColorID;
			dataRow["BtnImageID"] = BtnImageID;
			dataRow["Command"] = Command;
			dataRow["ExePath"] = ExePath;
			dataRow["ExeOption"] = ExeOption;
			dataSetMenu.Tables["Menu"].Rows.Add(dataRow);
		}
		/// <summary>
		/// Follows "menu" buttons from the top menu and stops at the first digit whose action is
		/// anything else, returning the deepest menu reached. Example "12", where button 1 opens
		/// "Sub" and button 2 of "Sub" is exec: the result is "Sub".
		/// </summary>
		public string GetMenuNameFromAddress(string strAddress)
		{
			string strMenu = GetTopMenuName();
			TextElementEnumerator iter = StringInfo.GetTextElementEnumerator(strAddress);
			while(iter.MoveNext()){
				string strBtnAction = GetBtnAction(strMenu,iter.Current.ToString());
				// The comparison is case-insensitive here, while ExchangeMenuCommand matches
				// "menu" exactly.
				if(strBtnAction.ToLower()=="menu"){
					strMenu = GetBtnExePath(strMenu,iter.Current.ToString());
				}else{
					break;
				}
			}			
			return strMenu;
		}
		/// <summary>
		/// Builds the fixed schema that ReadXml fills and the getters depend on; the table and
		/// column names set here must match those used by name elsewhere in this class.
		/// </summary>
		private void Initialization()
		{			
			this.dataSetMenu = new System.Data.DataSet();
			this.dataVerTable = new System.Data.DataTable();
			this.dataNumberColumn = new System.Data.DataColumn();
			this.dataShowBtnNumColumn = new System.Data.DataColumn();
			this.dataPressMenuItemColumn = new System.Data.DataColumn();
			this.dataTitleFontIDColumn = new System.Data.DataColumn();
			this.dataVersionFontIDColumn = new System.Data.DataColumn();
			this.dataTitleFontColorIDColumn = new System.Data.DataColumn();
			this.dataTitleBkImageIDColumn = new System.Data.DataColumn();
			this.dataMenuBkImageIDColumn = new System.Data.DataColumn();
			this.dataScrollBarImageIDColumn = new System.Data.DataColumn();
			this.dataF1BkImageIDColumn = new System.Data.DataColumn();
			this.dataF2BkImageIDColumn = new System.Data.DataColumn();
			this.dataF3BkImageIDColumn = new System.Data.DataColumn();
			this.dataF4BkImageIDColumn = new System.Data.DataColumn();
			this.dataTopMenuNameColumn = new System.Data.DataColumn();
			this.dataMenuFileVerColumn = new System.Data.DataColumn();
			this.dataShowVerColumn = new System.Data.DataColumn();
			this.dataFontTable = new System.Data.DataTable();
			this.dataFontIDColumn = new System.Data.DataColumn();
			this.dataFontNameColumn = new System.Data.DataColumn();
			this.dataFontSizeColumn = new System.Data.DataColumn();
			this.dataFontStyleColumn = new System.Data.DataColumn();
			this.dataFontColorTable = new System.Data.DataTable();
			this.dataFontColorIDColumn = new System.Data.DataColumn();
			this.dataFontColorRColumn = new System.Data.DataColumn();
			this.dataFontColorGColumn = new System.Data.DataColumn();
			this.dataFontColorBColumn = new System.Data.DataColumn();
			this.dataBtnImageTable = new System.Data.DataTable();
			this.dataBtnImageIDColumn = new System.Data.DataColumn();
			this.dataBtnImagePathColumn = new System.Data.DataColumn();
			this.dataMenuTable = new System.Data.DataTable();
			this.dataMenuFontIDColumn = new System.Data.DataColumn();
			this.dataMenuFontColorIDColumn = new System.Data.DataColumn();
			this.dataMenuBtnImageIDColumn = new System.Data.DataColumn();
			this.dataMenuCommandColumn = new System.Data.DataColumn();
			this.dataMenuExePathColumn = new System.Data.DataColumn();
			this.dataMenuExeOptionColumn = new System.Data.DataColumn();
			this.dataMenuPluginColumn = new System.Data.DataColumn();
			this.dataMenuBtnTitleColumn = new System.Data.DataColumn();
			this.dataMenuNameColumn = new System.Data.DataColumn();
			// 
			// dataSetMenu
			//
			this.dataSetMenu.Tables.AddRange(new System.Data.DataTable[] {
																			 this.dataVerTable,
																			 this.dataFontTable,
																			 this.dataFontColorTable,
																			 this.dataBtnImageTable,
																			 this.dataMenuTable});
			// DataSetName and an empty namespace set the root element and naming used when the
			// DataSet maps XML.
			this.dataSetMenu.DataSetName = "MenuDataSet";
			this.dataSetMenu.Namespace = "";
			this.dataSetMenu.Prefix = "";
			// IncludeSchema keeps the table and column definitions with the DataSet when it is
			// serialized.
			this.dataSetMenu.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			//dataFontTable
			//
			this.dataFontTable.Columns.AddRange(new System.Data.DataColumn[] {
																				 this.dataFontIDColumn,
																				 this.dataFontNameColumn,
																				 this.dataFontSizeColumn,
																				 this.dataFontStyleColumn});
			this.dataFontTable.DisplayExpression = "";
			this.dataFontTable.Prefix = "";
			// Font rows are turned into arrayFontList entries in row order, so a FontID refers to
			// the row position, not to this ID column.
			this.dataFontTable.TableName = "Font";
			// 
			// dataFontIDColumn
			// 
			this.dataFontIDColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontIDColumn.ColumnName = "ID";
			this.dataFontIDColumn.DataType = typeof(System.Int32);
			this.dataFontIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataFontIDColumn.DefaultValue = 1;
			this.dataFontIDColumn.Expression = "";
			this.dataFontIDColumn.Prefix = "";
			// 
			// dataFontNameColumn
			// 
			this.dataFontNameColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontNameColumn.ColumnName = "Name";
			this.dataFontNameColumn.DataType = typeof(System.String);
			this.dataFontNameColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			// Defaults apply to elements missing from a row, so a Font row with only a Size still
			// gets Tahoma.
			this.dataFontNameColumn.DefaultValue = "Tahoma";
			this.dataFontNameColumn.Expression = "";
			this.dataFontNameColumn.Prefix = "";
			// 
			// dataFontSizeColumn
			// 
			this.dataFontSizeColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontSizeColumn.ColumnName = "Size";
			this.dataFontSizeColumn.DataType = typeof(System.Int32);
			this.dataFontSizeColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			// Size is in tenths of a point; the constructor divides it by 10.
			this.dataFontSizeColumn.DefaultValue = 140;
			this.dataFontSizeColumn.Expression = "";
			this.dataFontSizeColumn.Prefix = "";
			// 
			// dataFontStyleColumn
			// 
			this.dataFontStyleColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontStyleColumn.ColumnName = "Style";
			this.dataFontStyleColumn.DataType = typeof(System.String);
			this.dataFontStyleColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			// Only B, I, U and S are read from this string, so the default "AB" produces a bold
			// font.
			this.dataFontStyleColumn.DefaultValue = "AB";
			this.dataFontStyleColumn.Expression = "";
			this.dataFontStyleColumn.Prefix = "";

			// 
			// dataverTable
			// 
			this.dataVerTable.Columns.AddRange(new System.Data.DataColumn[] {
																				this.dataNumberColumn,
																				this.dataShowBtnNumColumn,
																				this.dataPressMenuItemColumn,
																				this.dataTitleFontIDColumn,
																				this.dataVersionFontIDColumn,
																				this.dataTitleFontColorIDColumn,
																				this.dataTitleBkImageIDColumn,
																				this.dataMenuBkImageIDColumn,
																				this.dataScrollBarImageIDColumn,
																				this.dataF1BkImageIDColumn,
																				this.dataF2BkImageIDColumn,
																				this.dataF3BkImageIDColumn,
																				this.dataF4BkImageIDColumn,
																				this.dataTopMenuNameColumn,
																				this.dataMenuFileVerColumn,
																				this.dataShowVerColumn});
			this.dataVerTable.DisplayExpression = "";
			this.dataVerTable.Prefix = "";
			// The getters read only the first row of this table for screen-wide settings.
			this.dataVerTable.TableName = "Ver";
			// 
			// dataNumberColumn
			// 
			this.dataNumberColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataNumberColumn.ColumnName = "Number";
			this.dataNumberColumn.DataType = typeof(System.String);
			this.dataNumberColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataNumberColumn.DefaultValue = "1.00";
			this.dataNumberColumn.Expression = "";
			this.dataNumberColumn.Prefix = "";
			// 
			// dataShowBtnNumColumn
			// 
			this.dataShowBtnNumColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataShowBtnNumColumn.ColumnName = "ShowBtnNum";
			this.dataShowBtnNumColumn.DataType = typeof(System.Int32);
			this.dataShowBtnNumColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataShowBtnNumColumn.DefaultValue = 1;
			this.dataShowBtnNumColumn.Expression = "";
			this.dataShowBtnNumColumn.Prefix = "";
			// 
			// dataPressMenuItemColumn
			// 
			this.dataPressMenuItemColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataPressMenuItemColumn.ColumnName = "PressMenuItem";
			this.dataPressMenuItemColumn.DataType = typeof(System.Int32);
			this.dataPressMenuItemColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataPressMenuItemColumn.DefaultValue = 0;
			this.dataPressMenuItemColumn.Expression = "";
			this.dataPressMenuItemColumn.Prefix = "";
			// 
			// dataTitleFontIDColumn
			// 
			this.dataTitleFontIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataTitleFontIDColumn.ColumnName = "FontID";
			this.dataTitleFontIDColumn.DataType = typeof(System.Int32);
			this.dataTitleFontIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataTitleFontIDColumn.DefaultValue = 1;
			this.dataTitleFontIDColumn.Expression = "";
			this.dataTitleFontIDColumn.Prefix = "";
			// 
			// dataVersionFontIDColumn
			// 
			this.dataVersionFontIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataVersionFontIDColumn.ColumnName = "VerFontID";
			this.dataVersionFontIDColumn.DataType = typeof(System.Int32);
			this.dataVersionFontIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataVersionFontIDColumn.DefaultValue = 1;
			this.dataVersionFontIDColumn.Expression = "";
			this.dataVersionFontIDColumn.Prefix = "";
			// 
			// dataTitleFontColorIDColumn
			// 
			this.dataTitleFontColorIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataTitleFontColorIDColumn.ColumnName = "FontColorID";
			this.dataTitleFontColorIDColumn.DataType = typeof(System.Int32);
			this.dataTitleFontColorIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataTitleFontColorIDColumn.DefaultValue = 1;
			this.dataTitleFontColorIDColumn.Expression = "";
			this.dataTitleFontColorIDColumn.Prefix = "";
			// 
			// dataTitleBkImageIDColumn
			// 
			this.dataTitleBkImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataTitleBkImageIDColumn.ColumnName = "TitleBkImageID";
			// The only image ID column typed as string; the getters convert it with
			// Convert.ToInt32, so a non-numeric value makes GetTitleBkImage return null.
			this.dataTitleBkImageIDColumn.DataType = typeof(System.String);
			this.dataTitleBkImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataTitleBkImageIDColumn.DefaultValue = "1";
			this.dataTitleBkImageIDColumn.Expression = "";
			this.dataTitleBkImageIDColumn.Prefix = "";
			// 
			// dataMenuBkImageIDColumn
			// 
			this.dataMenuBkImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataMenuBkImageIDColumn.ColumnName = "MenuBkImageID";
			this.dataMenuBkImageIDColumn.DataType = typeof(System.Int32);
			this.dataMenuBkImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuBkImageIDColumn.DefaultValue = 1;
			this.dataMenuBkImageIDColumn.Expression = "";
			this.dataMenuBkImageIDColumn.Prefix = "";
			// 
			// dataScrollBarImageIDColumn
			// 
			this.dataScrollBarImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataScrollBarImageIDColumn.ColumnName = "ScrollBarImageID";
			this.dataScrollBarImageIDColumn.DataType = typeof(System.Int32);
			this.dataScrollBarImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataScrollBarImageIDColumn.DefaultValue = 1;
			this.dataScrollBarImageIDColumn.Expression = "";
			this.dataScrollBarImageIDColumn.Prefix = "";
			// 
			// dataF1BkImageIDColumn
			// 
			this.dataF1BkImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataF1BkImageIDColumn.ColumnName = "F1BkImageID";
			this.dataF1BkImageIDColumn.DataType = typeof(System.Int32);
			this.dataF1BkImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataF1BkImageIDColumn.DefaultValue = 1;
			this.dataF1BkImageIDColumn.Expression = "";
			this.dataF1BkImageIDColumn.Prefix = "";
			// 
			// dataF2BkImageIDColumn
			// 
			this.dataF2BkImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataF2BkImageIDColumn.ColumnName = "F2BkImageID";
			this.dataF2BkImageIDColumn.DataType = typeof(System.Int32);
			this.dataF2BkImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataF2BkImageIDColumn.DefaultValue = 1;
			this.dataF2BkImageIDColumn.Expression = "";
			this.dataF2BkImageIDColumn.Prefix = "";
			// 
			// dataF3BkImageIDColumn
			// 
			this.dataF3BkImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataF3BkImageIDColumn.ColumnName = "F3BkImageID";
			this.dataF3BkImageIDColumn.DataType = typeof(System.Int32);
			this.dataF3BkImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataF3BkImageIDColumn.DefaultValue = 1;
			this.dataF3BkImageIDColumn.Expression = "";
			this.dataF3BkImageIDColumn.Prefix = "";
			// 
			// dataF4BkImageIDColumn
			// 
			this.dataF4BkImageIDColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataF4BkImageIDColumn.ColumnName = "F4BkImageID";
			this.dataF4BkImageIDColumn.DataType = typeof(System.Int32);
			this.dataF4BkImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataF4BkImageIDColumn.DefaultValue = 1;
			this.dataF4BkImageIDColumn.Expression = "";
			this.dataF4BkImageIDColumn.Prefix = "";
			// 
			// dataTopMenuNameColumn
			// 
			this.dataTopMenuNameColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataTopMenuNameColumn.ColumnName = "TopMenuName";
			this.dataTopMenuNameColumn.DataType = typeof(System.String);
			this.dataTopMenuNameColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			// An empty default top menu makes the address walks find no rows, so
			// ExchangeMenuCommand returns 0.
			this.dataTopMenuNameColumn.DefaultValue = "";
			this.dataTopMenuNameColumn.Expression = "";
			this.dataTopMenuNameColumn.Prefix = "";
			// 
			// dataMenuFileVerColumn
			// 
			this.dataMenuFileVerColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataMenuFileVerColumn.ColumnName = "MenuFileVer";
			this.dataMenuFileVerColumn.DataType = typeof(System.String);
			this.dataMenuFileVerColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuFileVerColumn.DefaultValue = "";
			this.dataMenuFileVerColumn.Expression = "";
			this.dataMenuFileVerColumn.Prefix = "";
			// 
			// dataShowVerColumn
			// 
			this.dataShowVerColumn.ColumnMapping = System.Data.MappingType.Attribute;
			this.dataShowVerColumn.ColumnName = "ShowVer";
			this.dataShowVerColumn.DataType = typeof(System.Int32);
			this.dataShowVerColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataShowVerColumn.DefaultValue = 0;
			this.dataShowVerColumn.Expression = "";
			this.dataShowVerColumn.Prefix = "";
			// 
			// dataFontColorTable
			// 
			this.dataFontColorTable.Columns.AddRange(new System.Data.DataColumn[] {
																					  this.dataFontColorIDColumn,
																					  this.dataFontColorRColumn,
																					  this.dataFontColorGColumn,
																					  this.dataFontColorBColumn});
			this.dataFontColorTable.DisplayExpression = "";
			this.dataFontColorTable.Prefix = "";
			this.dataFontColorTable.TableName = "FontColor";
			// 
			// dataFontColorIDColumn
			// 
			this.dataFontColorIDColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontColorIDColumn.ColumnName = "ID";
			this.dataFontColorIDColumn.DataType = typeof(System.Int32);
			this.dataFontColorIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataFontColorIDColumn.DefaultValue = 1;
			this.dataFontColorIDColumn.Expression = "";
			this.dataFontColorIDColumn.Prefix = "";
			// 
			// dataFontColorRColumn
			// 
			this.dataFontColorRColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontColorRColumn.ColumnName = "R";
			this.dataFontColorRColumn.DataType = typeof(System.Int32);
			this.dataFontColorRColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataFontColorRColumn.DefaultValue = 0;
			this.dataFontColorRColumn.Expression = "";
			this.dataFontColorRColumn.Prefix = "";

            
			// 
			// dataFontColorGColumn
			// 
			this.dataFontColorGColumn.Caption = "G";
			this.dataFontColorGColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontColorGColumn.ColumnName = "G";
			this.dataFontColorGColumn.DataType = typeof(System.Int32);
			this.dataFontColorGColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataFontColorGColumn.DefaultValue = 0;
			this.dataFontColorGColumn.Expression = "";
			this.dataFontColorGColumn.Prefix = "";
			// 
			// dataFontColorBColumn
			// 
			this.dataFontColorBColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataFontColorBColumn.ColumnName = "B";
			this.dataFontColorBColumn.DataType = typeof(System.Int32);
			this.dataFontColorBColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataFontColorBColumn.DefaultValue = 0;
			this.dataFontColorBColumn.Expression = "";
			this.dataFontColorBColumn.Prefix = "";
			// 
			// dataBtnImageTable
			// 
			this.dataBtnImageTable.Columns.AddRange(new System.Data.DataColumn[] {
																					 this.dataBtnImageIDColumn,
																					 this.dataBtnImagePathColumn});
			this.dataBtnImageTable.DisplayExpression = "";
			this.dataBtnImageTable.Prefix = "";
			this.dataBtnImageTable.TableName = "Image";
			// 
			// dataBtnImageIDColumn
			// 
			this.dataBtnImageIDColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataBtnImageIDColumn.ColumnName = "ID";
			this.dataBtnImageIDColumn.DataType = typeof(System.Int32);
			this.dataBtnImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataBtnImageIDColumn.DefaultValue = 1;
			this.dataBtnImageIDColumn.Expression = "";
			this.dataBtnImageIDColumn.Prefix = "";
			// 
			// dataBtnImagePathColumn
			// 
			this.dataBtnImagePathColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataBtnImagePathColumn.ColumnName = "Path";
			this.dataBtnImagePathColumn.DataType = typeof(System.String);
			this.dataBtnImagePathColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataBtnImagePathColumn.DefaultValue = "";
			this.dataBtnImagePathColumn.Expression = "";
			this.dataBtnImagePathColumn.Prefix = "";
			// 
			// dataMenuTable
			// 
			this.dataMenuTable.Columns.AddRange(new System.Data.DataColumn[] {
																				 this.dataMenuNameColumn,
																				 this.dataMenuFontIDColumn,
																				 this.dataMenuFontColorIDColumn,
																				 this.dataMenuBtnImageIDColumn,
																				 this.dataMenuCommandColumn,
																				 this.dataMenuExePathColumn,
																				 this.dataMenuExeOptionColumn,
																				 this.dataMenuPluginColumn,
																				 this.dataMenuBtnTitleColumn});
			this.dataMenuTable.DisplayExpression = "";
			this.dataMenuTable.Prefix = "";
			this.dataMenuTable.TableName = "Menu";
			// 
			// dataMenuNameColumn
			//
			this.dataMenuNameColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuNameColumn.ColumnName = "MenuName";
			this.dataMenuNameColumn.DataType = typeof(System.String);
			this.dataMenuNameColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			// Rows without a MenuName element belong to "Main".
			this.dataMenuNameColumn.DefaultValue = "Main";
			this.dataMenuNameColumn.Expression = "";
			this.dataMenuNameColumn.Prefix = "";
			// 
			// dataMenuFontIDColumn
			// 
			this.dataMenuFontIDColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuFontIDColumn.ColumnName = "FontID";
			this.dataMenuFontIDColumn.DataType = typeof(System.Int32);
			this.dataMenuFontIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuFontIDColumn.DefaultValue = 1;
			this.dataMenuFontIDColumn.Expression = "";
			this.dataMenuFontIDColumn.Prefix = "";
			// 
			// dataMenuFontColorIDColumn
			// 
			this.dataMenuFontColorIDColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuFontColorIDColumn.ColumnName = "FontColorID";
			this.dataMenuFontColorIDColumn.DataType = typeof(System.Int32);
			this.dataMenuFontColorIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuFontColorIDColumn.DefaultValue = 1;
			this.dataMenuFontColorIDColumn.Expression = "";
			this.dataMenuFontColorIDColumn.Prefix = "";
			// 
			// dataMenuBtnImageIDColumn
			// 
			this.dataMenuBtnImageIDColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuBtnImageIDColumn.ColumnName = "BtnImageID";
			this.dataMenuBtnImageIDColumn.DataType = typeof(System.Int32);
			this.dataMenuBtnImageIDColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuBtnImageIDColumn.DefaultValue = 1;
			this.dataMenuBtnImageIDColumn.Expression = "";
			this.dataMenuBtnImageIDColumn.Prefix = "";
			// 
			// dataMenuCommandColumn
			// 
			this.dataMenuCommandColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuCommandColumn.ColumnName = "Command";
			this.dataMenuCommandColumn.DataType = typeof(System.String);
			this.dataMenuCommandColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			// A row with no Command element acts as a submenu link, with its ExePath taken as the
			// submenu name.
			this.dataMenuCommandColumn.DefaultValue = "menu";
			this.dataMenuCommandColumn.Expression = "";
			this.dataMenuCommandColumn.Prefix = "";
			// 
			// dataMenuExePathColumn
			// 
			this.dataMenuExePathColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuExePathColumn.ColumnName = "ExePath";
			this.dataMenuExePathColumn.DataType = typeof(System.String);
			this.dataMenuExePathColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuExePathColumn.DefaultValue = "";
			this.dataMenuExePathColumn.Expression = "";
			this.dataMenuExePathColumn.Prefix = "";
			// 
			// dataMenuExeOptionColumn
			// 
			this.dataMenuExeOptionColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuExeOptionColumn.ColumnName = "ExeOption";
			this.dataMenuExeOptionColumn.DataType = typeof(System.String);
			this.dataMenuExeOptionColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuExeOptionColumn.DefaultValue = "";
			this.dataMenuExeOptionColumn.Expression = "";
			this.dataMenuExeOptionColumn.Prefix = "";
			// 
			// dataMenuPluginColumn
			// 
			this.dataMenuPluginColumn.ColumnMapping = System.Data.MappingType.Element;
			// Any non-empty Plugin value makes ExchangeMenuCommand return 0 for that button.
			this.dataMenuPluginColumn.ColumnName = "Plugin";
			this.dataMenuPluginColumn.DataType = typeof(System.String);
			this.dataMenuPluginColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuPluginColumn.DefaultValue = "";
			this.dataMenuPluginColumn.Expression = "";
			this.dataMenuPluginColumn.Prefix = "";
			// 
			// dataMenuBtnTitleColumn
			// 
			this.dataMenuBtnTitleColumn.ColumnMapping = System.Data.MappingType.Element;
			this.dataMenuBtnTitleColumn.ColumnName = "BtnTitle";
			this.dataMenuBtnTitleColumn.DataType = typeof(System.String);
			this.dataMenuBtnTitleColumn.DateTimeMode = System.Data.DataSetDateTime.UnspecifiedLocal;
			this.dataMenuBtnTitleColumn.DefaultValue = "";
			this.dataMenuBtnTitleColumn.Expression = "";
			this.dataMenuBtnTitleColumn.Prefix = "";

		}
	}
}
