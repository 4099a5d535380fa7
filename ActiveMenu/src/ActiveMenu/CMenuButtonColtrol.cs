/*
 * A self-drawn Windows Forms button that composes its whole look into an off-screen bitmap, which
 * OnPaint then copies to the screen. The bit field nStatus picks one of four images from each
 * image list. With bit 0x01 set, bit 4 picks index 2, otherwise bit 8 picks index 1, otherwise
 * index 0 is used; with bit 0x01 clear, index 3 is used. CreateSkin rebuilds the bitmap from the
 * background, number icon, folder icon and text, and most state changes call it and then Refresh.
 * The constructor replaces the native window procedure so that some key-up messages are also
 * posted to the parent.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace ActiveMenu
{
	/// <summary>
	/// CMenuButtonColtrol에 대한 요약 설명입니다.
	/// </summary>
	public class CMenuButtonColtrol : System.Windows.Forms.Control
	{
		/// <summary>
		/// Bit field read by CreateSkin. Bit 0x01 selects the image row, the click and Pushed
		/// animations toggle bit 4, and bit 8 is set while the control has focus.
		/// </summary>
		private int nStatus;						//버튼 상태
		private bool bEnableClick;				//버튼 클릭 이벤트를 활성화 시킨다.
		private bool bFolderButton;				//폴더를 가지고 있는 버튼이냐?
		/// <summary>
		/// Window procedure returned by SetWindowLong; BtnWndProc passes every message on to it.
		/// </summary>
		private IntPtr oldWndProc = IntPtr.Zero;
		/// <summary>
		/// Held in a field so the delegate stays reachable for as long as native code holds the
		/// pointer made from it.
		/// </summary>
		private WndProcDelegate wndProc = null;
		private System.IntPtr wndProcPtr;		// wndProc 멤버를 DLL의 WndProc에게 알려주어야 하는 포인터 변수
		public  int nMouseStatus;				//마우스 클릭 상태 저장

		private int nControlID;					//컨트롤 인식자
		/// <summary>
		/// While true, CreateSkin returns without drawing, so several images or properties can be
		/// set without redrawing each time.
		/// </summary>
		private bool bStopLayout;					//배경화면 이미지 작업을 할 필요가 없다.

		/// <summary>
		/// Indexed 0 to 3 by state. Index 0 also sets the control size and the vertical centring of
		/// the icons.
		/// </summary>
		private ArrayList arrayBtnBkImage;		//번호 버튼 이미지 배열
		private ArrayList arrayBtnNumIcon;		//번호 아이콘 이미지 배열
		private ArrayList arrayBtnFolderIcon;	//폴더 아이콘 이미지 배열

		/// <summary>
		/// 필수 설계 변수입니다.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public int ControlID
		{
			get { return nControlID; }
			set { nControlID = value; }
		}

		public int BtnStatus
		{
			get { return nStatus; }
			// Setting the status rebuilds and repaints the button at once.
			set 
			{ 
				nStatus = value; 
				CreateSkin();
				Refresh(); 
			}
		}

		public bool IsFolderButton
		{
			get { return bFolderButton; }
			set{ bFolderButton = value; }
		}

		public bool EnableClick
		{
			get { return bEnableClick; }
			set { bEnableClick = value; }
		}

		/// <summary>
		/// Size the bitmap was last allocated for; OnResize compares against it to skip
		/// reallocating when the size is unchanged.
		/// </summary>
		Point wndSize = Point.Empty;
		/// <summary>
		/// Drawing target for CreateSkin. It starts at 100x100 until the first size change replaces
		/// it with one matching the control.
		/// </summary>
		Image DoubleBuffImage = new Bitmap(100, 100);
		
		public CMenuButtonColtrol()
		{
			// Windows Form 디자이너에 필요합니다.
			InitializeComponent();

			wndProc = new WndProcDelegate(this.BtnWndProc);
			wndProcPtr = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(wndProc);
			// Reading Handle creates the native window if needed. From here on BtnWndProc sees
			// each message before the original procedure.
			oldWndProc = NativeWindowClass.SetWindowLong(this.Handle, NativeWindowClass.GWL_WNDPROC, wndProcPtr);
		}

		// 키 해제 메시지
		private const uint WM_KEYUP = 0x0101;

		// 메뉴로 전달할 특정 메시지만 정해두고 메시지면 선택된 메뉴로 보내고,
		// 아니면 원래의 WndProc 함수로 보낸다.
		protected virtual int BtnWndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
		{
			// Only key-up messages, and only when NativeWindowClass allows key input; the listed
			// keys are posted asynchronously to the parent. Every message, these included, still
			// reaches the original procedure below.
			if(msg == WM_KEYUP && 
				NativeWindowClass.IsKeyInputEnable())
			{
				switch(wParam)
				{
					case NativeWindowClass.VK_RETURN:
					case NativeWindowClass.VK_LEFT:
					case NativeWindowClass.VK_RIGHT:

					case NativeWindowClass.VK_F1:
					case NativeWindowClass.VK_F2:
					case NativeWindowClass.VK_F13:
					case NativeWindowClass.VK_F14:
						NativeWindowClass.PostMessage(this.Parent.Handle, msg, (int)wParam, lParam);
						break;
				}
			}

			return NativeWindowClass.CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
		}

		public bool SetBkSkins(ArrayList arraySkins)
		{
			if(arraySkins == null)
				return false;

			arrayBtnBkImage = arraySkins;

			// Throws if the list is empty or its first item is not an Image.
			this.Width = ((Image)arrayBtnBkImage[0]).Width;
			this.Height = ((Image)arrayBtnBkImage[0]).Height;

			return true;
		}

		public bool SetNumIcons(ArrayList arraySkins)
		{
			if(arraySkins == null)
			{
				// Clearing the number icons makes CreateSkin fall back to the 16-pixel default
				// offset for the text.
				this.arrayBtnNumIcon = null;
				return false;
			}

			arrayBtnNumIcon = arraySkins;

			return true;
		}

		public bool SetFolderIcons(ArrayList arraySkins)
		{
			if(arraySkins == null)
				return false;

			this.arrayBtnFolderIcon = arraySkins;

			return true;
		}

		public void BtnSuspendLayout()
		{
			this.bStopLayout = true;
		}

		//stop 을 해제하고 버튼을 다시 만든다.
		public void BtnResumeLauout()
		{
			this.bStopLayout = false;
			this.CreateSkin();
			this.Refresh();
		}

		//버튼 이미지와 아이콘을 만들고 여기에 글씨를 합성한다.
		public void CreateSkin()
		{
			// Drawing goes onto the existing bitmap without clearing it, so the background image
			// has to cover the whole area.
			if(this.DoubleBuffImage != null
				&& !this.bStopLayout
				&& this.arrayBtnBkImage != null)
			{
				Graphics g = Graphics.FromImage(this.DoubleBuffImage);
				
				if(this.arrayBtnBkImage.Count != 0)
				{
					if((nStatus & 0x01) == 0x01)
					{
						if((nStatus & 4) == 4)
						{
							g.DrawImage(this.arrayBtnBkImage[2] as Image, 0, 0);
						}
						else if((nStatus & 8) == 8)
						{
							g.DrawImage(this.arrayBtnBkImage[1] as Image, 0, 0);
						}
						else
						{
							g.DrawImage(this.arrayBtnBkImage[0] as Image, 0, 0);
						}
					}
					else
					{
						g.DrawImage(this.arrayBtnBkImage[3] as Image, 0, 0);
					}
				}

				int nLeft = 0;
				Rectangle rect = this.ClientRectangle;

				if(this.arrayBtnNumIcon != null && this.arrayBtnNumIcon.Count != 0)
				{
					// Centres the icon vertically. For example, with a background 40 high and an
					// icon 24 high and 24 wide, nLeft is 8, the icon is drawn at (8,8) and the
					// text starts at 8+4+24=36.
					nLeft = (((Image)arrayBtnBkImage[0]).Height - ((Image)arrayBtnNumIcon[0]).Height) / 2;
					rect.X = nLeft +(nLeft/2)+((Image)arrayBtnNumIcon[0]).Width;
					rect.Width = rect.Width - rect.X;

					if((nStatus & 0x01) == 0x01)
					{
						if((nStatus & 4) == 4)
						{
							g.DrawImage(this.arrayBtnNumIcon[2] as Image, nLeft, nLeft);
						}
						else if((nStatus & 8) == 8)
						{
							g.DrawImage(this.arrayBtnNumIcon[1] as Image, nLeft, nLeft);
						}
						else
						{
							g.DrawImage(this.arrayBtnNumIcon[0] as Image, nLeft, nLeft);
						}
					}
					else
					{
						g.DrawImage(this.arrayBtnNumIcon[3] as Image, nLeft, nLeft);
					}
				}
				else
				{
					// nLeft is still 0 here, so the text starts at x=16.
					rect.X = nLeft +(nLeft/2) + 16; //default 아이콘 넓이는 16픽셀
					rect.Width = rect.Width - rect.X;
				}

				//미리보기 폴더가 있으면 그린다.
				if(this.IsFolderButton && this.arrayBtnFolderIcon != null && this.arrayBtnFolderIcon.Count != 0)
				{
					// Right-aligns the folder icon. With a background 40 high and an icon 20 high
					// and 20 wide, nLeft is 10, the icon's x is Right-30, and the text width
					// shrinks by 10+5+20=35.
					nLeft = (((Image)arrayBtnBkImage[0]).Height - ((Image)arrayBtnFolderIcon[0]).Height) / 2;
					int nRt = this.ClientRectangle.Right - nLeft - ((Image)arrayBtnFolderIcon[0]).Width;
					rect.Width = rect.Width - nLeft - (nLeft/2) - ((Image)arrayBtnFolderIcon[0]).Width;
						
					if((nStatus & 0x01) == 0x01)
					{
						if((nStatus & 4) == 4)
						{
							g.DrawImage(this.arrayBtnFolderIcon[2] as Image, nRt, nLeft);
						}
						else if((nStatus & 8) == 8)
						{
							g.DrawImage(this.arrayBtnFolderIcon[1] as Image, nRt, nLeft);
						}
						else
						{
							g.DrawImage(this.arrayBtnFolderIcon[0] as Image, nRt, nLeft);
						}
					}
					else
					{
						g.DrawImage(this.arrayBtnFolderIcon[3] as Image, nRt, nLeft);
					}
				}

				//글씨를 넣는다
				if(this.Text.Length != 0)
				{
					StringFormat int_text_format = new StringFormat ();
					int_text_format.FormatFlags = StringFormatFlags.NoWrap; // 개행문자 지원 안됨
					int_text_format.Alignment = StringAlignment.Near; //글씨 출력 방향 (near = 왼쪽)
					int_text_format.LineAlignment = StringAlignment.Center; // 중간
					using(SolidBrush brush = new SolidBrush(this.ForeColor))
						g.DrawString(Text, Font, brush, rect, int_text_format);

					int_text_format.Dispose();
				}
				g.Dispose();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// A failed allocation, such as a zero width, is swallowed and leaves the bitmap null,
			// so OnPaint falls back to base painting. A new bitmap stays blank until CreateSkin
			// runs again.
			if(wndSize.X != this.Width || wndSize.Y != this.Height)
			{
				try
				{
					if(DoubleBuffImage != null)
						DoubleBuffImage.Dispose();
					DoubleBuffImage = null;
					DoubleBuffImage = new Bitmap(this.Width, this.Height);
				}
				catch{}

				wndSize.X = this.Width;
				wndSize.Y = this.Height;
			}

			base.OnResize (e);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// Background erasing is skipped because OnPaint covers the client area with the
			// bitmap.
			return;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			if(DoubleBuffImage !=null)
				pe.Graphics.DrawImage(DoubleBuffImage, 0, 0);
			else
				base.OnPaint (pe);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			CreateSkin();
			this.Refresh();

			base.OnTextChanged(e);
		}

		private void CMenuButtonColtrol_Click(object sender, EventArgs e)
		{
			if(this.bEnableClick)
			{
				// Four passes turn bit 4 on, off, on, off with 25 ms sleeps on the calling thread,
				// so it ends cleared. This runs only when EnableClick is set.
				for(int i=1;i<5;i++)
				{
					if(i%2 ==1)
						nStatus |= 4;
					else
						nStatus &= (~4);

					CreateSkin();
					this.Refresh();
					System.Threading.Thread.Sleep(25);
				}
			}
		}

		private void CMenuButtonColtrol_GotFocus(object sender, System.EventArgs e)
		{
			//포커스를 얻었다
			nStatus |= 8;
			CreateSkin();
			this.Refresh();
		}

		private void CMenuButtonColtrol_LostFocus(object sender, System.EventArgs e)
		{
			//포커스를 잃었다.
			nStatus &= (~8);
			CreateSkin();
			this.Refresh();
		}

		public void Pushed(bool bFocused)
		{
			// Passes i=0,1,2 turn bit 4 off, on, off with 50 ms sleeps. Afterwards bit 8 follows
			// bFocused.
			for(int i=0;i<3;i++)
			{
				if(i%2 ==1)
					nStatus |= 4;
				else
					nStatus &= (~4);

				CreateSkin();
				this.Refresh();
				System.Threading.Thread.Sleep(50);
			}

			if(bFocused)
			{
				nStatus |= 8;
				CreateSkin();
				this.Refresh();
			}
			else
			{
				nStatus &= (~8);
				CreateSkin();
				this.Refresh();			
			}
		}
		private void CMenuButtonColtrol_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		
		}

		private void CMenuButtonColtrol_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		
		}

		private void CMenuButtonColtrol_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		
		}

		protected override void OnEnabledChanged(System.EventArgs e)
		{
			CreateSkin();
			Refresh();
			base.OnEnabledChanged (e);
		}

		delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);

		


		/// <summary> 
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The bitmap is released only on the disposing path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (DoubleBuffImage != null)
					DoubleBuffImage.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Click += new System.EventHandler(this.CMenuButtonColtrol_Click);
			this.GotFocus += new System.EventHandler(this.CMenuButtonColtrol_GotFocus);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CMenuButtonColtrol_KeyUp);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CMenuButtonColtrol_KeyPress);
			this.LostFocus += new System.EventHandler(this.CMenuButtonColtrol_LostFocus);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CMenuButtonColtrol_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion
	}

}
