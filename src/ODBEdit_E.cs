using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Renvaren.Controls.Keyboard;
using System.Reflection;


		/// <summary>	Cell that describes a Button. 	</summary>
		public sealed partial class ButtonCell : CellBase
		{
			///////////////////////////////////////////////////////////////////////////
			// fields/properties
			private BackgroundStyle mAppearance;

			private Alignment2 mCaptionAlignment;
			private Point mCaptionPosition;

			private Font mFont;

			private int mBorderWidth;

			private Image mDefaultImage;
			private Image mHighlightDefaultImage;
			private Image mDefaultPressedImage;
			private Image mHighlightPressedImage;
			private ImageAttributes mImageAttributes;
			private Color mTransparentColor;
			private bool mIsTransparent;

			private Alignment2 mImageAlignment;
			private Point mImagePosition;
			private bool mRelativeImagePos;

			private bool mIsPressed;

			private Color mBorderColor = SystemColors.ControlDark;	
			private Color mPressedTextColor = SystemColors.HighlightText;
			private Color mPressedFillColor = SystemColors.ControlDark;
			private Color mPressedBorderColor = SystemColors.ControlDarkDark;
			
			private string mCaption = string.Empty;

			/// <summary> Default constructor. </summary>
			public ButtonCell() 
			{
				mAppearance = BackgroundStyle.OneState;
				mFont = new Font(ResourceStrings.GetString(410322382),8, FontStyle.Regular);
				mCaptionAlignment = Alignment2.MiddleCenter;
				// (-1,-1) means the position is computed from the alignment.
				mCaptionPosition = new Point(-1,-1);
				mImageAlignment = Alignment2.MiddleCenter;
				mImagePosition = new Point(-1,-1);
				mImageAttributes = new ImageAttributes();
	
				// The starting transparent color equals CallList.TransparentColor, so no color key
				// is set until a different color is given.
				mTransparentColor = CallList.TransparentColor;
				mIsTransparent = false;
				mRelativeImagePos = false;
                SetFocused(true);
			}

			/// <summary> Copy constructor. </summary>
			public ButtonCell(ButtonCell button)
				:base(button)
			{
				// copy everything
				mAppearance = button.mAppearance;
				// A new Font is built from the source's name, size and style, so the copy does not
				// share the source's Font object.
				mFont = new Font(button.mFont.Name,button.mFont.Size,button.mFont.Style);
				mCaption = button.mCaption;
				
				mCaptionAlignment = button.mCaptionAlignment;
				mCaptionPosition = button.mCaptionPosition;
				mImageAlignment = button.mImageAlignment;
				mImagePosition = button.mImagePosition;
				mRelativeImagePos = button.mRelativeImagePos;
				// Image attributes are not copied. The copy's color key is set from its transparent
				// color below, and from its own image at paint time when color keying is on.
				mImageAttributes = new ImageAttributes();

				mBorderColor = button.mBorderColor;
				mPressedFillColor = button.mPressedFillColor;
				mPressedBorderColor = button.mPressedBorderColor;				
				mPressedTextColor = button.mPressedTextColor;

				mTransparentColor = button.mTransparentColor;
				if (mTransparentColor != CallList.TransparentColor)
					mImageAttributes.SetColorKey(mTransparentColor, mTransparentColor);
				mIsTransparent = button.mIsTransparent;
				mBorderWidth =  button.mBorderWidth;
				mIsPressed = button.mIsPressed;
				
				// The focus flag is copied from the source cell. The default constructor always
				// starts the cell focused.
				SetFocused(button.IsFocused());
			}

			/// <summary> Creates a clone </summary>
			public override CellBase Clone()
			{
				return new ButtonCell(this);
			}
        
			/// <summary> Draw the client area of the item </summary>
			protected override void PaintContent(Graphics grfx, Rectangle rect, object item)
			{		
				// Pressed colors take the place of the normal ones for both the fill and the
				// frame.
				Color fillColor = (IsPressed()? mPressedFillColor: GetBackColor());
				Color borderColor = (IsPressed()? mPressedBorderColor: mBorderColor);
				// DrawRectangle draws one pixel past Width and Height, so shrinking by one keeps
				// the frame inside the cell.
				rect.Width -= 1;
				rect.Height -= 1;

				// The content bounds reported to the host exclude the border. The rectangle is
				// restored right away, so the fill and frame still cover the whole cell.
				rect.Inflate(-mBorderWidth,-mBorderWidth);
				GetHost().SetContentBounds(rect);
				rect.Inflate(mBorderWidth,mBorderWidth);

				if(mAppearance == BackgroundStyle.OneState)
				{
					// CallList.TransparentColor means "draw nothing", so the fill or frame is
					// skipped.
					if(fillColor != CallList.TransparentColor)
					{
						grfx.FillRectangle(new SolidBrush(fillColor),rect);
					}
					if(borderColor != CallList.TransparentColor)
					{
						grfx.DrawRectangle(new Pen(borderColor),rect);
					}
				}
				else
				{
					// Any style other than OneState is drawn as a vertical gradient from the fill
					// color, with a one-pixel frame.
					DrawWine(grfx,rect,fillColor,borderColor);
				}

				DrawImage(grfx,rect);

				// The caption gets a 2-pixel margin inside the button. The image does not get this
				// margin.
				rect.Inflate(-2,-2);
				DrawCaption(grfx,rect);

			}

			/// <summary> Draw the frame of the item when it is not pressed </summary>
			protected override void PaintFocusRect(Graphics grfx, Rectangle rect)
			{	
				if( !this.IsPressed() )
				{
					// The frame is drawn one pixel inside the cell, and the width and height are
					// reduced by 3 so that DrawRectangle's extra pixel still stays inside on the
					// right and bottom.
					Rectangle insideRect = new Rectangle(rect.X+1,rect.Y+1,rect.Width-3,rect.Height-3);
					grfx.DrawRectangle(new Pen(mBorderColor),insideRect);
				}
			}


			private void DrawCaption(Graphics grfx, Rectangle rect)
			{
				// A null or empty caption, or a rectangle with no area, draws nothing.
				if (mCaption == null  || mCaption == string.Empty ||rect.Width <= 0 || rect.Height <= 0)
					return;

				SizeF strSize = grfx.MeasureString(mCaption, mFont);
	
				// One pixel is added to the measured width so that rounding down does not clip the
				// last glyph.
				RectangleF captionRect = CalculateObjectPosition(mCaptionPosition,mCaptionAlignment, (int)(strSize.Width + 1), (int)strSize.Height, rect);

				Color foreColor = (IsPressed() ? mPressedTextColor : base.GetForeColor());
				// A transparent fore color falls back to the grid's fore color.
				if (foreColor == Color.Transparent)
					foreColor = GetGrid().GetForeColor();

				// Clipping to rect keeps a long caption inside the button. The previous clip is
				// restored afterwards.
				Region oldClip = grfx.Clip;
				grfx.Clip = new Region(rect);
				grfx.DrawString(mCaption, mFont, new SolidBrush(foreColor), captionRect);
				grfx.Clip = oldClip;
			}

			private void DrawImage(Graphics grfx, Rectangle rect)
			{
				///////////////////////////////////////////////////////////////////
				// Now find and draw the image...
				

				Size imageSize;
				Image image = FindDefaultImage(grfx,out imageSize);
				

				// With no image for the current state in either resolution, nothing is drawn.
				if (image == null)
					return;

				if (mIsTransparent)
				{
					// The color key is read again from the image on every paint, so it follows
					// whichever image FindDefaultImage picks for the current state and dpi. It
					// replaces any key set through SetTransparentColor.
					Color colorKey = GetPixelFrom1x1Image(image);
					mImageAttributes.SetColorKey(colorKey, colorKey);
				}

				Region oldClip = grfx.Clip;
				grfx.Clip = new Region(rect);
				Rectangle destRect;

				if (! mRelativeImagePos)
				{
					RectangleF pos = CalculateObjectPosition(mImagePosition, mImageAlignment, imageSize.Width, imageSize.Height, rect);
				
					destRect = new Rectangle((int)pos.X, (int)pos.Y, (int)pos.Width, (int)pos.Height);

				}
				else
				{
					//draw the image in the client area
					destRect = rect;
				}

                grfx.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, mImageAttributes);
				
				grfx.Clip = oldClip;
			}



			private void DrawWine(Graphics graph, Rectangle rect, Color fillColor, Color borderColor)
			{
                DirectionalGradientPainter.DrawDirectionalGradient(graph,fillColor,rect,Renvaren.Controls.DetailView.FillDirection.Vertical);
				using (Pen pen = new Pen(borderColor))
				{
					// These lines are drawn one pixel outside rect on every side, around the
					// gradient rather than over it.
					graph.DrawLine(pen, rect.X, rect.Y - 1, rect.Right - 1 , rect.Y - 1);
					graph.DrawLine(pen, rect.X, rect.Bottom, rect.Right - 1, rect.Bottom);
					graph.DrawLine(pen, rect.X - 1, rect.Y, rect.X - 1, rect.Bottom - 1);
					graph.DrawLine(pen, rect.Right, rect.Y, rect.Right, rect.Bottom - 1);
				}
			}

			private RectangleF CalculateObjectPosition(  Point customPosition,
				Alignment2 alignment,
				float cx, 
				float cy,
				Rectangle inRect)
			{
				RectangleF textPos = new RectangleF(inRect.X,inRect.Y,cx,cy);

				// (-1,-1) means no custom offset. Any other value, even with one coordinate at -1,
				// is used as an offset from the rectangle's top-left corner.
				if(customPosition.X != -1 || customPosition.Y != -1)
				{
					//custom position
					textPos.X += customPosition.X;
					textPos.Y += customPosition.Y;
				}
				else
				{
					//predefined position
					switch(alignment)
					{
						case Alignment2.TopCenter:
							textPos.X += (inRect.Width - cx)/2;
							break;
						case Alignment2.TopRight:
							textPos.X += inRect.Width - cx;
							break;
						case Alignment2.MiddleLeft:							
							textPos.Y += (inRect.Height - cy)/2;
							break;
						case Alignment2.MiddleCenter:
							textPos.X += (inRect.Width - cx)/2;							
							textPos.Y += (inRect.Height - cy)/2;
							break;
						case Alignment2.MiddleRight:
							textPos.X += inRect.Width - cx;							
							textPos.Y += (inRect.Height - cy)/2;
							break;
						case Alignment2.BottomLeft:							
							textPos.Y += inRect.Height - cy;
							break;
						case Alignment2.BottomCenter:
							textPos.X += (inRect.Width - cx)/2;							
							textPos.Y += inRect.Height - cy;
							break;
						case Alignment2.BottomRight:
							textPos.X += inRect.Width - cx;							
							textPos.Y += inRect.Height - cy;
							break;
						// TopLeft and any unknown value keep the top-left corner.
						default:
							break;
					}
				}

				// A pressed button shifts its caption and image by one pixel down and to the
				// right, which gives a pushed-in look.
				if(IsPressed())
				{
					textPos.X += 1;
					textPos.Y += 1;
				}

				return textPos;
			}

			private Color GetPixelFrom1x1Image(Image image)
			{
				Color color;
				using (Bitmap bmp = new Bitmap(image))
				{
					color = bmp.GetPixel(0, 0); 
					bmp.Dispose();
				}
				return color;
			}

			private Image FindDefaultImage(Graphics grfx, out Size imageSize)
			{
				Image retVal = null;

				// 192 dpi is treated as the double-resolution screen. Any other dpi, including
				// values between 96 and 192, takes the normal-resolution branch.
				bool isTVGA = (grfx.DpiX == 192);
				SizeF scale = new SizeF(1,1);
				if(IsPressed())
				{
					if(isTVGA)
					{
						retVal = mHighlightPressedImage;
						if(retVal == null)
						{
							retVal = mDefaultPressedImage;
							// Only the normal image exists on a double-resolution screen, so its
							// layout size is doubled. A 16x16 image is laid out as 32x32.
							scale.Width *= 2;
							scale.Height *= 2;
						}
					}
					else
					{
						retVal = mDefaultPressedImage;
						if(retVal == null)
						{
							retVal = mHighlightPressedImage;
							// Only the high-dpi image exists on a normal screen, so its layout
							// size is halved. A 32x32 image is laid out as 16x16, and the (int)
							// cast drops odd halves, so 33 becomes 16.
							scale.Width *= 0.5f;
							scale.Height *= 0.5f;
						}
					}
				}
				else
				{
					if(isTVGA)
					{
						retVal = mHighlightDefaultImage;
						// The extra null check keeps scale at 1 when neither image is set,
						// although the size then becomes 0x0 anyway.
						if(retVal == null && mDefaultImage != null)
						{
							retVal = mDefaultImage;
							scale.Width *= 2;
							scale.Height *= 2;
						}
					}
					else
					{
						retVal =mDefaultImage;
						if(retVal == null && mHighlightDefaultImage != null)
						{
							retVal = mHighlightDefaultImage;
							scale.Width *= 0.5f;
							scale.Height *= 0.5f;
						}
					}
				}
				
				if(retVal != null)
				{
					// Only the layout size is scaled. DrawImage below still reads the full source
					// bitmap and stretches it into destRect.
					imageSize = new Size((int)(retVal.Width*scale.Width),(int)(retVal.Height*scale.Height));
				}
				else
				{
					imageSize = new Size(0,0);
				}
				return retVal;
			}
			
			
			/// <summary> Used internally to calculate the actual size of the item </summary>
			internal override void Scale(float factorX, float factorY) 
			{
				base.Scale( factorX,  factorY);
				
				// text position
				if(mCaptionPosition.X > 0)
				{
					mCaptionPosition.X = (int)(mCaptionPosition.X*factorX);
				}
				if(mCaptionPosition.Y > 0)
				{
					mCaptionPosition.Y = (int)(mCaptionPosition.Y*factorY);
				}

				// image position
				if(mImagePosition.X > 0)
				{
					mImagePosition.X = (int)(mImagePosition.X*factorX);
				}
				if(mImagePosition.Y > 0)
				{
					mImagePosition.Y = (int)(mImagePosition.Y*factorY);
				}

				// The border width is scaled by the horizontal factor alone. The (int) cast
				// truncates, so a width of 1 scaled by 1.5 stays 1 and by 0.5 becomes 0.
				mBorderWidth = (int)(mBorderWidth*factorX);

			}


			/// <summary>	Gets the background style of the button </summary>
			public BackgroundStyle GetBackgroundStyle() 
			{
				return mAppearance;
			}

			/// <summary>	Sets the background style of the button </summary>
			public void SetBackgroundStyle(BackgroundStyle value) 
			{
				mAppearance = value;
			}
	
			/// <summary> Determines whether to persist the background style. </summary>
			protected bool ShouldSerializeBackgroundStyle() 
			{
				return (mAppearance != BackgroundStyle.OneState);
			}
	
			/// <summary> Gets the caption. Default = string.Empty </summary>
			public string GetText() 
			{
				return mCaption;
			}

			/// <summary> Sets the caption. </summary>
			public void SetText(string value) 
			{
				// The change event fires only on a real change, so setting the same value does not
				// cause a repaint.
				if (mCaption != value)
				{
					mCaption = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Gets the Font. </summary>
			public Font GetFont() 
			{ 
				return mFont;
			}

			/// <summary> Sets the Font. </summary>
			public void SetFont(Font value) 
			{
				if (mFont != value)
				{
					mFont = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Gets the text alignment. </summary>
			public Alignment2 GetTextAlignment() 
			{ 
				return  mCaptionAlignment;
			}

			/// <summary> Sets the text alignment. </summary>
			public void SetTextAlignment(Alignment2 value) 
			{
				if (mCaptionAlignment != value)
				{
					mCaptionAlignment = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Returns true if the text alignment is not default... </summary>
			protected bool ShouldSerializeTextAlignment() 
			{
				return (mCaptionAlignment != Alignment2.MiddleCenter);
			}
	
			/// <summary> Gets the text position. Default = (-1,-1) (which mean that position is calculated using the text alignment). </summary>
			public Point GetTextOffset() 
			{ 
				return  mCaptionPosition;
			}

			/// <summary> Sets the text position. </summary>
			public void SetTextOffset(Point value) 
			{
				if (mCaptionPosition != value)
				{
					mCaptionPosition = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}

			/// <summary> Gets the border color of the button. </summary>
			public Color GetBorderColor() 
			{
				return mBorderColor;
			}

			/// <summary> 
			/// Sets the border color of the button.
			/// </summary>
			/// <remarks>
			/// If set to Color.Empty color is stored as SystemColors.ControlDark.
			/// </remarks>
			public void SetBorderColor(Color value) 
			{
				// Color.Empty is stored as the stated default, so the getter never returns Empty.
				if (value.IsEmpty)
					value = SystemColors.ControlDark;
				if (value != mBorderColor)
				{
					mBorderColor = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Gets the text color of the button in pressed state. </summary>
			public Color GetPressedTextColor()
			{
				return mPressedTextColor;
			}

			/// <summary> 
			/// Sets the text color of the button in pressed state.
			/// </summary>
			/// <remarks>
			/// If set to Color.Empty color is stored as SystemColors.Highlight.
			/// </remarks>
			public void SetPressedTextColor(Color value)
			{
				if (value.IsEmpty)
					value = SystemColors.Highlight;
				if (value != mPressedTextColor)
				{
					mPressedTextColor = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Gets the filling color of the button in pressed state. </summary>
			public Color GetPressedFillColor() 
			{
				return mPressedFillColor;
			}

			/// <summary> 
			/// Sets the filling color of the button in pressed state.
			/// </summary>
			/// <remarks>
			/// If set to Color.Empty color is stored as SystemColors.ControlDark.
			/// </remarks>
			public void SetPressedFillColor(Color value) 
			{
				if (value.IsEmpty)
					value = SystemColors.ControlDark;
				if (value != mPressedFillColor)
				{
					mPressedFillColor = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Gets the border color of the button in pressed state. </summary>
			public Color GetPressedBorderColor() 
			{
				return mPressedBorderColor;
			}

			/// <summary> 
			/// Sets the border color of the button in pressed state.
			/// </summary>
			/// <remarks>
			/// If set to Color.Empty color is stored as SystemColors.ControlDarkDark.
			/// </remarks>
			public void SetPressedBorderColor(Color value) 
			{
				if (value.IsEmpty)
					value = SystemColors.ControlDarkDark;
				if (value != mPressedBorderColor)
				{
					mPressedBorderColor = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary>	Gets the image of the button. </summary>
			public Image GetImage() 
			{
				return mDefaultImage;
			}

			/// <summary>	Sets the image of the button. </summary>
			public void SetImage(Image value) 
			{
				if (value != mDefaultImage)
				{
					mDefaultImage = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary>	Gets the high dpi image of the button. </summary>
			public Image GetHighDpiNormalImage() 
			{
				return mHighlightDefaultImage;
			}

			/// <summary>	Sets the high dpi image of the button. </summary>
			public void SetHighDpiNormalImage(Image value) 
			{
				if (value != mHighlightDefaultImage)
				{
					mHighlightDefaultImage = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary>	Gets the image of the pressed button. </summary>
			public Image GetPressedImage() 
			{
				return mDefaultPressedImage;
			}

			/// <summary>	Sets the image of the pressed button. </summary>
			public void SetPressedImage(Image value) 
			{
				if (value != mDefaultPressedImage)
				{
					mDefaultPressedImage = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary>	Gets the high dpi image of the pressed button. </summary>
			public Image GetHighDpiPressedImage() 
			{
				return mHighlightPressedImage;
			}

			/// <summary>	Sets the high dpi image of the pressed button. </summary>
			public void SetHighDpiPressedImage(Image value) 
			{
				if (value != mHighlightPressedImage)
				{
					mHighlightPressedImage = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}

			/// <summary> Gets the image alignment. </summary>
			public Alignment2 GetImageAlignment() 
			{ 
				return mImageAlignment;
			}

			/// <summary> Sets the image alignment. </summary>
			public void SetImageAlignment(Alignment2 value) 
			{
				if (mImageAlignment != value)
				{
					mImageAlignment = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Determines whether the image alignment should be persisted. </summary>
			protected bool ShouldSerializeImageAlignment() 
			{
				return (mImageAlignment != Alignment2.MiddleCenter);
			}
	
			/// <summary> Gets the image position. Default = (-1,-1) (which mean that position is calculated using the image alignment). </summary>
			public Point GetImageOffset() 
			{ 
				return  mImagePosition;
			}

			/// <summary> Sets the image position. </summary>
			public void SetImageOffset(Point value) 
			{
				if (mImagePosition != value)
				{
					mImagePosition = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Returns true if the image size is ignored and the image is drawn to fill whole client area. </summary>
			public bool GetStretchImage() 
			{ 
				return  mRelativeImagePos;
			}

			/// <summary> Set to true if the image size should be ignored and image should be drawn to fill whole client area. </summary>
			public void SetStretchImage(bool value) 
			{
				if (mRelativeImagePos != value)
				{
					mRelativeImagePos = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Returns true if the color of the image's top left pixel is used as transparent color. </summary>
			public bool GetUseColorKey() 
			{ 
				return  mIsTransparent;
			}

			/// <summary> Set to true if the color of the image's top left pixel should be used as transparent color. </summary>
			public void SetUseColorKey(bool value) 
			{
				if (mIsTransparent != value)
				{
					mIsTransparent = value;
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}

			/// <summary> Gets the TransparentColor. </summary>
			public Color GetTransparentColor() 
			{ 
				return mTransparentColor;
			}

			/// <summary> Sets the TransparentColor. </summary>
			public void SetTransparentColor(Color value) 
			{
				if (mTransparentColor != value)
				{
					// Color.Empty is stored as Color.Transparent.
					if (value.IsEmpty)
						value = Color.Transparent;
					mTransparentColor = value;
					// turn off the transparency - for preserving GDI+ speed
					mImageAttributes.ClearColorKey();
					// turn it back on
					if (mTransparentColor != CallList.TransparentColor)
						mImageAttributes.SetColorKey(mTransparentColor, mTransparentColor);
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}
	
			/// <summary> Gets the width of the border. </summary>
			public int GetBorderWidth() 
			{
				return mBorderWidth;
			}

			/// <summary> Sets the width of the border. </summary>
			public void SetBorderWidth(int value) 
			{
				if (mBorderWidth != value)
				{
					mBorderWidth = value;
					// A change in border width changes the content bounds, so the whole grid is
					// invalidated when a renderer is available.
					if(GetHost() != null && GetHost().GetRenderer() != null)
					{
						GetHost().GetRenderer().Invalidate(GetGrid());
					}
					RaiseChanged(this, ChangeKind.Repaint, null);
				}
			}

			/// <summary>	Returns true if the button is pressed.	</summary>
			internal bool IsPressed()
			{
				return  mIsPressed;
			}
	
			/// <summary>	Sets the pressed state of the button.	</summary>
			internal void SetPressed(bool pressed)
			{
				mIsPressed = pressed;
			}
		}


        internal sealed class SipPanel
        {
            #region DllImports

            [DllImport("coredll.dll", EntryPoint = "SipShowIM")]
            static extern void SipShowIM(uint canShow);

            #endregion

            bool showSip = true;

            public SipPanel()
            {
            }

            void ShowSip(bool sipState)
            {
                // SipShowIM receives 1 to show the input panel and 0 to hide it.
                SipShowIM(sipState ? (uint)1 : (uint)0);
            }

            public bool IsSipVisible()
            {
                return showSip;
            }

            public void SetSipVisible(bool value)
            {
                // The native call runs only when the value changes. The cached flag starts true
                // without reading the panel's real state.
                if (showSip != value)
                {
                    showSip = value;
                    ShowSip(showSip);
                }
            }
        }

        internal sealed class FullScreenController
        {
            Form lanmeniaForm;

            #region DllImports
            [DllImport("coredll.dll", EntryPoint = "GetFocus")] 
            public static extern IntPtr GetFocus();

            [DllImport("aygshell.dll", EntryPoint = "SHFullScreen")]
            private static extern int SHFullScreen(IntPtr hwndRequester, uint dwState);
            #endregion
        
            bool fullScreen = true;
            
            public FullScreenController(Form form)
            {
                lanmeniaForm = form;
            }

            public bool IsFullScreen()
            {
                return fullScreen;
            }

            public void SetFullScreen(bool value)
            {
                fullScreen = value;
                // Full screen hides the taskbar and its start icon (2 | 32); otherwise both show
                // (1 | 16). The call runs on every set, even when the value is unchanged.
                uint flags = (uint)(fullScreen ? 2 | 32 : 1 | 16);
                SHFullScreen(lanmeniaForm.Handle, flags);
            }
        }


        internal sealed class GradientSettings
        {
            private Color startColor;
            private Color endColor;
            private FillDirection fillDirection;
            private EventHandler PropertyChanged;

            public GradientSettings()
            {
                startColor = endColor = Color.White;
                fillDirection = FillDirection.Vertical;
            }

            public GradientSettings(Color startColor, Color endColor)
            {
                this.startColor = startColor;
                this.endColor = endColor;
                fillDirection = FillDirection.Vertical;
            }

            public GradientSettings(Color startColor, Color endColor, FillDirection fillDirection)
            {
                this.startColor = startColor;
                this.endColor = endColor;
                this.fillDirection = fillDirection;
            }

            /// <summary>
            /// Synchronized locks on this instance, so adding and removing handlers from several
            /// threads does not lose updates.
            /// </summary>
            [MethodImpl(MethodImplOptions.Synchronized)]
            public void AddChanged(EventHandler d)
            {
                PropertyChanged += d;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            public void RemoveChanged(EventHandler d)
            {
                PropertyChanged -= d;
            }

            public Color GetStartColor()
            {
                return startColor;
            }

            public void SetStartColor(Color value)
            {
                // Color.Empty is stored as white, the same as the default.
                if (value.IsEmpty)
                    value = Color.White;
                startColor = value;
                OnChanged(EventArgs.Empty);
            }

            protected bool ShouldSerializeStartColor()
            {
                // Colors are compared by ARGB value, so a named White and an equal unnamed color
                // both count as the default.
                return (startColor.ToArgb() != Color.White.ToArgb());
            }

            public Color GetEndColor()
            {
                return endColor;
            }

            public void SetEndColor(Color value)
            {
                if (value.IsEmpty)
                    value = Color.White;
                endColor = value;
                OnChanged(EventArgs.Empty);
            }

            protected bool ShouldSerializeEndColor()
            {
                return (endColor.ToArgb() != Color.White.ToArgb());
            }

            public FillDirection GetDirection()
            {
                return fillDirection;
            }

            public void SetDirection(FillDirection value)
            {
                fillDirection = value;
                OnChanged(EventArgs.Empty);
            }

            protected bool ShouldSerializeDirection()
            {
                return (fillDirection != FillDirection.Vertical);
            }

            protected void OnChanged(EventArgs e)
            {
                // The handler is checked first because invoking an empty delegate field would
                // throw.
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, e);
                }
            }
        }

    /// <summary>	Class providing the GradientFill Win32 API function.	</summary>
    internal sealed class NativeGradient
	{
		/// <summary> Gradient fills rectangles and triangles </summary>
		[DllImport("coredll.dll", EntryPoint = "GradientFill", SetLastError = true)]
		public static extern bool GradientFill(IntPtr hdc, GradientVertex[] vertices, uint numVertices, GradientTriangle[] mesh, uint numMesh, uint mode);

		public NativeGradient()
		{
		}
        
		///<summary>
		/// Struct contains vertex coordinates
		///</summary>
		public struct GradientVertex
		{
			/// <summary> The horizontal position of the vertex, in logical units. </summary>
			public int x;		

			/// <summary> The vertical position of the vertex, in logical units. </summary>
			public int y;		

			/// <summary> Representation of the intensity of a single color component of the vertex.  </summary>
			public ushort red;
			/// <summary> Representation of the intensity of a single color component of the vertex.  </summary>
			public ushort green;
			/// <summary> Representation of the intensity of a single color component of the vertex.  </summary>
			public ushort blue;
			/// <summary> Representation of the intensity of a single color component of the vertex.  </summary>
			public ushort alpha;

			/// <summary> Creates an instance of Gradient color info </summary>
			public GradientVertex(int x, int y, Color color)
				: this(x, y, color.R, color.G, color.B, color.A)
			{
			}

			/// <summary> Creates an instance of Gradient color info </summary>
			public GradientVertex(int x, int y,ushort red, ushort green, ushort blue, ushort alpha)
			{
				this.x = x;
				this.y = y;
				
				// GradientFill takes 16-bit colour channels, so each 8-bit component moves into
				// the high byte; for example, 0xFF becomes 0xFF00 and 0x80 becomes 0x8000.
				this.red = (ushort)(red << 8);
				this.green = (ushort)(green << 8);
				this.blue = (ushort)(blue << 8);
				this.alpha = (ushort)(alpha << 8);
			}
		}


		///<summary>
		/// Struct contains indexes to vertices 
		///</summary>
		public struct GradientTriangle
		{	
			/// <summary>  Index of the vertex</summary>
			public uint vertex1;
			/// <summary>  Index of the vertex</summary>
			public uint vertex2;

			/// <summary>  Struct that indexes gradient rectangle </summary>
			public GradientTriangle(uint upperLeft, uint lowerRight)
			{
				vertex1 = upperLeft;
				vertex2 = lowerRight;
			}

		}
	}

    /// <summary>	Draws gradient fills.	</summary>
    internal sealed class GradientRenderer
	{
		public GradientRenderer()
		{
		}

		static Hashtable solidBrushes = new Hashtable();

		///<summary>
		/// Gradient fills the rectangle
		///</summary>
		public static bool TryDrawGradient(Graphics graph, Rectangle rect, GradientSettings settings)
		{
			// Two vertices, top-left and bottom-right, define one gradient rectangle.
			NativeGradient.GradientVertex[] tVertex = new NativeGradient.GradientVertex[2];
			tVertex[0] = new NativeGradient.GradientVertex(rect.X, rect.Y, settings.GetStartColor());
			tVertex[1] = new NativeGradient.GradientVertex(rect.Right, rect.Bottom, settings.GetEndColor());
			NativeGradient.GradientTriangle[] tRectangles = new NativeGradient.GradientTriangle[1];
			tRectangles[0] = new NativeGradient.GradientTriangle(0, 1);

			IntPtr hdc = graph.GetHdc();
            bool retVal = false;

            try
            {
                // The last argument passes the FillDirection value straight through as the
                // GradientFill mode.
                retVal = NativeGradient.GradientFill(hdc, tVertex, (uint)tVertex.Length, tRectangles, (uint)tRectangles.Length, (uint)settings.GetDirection());
				// The device context must be released on every path, or later drawing through
				// graph would fail. The catch block releases it as well.
				graph.ReleaseHdc(hdc);
            }
            catch (System.Exception)
            {
				graph.ReleaseHdc(hdc);
		        //if it is not supported by OS
                if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE	)
                {
					graph.FillRectangle(GetSolidBrush(settings.GetStartColor()), rect);
					retVal = true;
                }
                else
                {
					try
					{
						// The name of the assembly to load contains this assembly's own version,
						// so both must have the same version number.
						Assembly myAssembly = Assembly.Load(ResourceStrings.GetString(410348593) + GetAssemblyVersion() + ResourceStrings.GetString(410346627));
						Type myType = myAssembly.GetType(ResourceStrings.GetString(410348549));
						MethodInfo myMethodInfo =
							myType.GetMethod(ResourceStrings.GetString(410347288),BindingFlags.Public | BindingFlags.Static,
							null, new Type[]{typeof(Graphics),
												typeof(Rectangle),
												typeof(GradientSettings)}, null);
						object[] parameters = 
							{ graph,
								rect,
								settings};
						myMethodInfo.Invoke(null , parameters);
					}
					catch (Exception)
					{
						graph.FillRectangle(GetSolidBrush(settings.GetStartColor()), rect);
					}
					finally
					{
						// The method reports success on this path even when the reflective call
						// and the flat fill both fall back.
						retVal = true;
					}
					
				}
            }
			return retVal;
		}

		private static string GetAssemblyVersion()
		{
			Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			AssemblyName name = myAssembly.GetName();
			return name.Version.ToString();
		}

		private static Brush GetSolidBrush(Color color)
		{
			// Brushes are cached per color and kept until DisposeBrushes runs. The Hashtable is
			// static and shared by all callers.
			if(solidBrushes[color] == null)
			{
				solidBrushes[color]= new SolidBrush(color);
			}
			return solidBrushes[color] as SolidBrush;
		}

		///<summary>
		///Disposes the cached brushes
		///</summary>
		public void DisposeBrushes()
		{
			if (solidBrushes != null)
			{
				foreach(SolidBrush brush in solidBrushes.Values)
				{
					brush.Dispose();
				}
				solidBrushes.Clear();
			}
		}

		/// <summary>
		/// The top half runs from a lightened to a darkened start color. The bottom half runs
		/// between two greyer shades. With odd heights, the last row stays unpainted.
		/// </summary>
		public static void DrawSplitGradient(Graphics graph, Color startColor, Rectangle rect)
		{
			Rectangle topRect = rect;
			topRect.Height = topRect.Height / 2;
			Rectangle bottomRect = topRect;
			bottomRect.Location = new Point(rect.X, rect.Y + rect.Height / 2);

			Color colorTop = LightenColor(startColor);
			Color colorBottom = DarkenColor(startColor);

			Color colorGreyTop = DimColor(startColor);
			Color colorGreyBottom = VeryDimColor(startColor);

			GradientSettings colorSetting = new GradientSettings(colorTop, colorBottom, FillDirection.Vertical);
			TryDrawGradient(graph, topRect, colorSetting);

			GradientSettings colorSettingGray = new GradientSettings(colorGreyTop, colorGreyBottom, FillDirection.Vertical);
			TryDrawGradient(graph, bottomRect, colorSettingGray);
		}

		private static Color VeryDimColor(Color color)
		{
			// Each channel is averaged with a fixed grey. For example, R 200 gives (101 + 200) / 2
			// = 150.
			int greyR = (int)((101.0 + color.R) / 2);
			int greyG = (int)((106.0 + color.G) / 2);
			int greyB = (int)((109.0 + color.B) / 2);
			// Alpha is not carried over, so the result is always opaque.
			Color greyColorBottom = Color.FromArgb(greyR, greyG, greyB);
			return greyColorBottom;
		}

		private static Color DimColor(Color color)
		{
			// Each channel is halved and rounded down, so 255 gives 127.
			int greyR = (int)(color.R / 2.0);
			int greyG = (int)(color.G / 2.0);
			int greyB = (int)(color.B / 2.0);
			Color greyColorBottom = Color.FromArgb(greyR, greyG, greyB);
			return greyColorBottom;
		}

		private static Color DarkenColor(Color color)
		{
			// Each channel is averaged with 67, so 255 gives 161 and 0 gives 33.
			int greyR = (int)((67.0 + color.R) / 2);
			int greyG = (int)((67.0 + color.G) / 2);
			int greyB = (int)((67.0 + color.B) / 2);
			Color greyColorTop = Color.FromArgb(greyR, greyG, greyB);
			return greyColorTop;
		}

		private static Color LightenColor(Color color)
		{
			// Each channel is averaged with 222, so 0 gives 111 and 255 gives 238.
			int greyR = (int)((222.0 + color.R) / 2);
			int greyG = (int)((222.0 + color.G) / 2);
			int greyB = (int)((222.0 + color.B) / 2);
			Color greyColorTop = Color.FromArgb(greyR, greyG, greyB);
			return greyColorTop;
		}

		internal static Color Whiten(Color color)
		{
			// Each channel is averaged with white, so 0 gives 127.
			int greyR = (int)((255.0 + color.R) / 2);
			int greyG = (int)((255.0 + color.G) / 2);
			int greyB = (int)((255.0 + color.B) / 2);
			Color greyColorTop = Color.FromArgb(greyR, greyG, greyB);
			return greyColorTop;
		}

		internal static Color Darken(Color color)
		{
			int greyR = (int)(color.R / 2.0);
			int greyG = (int)(color.G / 2.0);
			int greyB = (int)(color.B / 2.0);
			Color greyColorBottom = Color.FromArgb(greyR, greyG, greyB);
			return greyColorBottom;
		}

	}
