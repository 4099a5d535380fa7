/*
 * A vertical menu panel that holds child buttons, replaces its own window procedure to catch
 * key-up and gesture messages, and scrolls by moving its own Top inside its parent. SetMenuData
 * must be called first, because it creates the nine buttons and AddButton reads the menu data.
 * SetMenuName then fills, stacks and centers the buttons, sizes the panel and clips it to the
 * shown buttons. Enter, the digit keys and gesture IDs 10 and 11 look up the chosen button's
 * action and raise RaiseScreenPanelBtnClickEvent. animateMode and nNextScrollPos are set by the
 * gesture, key and layout code and are acted on by a 10 ms timer.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace ActiveMenu
{
	public class CMenuScreenControl : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Win32 message codes: key-ups are handled in WndProc, and WM_VSCROLL is sent to the
		/// parent from OnResize.
		/// </summary>
		private const uint WM_KEYUP = 0x0101;
		private const uint WM_VSCROLL = 0x0115;

		/// <summary>
		/// True when the panel is taller than its parent; recomputed on every size change and used
		/// by gesture ID 2 to choose where to snap back.
		/// </summary>
		private bool IsScrollable = false;
		/// <summary>
		/// Width and height last seen by OnResize, so that a real size change can be told apart
		/// from a repeated call.
		/// </summary>
		System.Drawing.Point wndSize = System.Drawing.Point.Empty;
		string strMenuName = "";
		private MenuDataClass menuDataClass;
		private ArrayList btnArray = new ArrayList();
		/// <summary>
		/// Both margins are in unscaled units and are multiplied by ScaleFactor.Height wherever a
		/// button is placed or the panel is sized.
		/// </summary>
		private int windowMargine = 8;
		private int btnMargine = 8;
		//------------------------
		private Point gestureBeginPoint = Point.Empty;
		private Point previousPoint = Point.Empty;
		private Point previousWndPoint = Point.Empty;
		/// <summary>
		/// Set false when a mouse press stops a running animation, so the next gesture ID 10 or 11
		/// is swallowed instead of activating a button.
		/// </summary>
		private bool bEnableBtnClick = true;
		/// <summary>
		/// Largest gap, in pixels, that inertial scrolling may open past the top or bottom edge
		/// before it switches to easing back.
		/// </summary>
		private float scrollOverValue = 48.0f;
		//------------------------
		private Image bkImage;
		private TextureBrush texture;
		/// <summary>
		/// Each tick in mode 1 multiplies the speed by 0.9; accelarationValue is pixels per tick in
		/// mode 1 and the step size in mode 6.
		/// </summary>
		private float deaccelerationFactor = 0.9f;
		private float accelarationValue = 0;
		/// <summary>
		/// 0 stops the timer on its next tick, 1 is inertial scrolling, and 6 eases Top toward
		/// nNextScrollPos.
		/// </summary>
		public int animateMode = 0;
		private int nNextScrollPos = 0;
		/// <summary>
		/// OnResize rebuilds the window region only while this is true; SetMenuName clears it
		/// during layout and rebuilds the region itself.
		/// </summary>
		private bool IsEnableRgn = true;
		private IntPtr	hRgn = IntPtr.Zero;
		/// <summary>
		/// Lock held for the whole of SetMenuName; Monitor is re-entrant, so a nested call on the
		/// same thread does not block.
		/// </summary>
		private object	syncObject = new object();		
		// WndProc function wrap class
		private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);
		// ...Related to WndProc function wrap class
		IntPtr  oldWndProc = IntPtr.Zero;
		/// <summary>
		/// The delegate is kept in a field so it stays reachable for as long as native code holds
		/// the function pointer made from it.
		/// </summary>
		WndProcDelegate wndProc;
		IntPtr wndProcPtr;
		/// <summary>
		/// Stored by ScaleControl; the scaled sizes in AddButton and in layout multiply by it, so
		/// they depend on scaling having run first.
		/// </summary>
		System.Drawing.SizeF ScaleFactor;

		public CMenuScreenControl()
		{
			InitializeComponent();
			this.BackColor = Color.Black;

			// Subclasses the window: GWL_WNDPROC is swapped for the managed WndProc, and
			// oldWndProc keeps the previous procedure so that unhandled messages go on to it
			// through CallWindowProc.
			wndProc = new WndProcDelegate(this.WndProc);
			wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
			oldWndProc = NativeWindowClass.SetWindowLong(this.Handle, NativeWindowClass.GWL_WNDPROC, wndProcPtr);

			timerScreenAnimate.Interval = 10;
			// animateMode starts at 0, so the first tick only disables the timer again.
			timerScreenAnimate.Enabled = true;
		}

		/// <summary>
		/// Buttons are created only on the first call; later calls swap in new menu data and keep
		/// the existing nine buttons.
		/// </summary>
		public void SetMenuData(MenuDataClass menuData)
		{
			menuDataClass = menuData;

			if(btnArray.Count == 0)
			{
				for(int i=0;i<9;i++)
				{
					AddButton(i);
				}
			}
		}
		/// <summary>
		/// Every WM_KEYUP is consumed here and returns 0: Enter activates the focused button, while
		/// F1, F2, F13, F14, Left and Right are posted on to the parent. WM_GESTURE goes to
		/// DecodeGesture, and all other messages reach the previous window procedure.
		/// </summary>
		protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
		{
			switch (msg)
			{
				case WM_KEYUP:
					switch(wParam)
					{
						case NativeWindowClass.VK_RETURN:
						{
							// ctrlID is the button's 1-based position, which is the key the menu
							// data uses; for example, the third button is looked up as "3".
							int ctrlID = 0;
							foreach(CMenuButtonColtrol btn in btnArray)
							{
								ctrlID ++;
								if(btn.Focused)
								{
									// No BtnStatus check is made here: focus alone selects the
									// button.
									btn.Pushed(true);
									string strAction = menuDataClass.GetBtnAction(strMenuName, ctrlID.ToString());
									switch(strAction)
									{
										// For "exec", the path and option have their $name$ tokens
										// expanded by JobLoaderClass; the other listed actions
										// pass the raw values, and any unlisted action raises no
										// event.
										case "exec":
										{
											// exchange env varilable & realativ path
											JobLoaderClass jobLoader = new JobLoaderClass();
											string sExePath = jobLoader.ExchangeData(menuDataClass.GetBtnExePath(strMenuName, ctrlID.ToString()));
											string sExeOption = jobLoader.ExchangeData(menuDataClass.GetBtnExeOption(strMenuName, ctrlID.ToString()));
											OnRaiseScreenPanelBtnClickEvent(new
											ScreenPanelBtnClickEventArgs(
											strAction,
											sExePath,
											sExeOption,
                                            menuDataClass.GetBtnPlugin(strMenuName, ctrlID.ToString())));
											break;
										}
										case "focus":
										case "tskmgr":
										case "close":
										case "logoff":
										case "off":
										case "logoffdown":
										case "menu":
										case "reset":
										case "forcereset":
											OnRaiseScreenPanelBtnClickEvent(new
											ScreenPanelBtnClickEventArgs(
											strAction,
											menuDataClass.GetBtnExePath(strMenuName, ctrlID.ToString()),
											menuDataClass.GetBtnExeOption(strMenuName, ctrlID.ToString()),
											menuDataClass.GetBtnPlugin(strMenuName, ctrlID.ToString())));
											break;
										default: break;
									}
									break;
								}
							}
							break;
						}
						case NativeWindowClass.VK_F1:
						case NativeWindowClass.VK_F2:
						case NativeWindowClass.VK_F13:
						case NativeWindowClass.VK_F14:
							NativeWindowClass.PostMessage(
								this.Parent.Handle,
								msg,
								(int)wParam,
								lParam);
							return 0;
						case NativeWindowClass.VK_LEFT:
						case NativeWindowClass.VK_RIGHT:
							NativeWindowClass.PostMessage(
								this.Parent.Handle,
								msg,
								(int)wParam,
								lParam);
							return 0;
						default: break;
					}
					return 0;
				case NativeWindowClass.WM_GESTURE:
					return DecodeGesture(hwnd, msg, wParam, lParam);
				default: break;
			}
			return NativeWindowClass.CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
		}

		/// <summary>
		/// GetGestureInfo decodes the gesture handle passed in lParam into gi, whose cbSize must be
		/// set before the call. Cases that set bProcessed return 0; IDs 3, 5, 6 and 7, unknown IDs
		/// and failed decoding go on to the previous window procedure.
		/// </summary>
		private int DecodeGesture(IntPtr hwnd, uint msg, uint wParam, int lParam)
		{
			//デコード結果を格納を格納するための構造体
			NativeWindowClass.GESTUREINFO gi = new NativeWindowClass.GESTUREINFO();
			gi.cbSize = Marshal.SizeOf(typeof(NativeWindowClass.GESTUREINFO));

			bool bOK = NativeWindowClass.GetGestureInfo((System.IntPtr)lParam, ref gi);
			bool bProcessed = false;
			if(bOK)
			{
				switch(gi.dwID)
				{
					case NativeWindowClass.GID_BEGIN:
					{
						gestureBeginPoint.X = gi.ptsLocation.x;
						gestureBeginPoint.Y = gi.ptsLocation.y;
						previousWndPoint.Y = this.Top;
						bProcessed = true;
						break;
					}
					case 3:
					{
						bProcessed = false;
						break;
					}
					case NativeWindowClass.GID_PAN:
					{
						// Top moves only when dwFlags is 0. Example: a gesture that begins at
						// y=300 with Top at -40 and is now at y=260 sets Top to -80.
						if(gi.dwFlags == 0)
						{
							this.Top = previousWndPoint.Y + (gi.ptsLocation.y - gestureBeginPoint.Y);
						}
						bProcessed = true;
						break;
					}
					case 5:
					{
						bProcessed = false;
						break;
					}
					case 8:
					{
						// Velocity and direction are unpacked from ullArguments. Direction 3 sets
						// a positive (downward) speed of vel/20 using integer division, so 400
						// gives 20 pixels per tick, and mode 1 then takes over.
						uint vel = NativeWindowClass.GID_SCROLL_VELOCITY(gi.ullArguments);
						uint dir = NativeWindowClass.GID_SCROLL_DIRECTION(gi.ullArguments);
						switch(dir)
						{
							case 3:
								accelarationValue = vel / 20;
								break;
							case 1:
								accelarationValue = (long)((vel / 20) * UInt64.MaxValue);
								break;
							default: break;
						}
						animateMode = 1;
						timerScreenAnimate.Enabled = true;
						bProcessed = true;
						break;
					}
					case 9:
					{
						// The screen point is converted into this panel's client coordinates, the
						// same space as the buttons' Left and Top. The first button whose
						// rectangle contains it, edges included, gets focus.
						Point screenPoint = new Point(gi.ptsLocation.x, gi.ptsLocation.y);
						Point clientPoint = this.PointToClient(screenPoint);
						foreach(CMenuButtonColtrol btn in btnArray)
						{
							Rectangle btnRect = new Rectangle(btn.Left, btn.Top, btn.Width, btn.Height);
							if(
								(btnRect.X <= clientPoint.X) &&
								(btnRect.X + btnRect.Width >= clientPoint.X) &&
								(btnRect.Y <= clientPoint.Y) &&
								(btnRect.Y + btnRect.Height >= clientPoint.Y)
								)
							{
								btn.Focus();
								break;
							}
						}
						bProcessed = true;
						break;
					}
					case 10: case 11:
					{
						// A gesture that arrives after a mouse press stopped an animation is
						// consumed once, and the flag is restored for the next one.
						if(!bEnableBtnClick)
						{
							bEnableBtnClick = true;
							bProcessed = true;
							break;
						}

						Point screenPoint = new Point(gi.ptsLocation.x, gi.ptsLocation.y);
						Point clientPoint = this.PointToClient(screenPoint);
						int	nNum = 0;
						foreach(CMenuButtonColtrol btn in btnArray)
						{
							nNum ++;
							// nNum counts every button, hidden ones included, so it stays the
							// 1-based data key; only buttons with both status bits can be hit.
							if(((btn.BtnStatus & 0x02) == 0x02) &&
								((btn.BtnStatus & 0x01) == 0x01))
							{
								Rectangle btnRect = new Rectangle(btn.Left, btn.Top, btn.Width, btn.Height);
								if(
									(btnRect.X <= clientPoint.X) &&
									(btnRect.X + btnRect.Width >= clientPoint.X) &&
									(btnRect.Y <= clientPoint.Y) &&
									(btnRect.Y + btnRect.Height >= clientPoint.Y)
									)
								{
									btn.Focus();
									btn.Pushed(true);
									string strAction = menuDataClass.GetBtnAction(strMenuName, nNum.ToString());
									switch(strAction)
									{
										case "exec":
										{
											// exchange env varilable & realativ path
											JobLoaderClass jobLoader = new JobLoaderClass();
											string sExePath = jobLoader.ExchangeData(menuDataClass.GetBtnExePath(strMenuName, nNum.ToString()));
											string sExeOption = jobLoader.ExchangeData(menuDataClass.GetBtnExeOption(strMenuName, nNum.ToString()));
											OnRaiseScreenPanelBtnClickEvent(new
											ScreenPanelBtnClickEventArgs(
											strAction,
											sExePath,
											sExeOption,
											menuDataClass.GetBtnPlugin(strMenuName, nNum.ToString())));

											break;
										}
										case "focus":
										case "tskmgr":
										case "close":
										case "logoff":
										case "off":
										case "logoffdown":
										case "menu":
										case "reset":
										case "forcereset":
											OnRaiseScreenPanelBtnClickEvent(new
											ScreenPanelBtnClickEventArgs(
											strAction,
											menuDataClass.GetBtnExePath(strMenuName, nNum.ToString()),
											menuDataClass.GetBtnExeOption(strMenuName, nNum.ToString()),
											menuDataClass.GetBtnPlugin(strMenuName, nNum.ToString())));
											break;
										default: break;
									}
									break;
								}
							}
						}
						bProcessed = true;
						break;
					}
					case 6:
					{
						bProcessed = false;
						break;
					}
					case 7:
					{
						bProcessed = false;
						break;
					}
					case 2:
					{
						// When the panel is scrollable, it snaps its bottom to the parent's bottom
						// if a gap shows there, or else its top to 0 if it sits below 0, and
						// otherwise stays put. When the panel is shorter than its parent, it
						// always eases to Top 0.
						if(IsScrollable)
						{
							if(this.Bottom < this.Parent.Height)
							{
								nNextScrollPos = this.Parent.Height - this.Height;
								animateMode = 6;
								timerScreenAnimate.Enabled = true;
							}
							else if(this.Top > 0)
							{
								nNextScrollPos = 0;
								animateMode = 6;
								timerScreenAnimate.Enabled = true;
							}
						}
						else
						{
							nNextScrollPos = 0;
							animateMode = 6;
							timerScreenAnimate.Enabled = true;
						}
						bProcessed = true;
						break;
					}
					default:
						break;
				}
			}
			if (bProcessed)
			{
				return 0;
			}
			return NativeWindowClass.CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
		}

		public void SuspendControlLayout()
		{
			IsEnableRgn = false;
		}

		public void ResumeControlLayout()
		{
			IsEnableRgn = true;
		}
	    
		/// <summary>
		/// Builds the union of the rectangles of the buttons that have bit 0x02 and makes it the
		/// window region, so only the shown buttons remain visible and the rest of the panel is
		/// clipped away. CombineRgn copies into hRgn, so each button region is deleted right after
		/// it is merged.
		/// </summary>
		void CreateRgnWindow()
		{
			NativeWindowClass.DeleteObject(hRgn);
			hRgn = NativeWindowClass.CreateRectRgn(0, 0, 0, 0);
			IntPtr btnRgn;

			foreach(CMenuButtonColtrol btn in btnArray)
			{
				if((btn.BtnStatus & 0x02) == 0x02)
				{
					btnRgn = NativeWindowClass.CreateRectRgn(btn.Left, btn.Top, btn.Right, btn.Bottom);
					NativeWindowClass.CombineRgn(hRgn, hRgn, btnRgn, NativeWindowClass.RGN_OR);
					NativeWindowClass.DeleteObject(btnRgn);
				}
			}
			
			NativeWindowClass.SetWindowRgn(this.Handle, hRgn, NativeWindowClass.TRUE);
			hRgn = IntPtr.Zero;	// the system owns the region now
		}
		
		protected override void OnResize(EventArgs e)
		{
			// A width change re-runs SetMenuName with the current Top and focused index to
			// re-center and restack the buttons. wndSize is updated only after this call, and
			// SetMenuName changes Height, so this handler can be re-entered from inside it.
			if(wndSize.X != this.Width)
			{
				SetMenuName(strMenuName, this.Top, GetFocusedBtnNum());
			}
			if(wndSize.X != this.Width ||
				wndSize.Y != this.Height)
			{
				wndSize.X = this.Width;
				wndSize.Y = this.Height;
				if(IsEnableRgn)
				{
					CreateRgnWindow();
				}
				// IsScrollable is recomputed only when the size changes, from the panel's height
				// compared with the parent's.
				if(this.Height > this.Parent.Height)
				{
					IsScrollable = true;
				}
				else
				{
					IsScrollable = false;
				}
				base.OnResize(e);
			}
			else
			{
				// When the size is unchanged, WM_VSCROLL is sent to the parent with zero
				// arguments.
				NativeWindowClass.SendMessage(this.Parent.Handle, WM_VSCROLL, 0, 0);
			}
		}

		/// <summary>
		/// Any previous brush is disposed before it is replaced; Dispose releases the last one.
		/// </summary>
		public void SetBkImage( Image image ){
			bkImage = image;
			if(texture != null)
				texture.Dispose();
			texture = new TextureBrush(bkImage);
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground(pevent);
		}

		/// <summary>
		/// Nothing is drawn here; only the base class's background painting remains.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			ScaleFactor = factor;
			base.ScaleControl (factor, specified);
		}

		/// <summary>
		/// Requires SetMenuData to have stored the menu data, because the icons are read from it
		/// here. The new button starts hidden at Top 0; SetMenuName later positions it. ControlID
		/// is 1-based: AddButton(0) gives ControlID 1 and the number icons for 1.
		/// </summary>
		public void AddButton(int nNum)
		{
			CMenuButtonColtrol screenPanelBtnControl = new CMenuButtonColtrol();
			screenPanelBtnControl.Left = (int)(4*ScaleFactor.Width);
			screenPanelBtnControl.Height = (int)(19*ScaleFactor.Height);
			screenPanelBtnControl.Width = (int)(this.Width - (4*ScaleFactor.Width));
			screenPanelBtnControl.BackColor = Color.White;
			screenPanelBtnControl.Top = 0;
			screenPanelBtnControl.Text = "";
			screenPanelBtnControl.TabStop = true;
			screenPanelBtnControl.Enabled = true;
			// Bit 0x01 of BtnStatus marks a button that may be activated, and bit 0x02 one that is
			// shown; the activation paths require both bits, and CreateRgnWindow uses 0x02.
			screenPanelBtnControl.BtnStatus |= 0x01;
			screenPanelBtnControl.Visible = false;

			screenPanelBtnControl.BtnStatus &= ~0x02;

			screenPanelBtnControl.ControlID = nNum + 1;

			if(menuDataClass.IsShowBtnNum())
			{
				screenPanelBtnControl.SetNumIcons(
					menuDataClass.GetBtnNumIconArray(nNum + 1));
			}
			screenPanelBtnControl.SetFolderIcons(
				menuDataClass.GetBtnFolderIconArray());

			// Of these handlers, only MouseDown and KeyUp do any work.
			screenPanelBtnControl.Click += new EventHandler(this.btnMenuButton_Click);
			screenPanelBtnControl.MouseDown += new MouseEventHandler(this.btnMenuButton_MouseDown);
			screenPanelBtnControl.MouseMove += new MouseEventHandler(this.btnMenuButton_MouseMove);
			screenPanelBtnControl.MouseUp += new MouseEventHandler(this.btnMenuButton_MouseUp);
			screenPanelBtnControl.KeyUp += new KeyEventHandler(this.btnMenuButton_KeyUp);
			this.Controls.Add(screenPanelBtnControl);
			btnArray.Add(screenPanelBtnControl);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Keys '1' to '9' map to btnArray[0] to btnArray[8] with the same 1-based ctrlID, so nine
		/// buttons must exist. For example, '3' selects btnArray[2] and the data key "3". Up and
		/// Down move focus with wrap-around and activate nothing.
		/// </summary>
		private void btnMenuButton_KeyUp(object sender, KeyEventArgs e)
		{
			if (!NativeWindowClass.IsKeyInputEnable())
			{
				return;
			}

			CMenuButtonColtrol btn = null;
			int ctrlID = 1;
			switch(e.KeyValue)
			{
				case '1':
					btn = (CMenuButtonColtrol)btnArray[0];
					ctrlID = 1;
					break;
				case '2':
					btn = (CMenuButtonColtrol)btnArray[1];
					ctrlID = 2;
					break;
				case '3':
					btn = (CMenuButtonColtrol)btnArray[2];
					ctrlID = 3;
					break;
				case '4':
					btn = (CMenuButtonColtrol)btnArray[3];
					ctrlID = 4;
					break;
				case '5':
					btn = (CMenuButtonColtrol)btnArray[4];
					ctrlID = 5;
					break;
				case '6':
					btn = (CMenuButtonColtrol)btnArray[5];
					ctrlID = 6;
					break;
				case '7':
					btn = (CMenuButtonColtrol)btnArray[6];
					ctrlID = 7;
					break;
				case '8':
					btn = (CMenuButtonColtrol)btnArray[7];
					ctrlID = 8;
					break;
				case '9':
					btn = (CMenuButtonColtrol)btnArray[8];
					ctrlID = 9;
					break;
				case (int)NativeWindowClass.VirtualKeys.VK_UP:
					SetFocusPrevBtn();
					break;
				case (int)NativeWindowClass.VirtualKeys.VK_DOWN:
					SetFocusNextBtn();
					break;
				default:
					break;
			}
			if(btn == null)
			{
				return;
			}

			// Only a button that is both shown and enabled is activated; otherwise the key is
			// ignored.
			if(((btn.BtnStatus & 0x02) == 0x02) &&
				((btn.BtnStatus & 0x01) == 0x01))
			{
				btn.Focus();
				btn.Pushed(true);
				string strAction = menuDataClass.GetBtnAction(strMenuName, ctrlID.ToString());
				switch(strAction)
				{
					case "exec":
					{
						JobLoaderClass jobLoader = new JobLoaderClass();
						OnRaiseScreenPanelBtnClickEvent(new
						ScreenPanelBtnClickEventArgs(
						strAction,
						jobLoader.ExchangeData(menuDataClass.GetBtnExePath(strMenuName, ctrlID.ToString())),
						jobLoader.ExchangeData(menuDataClass.GetBtnExeOption(strMenuName, ctrlID.ToString())),
						menuDataClass.GetBtnPlugin(strMenuName, ctrlID.ToString())));
						break;
					}
					case "focus":
					case "tskmgr":
					case "close":
					case "logoff":
					case "logoffdown":
					case "off":
					case "menu":
					case "reset":
					case "forcereset":
						OnRaiseScreenPanelBtnClickEvent(new
						ScreenPanelBtnClickEventArgs(
						strAction,
						menuDataClass.GetBtnExePath(strMenuName, ctrlID.ToString()),
						menuDataClass.GetBtnExeOption(strMenuName, ctrlID.ToString()),
						menuDataClass.GetBtnPlugin(strMenuName, ctrlID.ToString())));
						break;
					default: break;
				}
			}
		}

		private void btnMenuButton_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void btnMenuButton_MouseMove(object sender, MouseEventArgs e)
		{
		}
	
		/// <summary>
		/// A left press while any animation runs stops it where it is and arms the one-time gesture
		/// swallow.
		/// </summary>
		private void btnMenuButton_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left && animateMode != 0)
			{
				animateMode = 0;
				bEnableBtnClick = false;
			}
		}

		private void btnMenuButton_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Mode 1 decays the speed by 0.9 each tick and stops once its integer part is at most 1. A
		/// speed of 20 stops after 22 ticks, since 20×0.9^22 ≈ 1.97. Mode 6 steps toward
		/// nNextScrollPos.
		/// </summary>
		private void timerScreenAnimate_Tick(object sender, System.EventArgs e)
		{
			switch(animateMode)
			{
				case 0:
					timerScreenAnimate.Enabled = false;
					break;
				case 1:
					accelarationValue *= deaccelerationFactor;
					if(System.Math.Abs((int)accelarationValue) <= 1)
					{
						bEnableBtnClick = true;
						animateMode = 0;
						break;
					}
					else
					{
						int nTmp = (int)(this.Top + accelarationValue);
						if(accelarationValue > 0)
						{
							// The top edge has come below the parent's top: Top is capped at
							// scrollOverValue and mode 6 eases it back to 0. Example: Top -10 with
							// speed 30 gives 20, then eases back to 0.
							if(nTmp > 0)
							{
								if(nTmp > scrollOverValue)
								{
									nTmp = (int)scrollOverValue;
								}
								this.Top = nTmp;
								nNextScrollPos = 0;
								animateMode = 6;
							}
							else
							{
								this.Top = nTmp;
							}
						}
						else
						{
							// A gap has opened under the bottom edge: it is capped at
							// scrollOverValue, and mode 6 eases the bottom back to the parent's
							// bottom.
							if(nTmp + this.Height < this.Parent.Height)
							{
								if(nTmp + this.Height < this.Parent.Height - scrollOverValue)
								{
									nTmp = (int)(this.Parent.Height - scrollOverValue - this.Height);
								}
								this.Top = nTmp;
								nNextScrollPos = this.Parent.Height - this.Height;
								animateMode = 6;
							}
							else
							{
								this.Top = nTmp;
							}
						}
					}
					break;
				case 6:
					// The step is a fifth of the remaining distance, using integer division, with
					// a minimum of 4, and Top snaps once it is within 4. Example: from Top -100
					// toward 0, the steps are 20, 16, 12 and so on, down to steps of 4.
					accelarationValue = System.Math.Abs(nNextScrollPos - this.Top)/5;
					if(accelarationValue < 4)
					{
						accelarationValue = 4;
					}
					if(System.Math.Abs(nNextScrollPos - this.Top) < 4)
					{
						this.Top = nNextScrollPos;
						bEnableBtnClick = true;
						animateMode = 0;
						break;
					}
					else
					{
						if(this.Top - nNextScrollPos > 0)
						{
							this.Top = (int)(this.Top - accelarationValue);
						}
						else
						{
							this.Top = (int)(this.Top + accelarationValue);
						}
					}
					break;
				default: break;
			}
		}

		/// <summary>
		/// Public entry points that route mouse events raised elsewhere into the same button
		/// handlers.
		/// </summary>
		public void MouseDownCall(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			btnMenuButton_MouseDown(sender, e);
		}

		public void MouseMoveCall(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			btnMenuButton_MouseMove(sender, e);
		}

		public void MouseUpCall(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			btnMenuButton_MouseUp(sender, e);
		}

		private void CMenuScreenControl_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void CMenuScreenControl_MouseMove(object sender, MouseEventArgs e)
		{
		}

		private void CMenuScreenControl_MouseUp(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// The panel is moved left by its own width while its buttons are rebuilt, then put back at
		/// Left 0. A button whose SetBkSkins returns false is hidden with status 0 and takes no
		/// slot. nNum is the slot index: "blank" hides the button but still takes a slot unless
		/// PressMenuItem() is true, and "disable" clears only 0x01.
		/// </summary>
		public void SetMenuName(string name, int nScrollPos, int nFocusBtn)
		{
			try
			{
				new JobLoaderClass();
				System.Threading.Monitor.Enter(syncObject);
				strMenuName = name;

				this.Left = this.Width*-1;
				this.SuspendLayout();
				SuspendControlLayout();
				int ctrlID = 0;
				int nNum = 0;

				foreach(CMenuButtonColtrol btn in btnArray)
				{
					btn.BtnSuspendLayout();
					ctrlID ++;
					if(!btn.SetBkSkins(menuDataClass.GetBtnBkImageArray(strMenuName, ctrlID.ToString())))
					{
						btn.Visible = false;
						btn.BtnStatus =0;
					}
					else
					{
						btn.Text = menuDataClass.GetBtnTitle(strMenuName, ctrlID.ToString());
						btn.ForeColor = menuDataClass.GetBtnTextColor(strMenuName, ctrlID.ToString());
						btn.Font = menuDataClass.GetBtnFont(strMenuName, ctrlID.ToString());
						btn.IsFolderButton = false;

						btn.Visible = true;
						btn.BtnStatus |= 0x02;
						btn.Enabled = true;
						btn.BtnStatus |= 0x01;
						string strAction = menuDataClass.GetBtnAction(strMenuName, ctrlID.ToString());
						string strExepath = menuDataClass.GetBtnExePath(strMenuName, ctrlID.ToString());
						switch (strAction)
						{
							case "blank":
								btn.Visible = false;
								btn.BtnStatus &= ~0x02;
								btn.BtnStatus &= ~0x01;
								if(menuDataClass.PressMenuItem() == true)
								{
								}
								else
								{
									nNum ++;
								}
								break;
							case "disable":
								btn.BtnStatus &= ~0x01;
								nNum ++;
								break;
							case "exec":
								nNum ++;
								break;
							case "menu":
								btn.IsFolderButton = true;
								nNum ++;
								break;
							case "focus": case "logoff": case "off": case "logoffdown":
							case "close": case "reset": case "forcereset":
						{
							btn.Enabled = true;
							btn.Visible = true;
							btn.BtnStatus |= 0x02;
							btn.BtnStatus |= 0x01;
			
							nNum ++;
							break;
						}
							default:
								nNum ++;
								break;
						}

						// Each button is centered in the parent, and its Top is slot × (height +
						// margin) plus the window margin. With scale 1, a height of 19 and margins
						// of 8, slots 1, 2 and 3 sit at 8, 35 and 62. Height ends as the last
						// laid-out button's Bottom plus the margin.
						btn.Left = (this.Parent.Width - btn.Width)/2;
						btn.Top = (btn.Height + (int)(btnMargine*ScaleFactor.Height))*
							(nNum - 1) + (int)(windowMargine*ScaleFactor.Height);
						this.Height = btn.Bottom
							+ (int)(windowMargine*ScaleFactor.Height);
					}
					btn.BtnResumeLauout();
				}
				
				// The scroll position and focus are restored before the region is rebuilt. The
				// targets chosen below replace any scroll target that SetFocusedBtnNum set,
				// whenever they apply.
				this.Top = nScrollPos;

				SetFocusedBtnNum(nFocusBtn);
				
				ResumeControlLayout();
				this.ResumeLayout();
				CreateRgnWindow();

				foreach(CMenuButtonColtrol btn in btnArray)
				{
					btn.Refresh();
				}
				this.Left = 0;
				if(this.Height > this.Parent.Height)
				{
					if(this.Top > 0)
					{
						nNextScrollPos = 0;
						animateMode = 6;
						timerScreenAnimate.Enabled = true;
					}
					else if(this.Bottom < this.Parent.Height)
					{
						nNextScrollPos = this.Parent.Height - this.Height;
						animateMode = 6;
						timerScreenAnimate.Enabled = true;
					}
				}
				else
				{
					nNextScrollPos = 0;
					animateMode = 6;
					timerScreenAnimate.Enabled = true;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(syncObject);
			}
		}

		/// <summary>
		/// Searches forward from the focused index for a button with both bits and wraps to the
		/// start. With nothing focused, GetFocusedBtnNum gives 0, so the search begins at index 1.
		/// </summary>
		private void SetFocusNextBtn()
		{
			int nNum = this.GetFocusedBtnNum() + 1;
			for(; nNum < btnArray.Count; nNum++)
			{
				if((((CMenuButtonColtrol)(btnArray[nNum])).BtnStatus & 0x03) == 0x03)
				{
					this.SetFocusedBtnNum(nNum);
					return;
				}
			}
			nNum = 0;
			for(; nNum < btnArray.Count; nNum++)
			{
				if((((CMenuButtonColtrol)(btnArray[nNum])).BtnStatus & 0x03) == 0x03)
				{
					this.SetFocusedBtnNum(nNum);
					return;
				}
			}
		}

		/// <summary>
		/// Mirror of SetFocusNextBtn: it searches backward, wrapping from the last button, and with
		/// nothing focused it starts straight from the end.
		/// </summary>
		private void SetFocusPrevBtn()
		{
			int nNum = this.GetFocusedBtnNum() - 1;
			for(; nNum >= 0; nNum--)
			{
				if((((CMenuButtonColtrol)(btnArray[nNum])).BtnStatus & 0x03) == 0x03)
				{
					this.SetFocusedBtnNum(nNum);
					return;
				}
			}
			nNum = btnArray.Count - 1;
			for(; nNum >= 0; nNum--)
			{
				if((((CMenuButtonColtrol)(btnArray[nNum])).BtnStatus & 0x03) == 0x03)
				{
					this.SetFocusedBtnNum(nNum);
					return;
				}
			}
		}

		/// <summary>
		/// Returns true only when a scroll starts, or when the fallback focuses another button. If
		/// the requested button is active, it is focused and scrolled fully into view with the
		/// window margin. Example: btn.Top 200, margin 8 and Top -250 give 200-8-250 &lt; 0, so the
		/// target is -192. If it is already in view, false is returned. An inactive request instead
		/// focuses the first active button.
		/// </summary>
		public bool SetFocusedBtnNum(int nNum)
		{
			if (nNum < 0 || nNum >= btnArray.Count)
			{
				return false;
			}
			if( ((((CMenuButtonColtrol)(btnArray[nNum])).BtnStatus & 0x03) == 0x03) )
			{
				((CMenuButtonColtrol)(btnArray[nNum])).Focus();
				if(((CMenuButtonColtrol)(btnArray[nNum])).Top
					- (int)(windowMargine*ScaleFactor.Height)+this.Top < 0)
				{
					nNextScrollPos =
						(((CMenuButtonColtrol)(btnArray[nNum])).Top
						- (int)(windowMargine*ScaleFactor.Height))*-1;
					animateMode = 6;
					timerScreenAnimate.Enabled = true;
					return true;
				}
				else if(((CMenuButtonColtrol)(btnArray[nNum])).Bottom
					+ (int)(windowMargine*ScaleFactor.Height) + this.Top > this.Parent.Height)
				{
					nNextScrollPos =
						this.Parent.Height - (((CMenuButtonColtrol)(btnArray[nNum])).Bottom
						+ (int)(windowMargine*ScaleFactor.Height));
					animateMode = 6;
					timerScreenAnimate.Enabled = true;
					return true;
				}
			}
			else
			{
				foreach(CMenuButtonColtrol btn in btnArray)
				{
					if((btn.BtnStatus & 0x03) == 0x03)
					{
						btn.Focus();
						if(btn.Top
							- (int)(windowMargine*ScaleFactor.Height)+this.Top < 0)
						{
							nNextScrollPos =
								(btn.Top
								- (int)(windowMargine*ScaleFactor.Height))*-1;
							animateMode = 6;
							timerScreenAnimate.Enabled = true;
							return true;
						}
						else if(btn.Bottom
							+ (int)(windowMargine*ScaleFactor.Height) + this.Top > this.Parent.Height)
						{
							nNextScrollPos =
								this.Parent.Height - (btn.Bottom
								+ (int)(windowMargine*ScaleFactor.Height));
							animateMode = 6;
							timerScreenAnimate.Enabled = true;
						}
					
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the 0-based index of the focused button, and 0 when none is focused, the same as
		/// the first button.
		/// </summary>
		internal int GetFocusedBtnNum()
		{
			int ret = 0;
			foreach(CMenuButtonColtrol btn in btnArray)
			{
				if(btn.Focused)
				{
					return(ret);
				}
				ret ++;
			}
			return 0;
		}

		/// <summary>
		/// Eases to the top (Top 0) or aligns the bottom with the parent's bottom.
		/// </summary>
		public void VScrollWindow(bool bUP)
		{
			if(bUP)
			{
				nNextScrollPos = 0;
				animateMode = 6;
				timerScreenAnimate.Enabled = true;
			}
			else
			{
				nNextScrollPos = this.Parent.Height - this.Height;
				animateMode = 6;
				timerScreenAnimate.Enabled = true;
			}
		}

		public void ReCreateScreen()
		{
		}

		protected override void Dispose( bool disposing )
		{
			// The timer belongs to components, so disposing components stops and frees it.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (texture != null)
					texture.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Carries the chosen action with its path, option and plugin strings; for "exec", the path
		/// and option are already expanded.
		/// </summary>
		public class ScreenPanelBtnClickEventArgs : System.EventArgs
		{
			private string action;
			private string exepath;
			private string exeoption;
			private string plugin;

			public ScreenPanelBtnClickEventArgs(string sAction, string sExepath, string sExeoption, string sPlugin)
			{
				action = sAction;
				exepath = sExepath;
				exeoption = sExeoption;
				plugin = sPlugin;
			}

			public string Action
			{
				get
				{
					return action;
				}
				set
				{
					action = value;
				}
			}

			public string ExePath
			{
				get
				{
					return exepath;
				}
				set
				{
					exepath = value;
				}
			}

			public string ExeOption
			{
				get
				{
					return exeoption;
				}
				set
				{
					exeoption = value;
				}
			}

            public String PlugIn
            {
                get
                {
                    return plugin;
                }
                set
                {
                    plugin = value;
                }
            }
		}

		public event System.EventHandler<ScreenPanelBtnClickEventArgs> RaiseScreenPanelBtnClickEvent;

		protected virtual void OnRaiseScreenPanelBtnClickEvent(ScreenPanelBtnClickEventArgs e )
		{
			// The event is copied to a local first, so a handler removed between the null check
			// and the call cannot cause a null call.
			EventHandler<ScreenPanelBtnClickEventArgs> handler =
			RaiseScreenPanelBtnClickEvent;

			if( handler != null )
			{
				handler( this, e );
			}
		}
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Timer timerScreenAnimate;
		/// <summary>
		/// The timer is registered in components so Dispose frees it; the constructor sets its
		/// interval again and starts it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerScreenAnimate = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// timerScreenAnimate
			// 
			this.timerScreenAnimate.Interval = 10;
			this.timerScreenAnimate.Tick += new System.EventHandler(this.timerScreenAnimate_Tick);
			// 
			// CMenuScreenControl
			// 
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CMenuScreenControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CMenuScreenControl_MouseDown);

			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CMenuScreenControl_MouseUp);

			this.ResumeLayout(false);
		}
	}
}
