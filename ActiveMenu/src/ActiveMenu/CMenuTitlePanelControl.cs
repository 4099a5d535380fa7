/*
 * Draws a title panel: a tiled image or the back color behind centered title text, plus up to two
 * right-aligned version strings near the bottom edge, chosen by ShowVer. Setting any display
 * property repaints at once through Refresh, and all drawing happens in OnPaint because background
 * erasing is suppressed. A mouse-up handler wired in InitializeComponent counts consecutive taps
 * in a narrow strip at the right edge. After ten in a row, it looks up three windows named after
 * executables in this assembly's folder and posts each one message 16.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActiveMenu
{
    public class CMenuTitlePanelControl : System.Windows.Forms.Panel
    {
        private Image bkImage;
        /// <summary>
        /// Tiling brush built by SetBkImage. When it is non-null, OnPaint fills with it instead of
        /// BackColor.
        /// </summary>
        private TextureBrush texture;

        private string mText = "";
        private Font mFont;

        private Font mVerFont;
        
        private Color mColor = (System.Drawing.Color.WhiteSmoke);
            private string mMenuFileVer = "";
            /// <summary>
            /// 0 or any value other than 1 to 3 shows both version strings, 1 shows only the menu
            /// file version, 2 shows only the native version, and 3 shows neither.
            /// </summary>
            private int mShowVer = 0;
            /// <summary>
            /// Number of consecutive mouse-ups in the right-edge strip. Any tap outside the strip,
            /// or a change of TitleText or MenuFileVer, puts it back to zero.
            /// </summary>
            private int nForceEndCounter = 0;



            /// <summary>
            /// Holds the last factor passed by auto-scaling.
            /// </summary>
            SizeF ScaleFactor;

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;


        public Font TitleFont
        {
            get { return mFont; }
            set { mFont = value; }
        }

        public Font VersionFont
        {
            get { return mVerFont; }
            set { mVerFont = value; }
        }


        public string TitleText
        {
            get { return mText; }
            set
            {
                // Changing the title restarts the tap count, so the ten taps must all happen while
                // the title stays the same.
                nForceEndCounter = 0;
                mText = value;
                Refresh();
            }
        }

        public Color TitleColor
        {
            get { return mColor; }
            set
            {
                mColor = value;
                Refresh();
            }
        }
        public string MenuFileVer
        {
            get { return mMenuFileVer; }
            set
            {
                nForceEndCounter = 0;
                mMenuFileVer = value;
                Refresh();
            }
        }

        public int ShowVer
        {
            get { return mShowVer; }
            set
            {
                mShowVer = value;
                Refresh();
            }
        }

        public CMenuTitlePanelControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The previous brush is disposed before it is replaced. The image itself is only
        /// referenced, so the caller keeps ownership of it.
        /// </summary>
        public void SetBkImage(Image a)
        {
            bkImage = a;
            if (texture != null)
                texture.Dispose();
            texture = new TextureBrush(bkImage);
        }

        public void SetMenuFileVer(System.Windows.Forms.PaintEventArgs pe, string strVer)
        {
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Near;
            sf.Alignment = StringAlignment.Center;

            // Appending "0" widens the measured box by one character, which leaves slack so the
            // centered text is not clipped at the right edge.
            SizeF sizef = pe.Graphics.MeasureString(strVer + "0", this.VersionFont);
            Rectangle r = pe.ClipRectangle;
            r.X = this.ClientRectangle.Width - (int)sizef.Width;
            // The box sits one and an eighth lines above the native version line. With height 12
            // and panel height 40, the native line gets Y=28 and this one Y=40-24-1=15.
            r.Y = this.ClientRectangle.Height - (int)(sizef.Height * 2) - (int)(sizef.Height / 8);
            r.Width = (int)sizef.Width;
            r.Height = (int)sizef.Height;
            using (SolidBrush brush = new SolidBrush(this.TitleColor))
                pe.Graphics.DrawString(strVer, this.VersionFont, brush, r, sf);
            sf.Dispose();
        }

        
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            if (null != texture)
            {
                pe.Graphics.FillRectangle(texture, pe.ClipRectangle);
            }
            else
            {
                // A new brush with BackColor's ARGB is used for each paint and disposed right
                // after, because the background is not erased anywhere else.
                Brush openBrush = new SolidBrush(Color.FromArgb((this.BackColor).A, (this.BackColor).R, (this.BackColor).G, (this.BackColor).B));
                pe.Graphics.FillRectangle(openBrush, pe.ClipRectangle);
                openBrush.Dispose();
                openBrush = null;
            }


            if (null != this.VersionFont)
            {
                // ShowVer 1 or 3 skips the native version. In the next block, 2 or 3 skips the
                // file version, so 0 reaches both blocks.
                if (this.ShowVer != 3 && this.ShowVer != 1)
                {
                    StringFormat sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Alignment = StringAlignment.Center;

                    string strVer = NativeWindowClass.GetVersion();

                    SizeF sizef = pe.Graphics.MeasureString(strVer + "0", this.VersionFont);
                    Rectangle r = pe.ClipRectangle;
                    r.X = this.ClientRectangle.Width - (int)sizef.Width;
                    // The native version hugs the bottom-right corner, one measured line high.
                    r.Y = this.ClientRectangle.Height - (int)sizef.Height;
                    r.Width = (int)sizef.Width;
                    r.Height = (int)sizef.Height;

                    using (SolidBrush brush = new SolidBrush(this.TitleColor))
                        pe.Graphics.DrawString(strVer, this.VersionFont, brush, r, sf);
                    sf.Dispose();
                }
                if (this.ShowVer != 3 && this.ShowVer != 2)
                {
                    String strFileVer = this.MenuFileVer;
                    // An empty MenuFileVer draws nothing, even when ShowVer allows it.
                    if (0 < strFileVer.Length)
                    {
                        this.SetMenuFileVer(pe, strFileVer);
                    }
                }
         


            }

            if (this.TitleText.Length != 0)
            {
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;
                // The title is centered over the whole control rather than the clip rectangle, so
                // partial repaints keep it in the same place.
                Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
                using (SolidBrush brush = new SolidBrush(this.TitleColor))
                    pe.Graphics.DrawString(this.TitleText, this.TitleFont, brush, r, sf);
                sf.Dispose();
            }



        }


        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The factor is recorded before the base class rescales bounds.
            ScaleFactor = factor;
            base.ScaleControl(factor, specified);
        }
        /// <summary>
        /// Left empty so the default erase does not run. OnPaint covers the clip rectangle itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            // Repainting immediately lets the right-aligned version text follow the new width.
            this.Refresh();
            base.OnResize(e);
        }

        #endregion


        private void CMenuTitlePanelControl_MouseUp(object sender, MouseEventArgs e)
        {
            int ForceEndRangeLen = 0;

            if (NativeWindowClass.IsWindowsMobile())
            {
                // On Windows Mobile, the strip is the rightmost 50 pixels, otherwise 25. With a
                // width of 240, taps with X above 190 or 215 count.
                ForceEndRangeLen = this.ClientSize.Width - 50;
            }
            else {
                ForceEndRangeLen = this.ClientSize.Width - 25;
            }


            if (ForceEndRangeLen < e.X)
            {
                this.nForceEndCounter += 1;
            }
            else
            {
                this.nForceEndCounter = 0;
            }

            // The counter is not reset after it triggers, so every further tap in the strip posts
            // the messages again.
            if (10 <= this.nForceEndCounter)
            {
                // Window handle은 Executable file의 전체경로를 기준으로 한다.
                // 여러 개의 애플리케이션이 Executable file 명을 중복하여 사용할 경우,
                // 같은 파일 명의 프로그램을 찾을 수 있기 때문에, 각각의 폴더명도 구분토록 하여야 문제없이 찾을 수 있다.

                //////////////////////
                // Back Wall 을 Close
                string dirPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);//현재 실행 경로를 찾습니다.

                // Each window is looked up by a fixed prefix plus the full executable path in this
                // assembly's folder.
                string szName = "#NETCF_AGL_PARK_" + System.IO.Path.Combine(dirPath, "ActiveBackWall.exe");
                IntPtr hWnd = NativeWindowClass.FindWindowBaseWnd(szName);
                if (hWnd != IntPtr.Zero)
                {
                    // PostMessage queues the message and returns without waiting for the window to
                    // handle it.
                    NativeWindowClass.PostMessage(hWnd, 16u, 0, 0);
                }
                // Back Wall 을 Close
                //////////////////////

                //////////////////////
                // TaskManager 을 Close
                string szTaskManagerName = "#NETCF_AGL_PARK_" + System.IO.Path.Combine(dirPath, "ActiveTaskManager.exe");
                IntPtr hTaskManagerWnd = NativeWindowClass.FindWindowBaseWnd(szTaskManagerName);
                if (hTaskManagerWnd != IntPtr.Zero)
                {
                    NativeWindowClass.PostMessage(hTaskManagerWnd, 16u, 0, 0);
                }
                // TaskManager 을 Close
                //////////////////////


                //////////////////////
                //Main Menu 종료.
                string szMainMenuName = "#NETCF_AGL_PARK_" + System.IO.Path.Combine(dirPath, "ActiveMenu.exe");
                IntPtr hMainMenuWnd = NativeWindowClass.FindWindowBaseWnd(szMainMenuName);
                if (hMainMenuWnd != IntPtr.Zero)
                {
                    // This lookup uses the name built for the menu executable itself.
                    NativeWindowClass.PostMessage(hMainMenuWnd, 16u, 0, 0);
                }
                //Main Menu 종료.
                //////////////////////
            }
        }//CMenuTitlePanelControl_MouseUp_end

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The only wiring here is the mouse-up handler. Layout is suspended and resumed without
        /// forcing a layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CMenuTitlePanelControl_MouseUp);
            this.ResumeLayout(false);
        }

    }//class_end
}
