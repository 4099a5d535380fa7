/*
 * Draws a vertical scroll indicator: a background fill plus a slider bar whose top and height are
 * given as percentages of the control's height. Callers set those percentages through SetPositon
 * and may supply tiling images for the background and the slider; without images, fixed solid
 * colours are used. Each paint first renders into a bitmap kept at the control's size, then copies
 * that bitmap to the screen in one step. OnResize replaces the bitmap whenever the size changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ActiveMenu
{
	public class CMenuScrollControl : System.Windows.Forms.Control
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Offscreen buffer matching the control's size; it is recreated on every resize and
		/// disposed by this control.
		/// </summary>
		private System.Drawing.Image MasterImage;
		/// <summary>
		/// Slider top as a percentage of the client height, set only through SetPositon.
		/// </summary>
		private int nSliderPos;
		/// <summary>
		/// Slider height as a percentage of the client height, also set only through SetPositon.
		/// </summary>
		private int nSliderHeight;
		/// <summary>
		/// Tiling brush for the background; while it is null, OnPaint uses the solid-colour
		/// fallback instead.
		/// </summary>
		private System.Drawing.TextureBrush bktexture = null;
		private System.Drawing.TextureBrush sctexture = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				if( MasterImage != null )
					MasterImage.Dispose();
				if( bktexture != null )
					bktexture.Dispose();
				if( sctexture != null )
					sctexture.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion Component Designer generated code

		// a bitmap of the control's size needs one of at least 1x1
		protected override System.Drawing.Size DefaultSize
		{
			get { return new System.Drawing.Size(1, 1); }
		}

		public CMenuScrollControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			MasterImage = new System.Drawing.Bitmap( this.Width, this.Height );
		}

		/// <summary>
		/// Disposes the previous brush before replacing it, so repeated calls do not leave brushes
		/// undisposed.
		/// </summary>
		public void SetBkImage( System.Drawing.Image image )
		{
			if( bktexture != null )
			{
				bktexture.Dispose();
				bktexture = null;
			}
			bktexture = new System.Drawing.TextureBrush( image );
		}

		public void SetScrollImage( System.Drawing.Image image )
		{
			if( sctexture != null )
			{
				sctexture.Dispose();
				sctexture = null;
			}
			sctexture = new System.Drawing.TextureBrush( image );
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			System.Drawing.Graphics g 
				= System.Drawing.Graphics.FromImage( MasterImage );

			if( bktexture != null )
			{
				g.FillRectangle( bktexture, this.ClientRectangle );
			}
			else
			{
				using( System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush( System.Drawing.Color.BlueViolet ) )
					g.FillRectangle( brush, this.ClientRectangle );
			}

			float fSliderY;
			float fSliderHeight;
			// The int product is taken before dividing by 100f: with a height of 200, position 25
			// and size 50, the slider starts at 50 and is 101 pixels tall after the +1 below.
			fSliderY        = this.ClientRectangle.Height * this.nSliderPos / 100f;
			fSliderHeight   = this.ClientRectangle.Height * this.nSliderHeight / 100f;

			System.Drawing.Rectangle areaSlider 
				= new System.Drawing.Rectangle( 0, (int)fSliderY, this.ClientRectangle.Width/2, (int)fSliderHeight+1 );

			if( sctexture != null )
			{
				g.FillRectangle( sctexture, areaSlider );
			}
			else
			{
				using( System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush( System.Drawing.Color.Teal ) )
					g.FillRectangle( brush, areaSlider );
			}


			// The bitmap's Graphics is released before the bitmap is copied to the screen.
			g.Dispose();
			pe.Graphics.DrawImage( MasterImage, 0, 0 );
		}

		/// <summary>
		/// Left empty so the base class paints no background, and the screen area comes only from
		/// the bitmap drawn in OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			return;
		}

		public void SetPositon( int nPosition, int nHeight )
		{
			nSliderPos = nPosition;
			nSliderHeight = nHeight;

			// Refresh repaints at once, so the new slider is drawn before this method returns.
			this.Refresh();
		}

		protected override void OnResize(EventArgs e)
		{
			if( MasterImage != null )
			{
				MasterImage.Dispose();
				MasterImage = null;
			}

			MasterImage = new System.Drawing.Bitmap( this.Width, this.Height );

			this.Refresh();

			base.OnResize (e);
		}
	}
}
