using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

using App.Components;
using Theme;



namespace Dialogs
{
	/// <summary>
	/// Button that shows an icon next to a title.
	/// </summary>
	public class IconTextButton : GradientButton
	{
		/// <summary>
		/// Width of the gap kept between the button edge and the icon, before IconPadding is added.
		/// </summary>
		private const int EdgeMargin = 6;

		private TextLabel titleLabel;
		private PictureBox iconBox;
		private ImageList imageList;
		private PictureBox arrowBox;

		/// <summary>
		/// Initializes a new instance of the <see cref="IconTextButton" /> class.
		/// </summary>
		public IconTextButton()
		{
			InitializeComponent();
		}

		private void HandleEnabledChanged(object sender, EventArgs e)
		{
			UpdateIconImage();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Resize" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnResize(EventArgs e)
		{
			UpdateLayout();
			base.OnResize(e);
		}

		/// <summary>
		/// Updates the title color when the hover state changes.
		/// </summary>
		/// <param name="isHovered">if set to <c>true</c> the mouse is over the button.</param>
		protected override void OnHoverChanged(bool isHovered)
		{
			UpdateTitleColor();
			base.OnHoverChanged(isHovered);
		}

		/// <summary>
		/// Places the icon and title for the current ImageAlign. It is called from OnResize and
		/// from the setters that change the title, icon, arrow, alignment, padding or size.
		/// </summary>
		private void UpdateLayout()
		{
			// Resize and the property setters can run before InitializeComponent has created the
			// child controls.
			if (this.iconBox == null || this.titleLabel == null)
			{
				return;
			}

			// Suspended so the several position changes below lay out once. The finally block
			// resumes layout even if a step throws.
			this.SuspendLayout();
			try
			{
				iconBox.Width = this.iconSize;
				iconBox.Height = this.iconSize;
				switch (this.imageAlign)
				{
					// left
					case ButtonStyle.Left:
						{
							// With the defaults (padding 4, icon 20, height 28): icon left = 6 + 4
							// = 10, icon top = 14 - 10 = 4, title left = 10 + 20 + 4 = 34. These
							// match the designer locations.
							this.iconBox.Left = 6 + this.iconPadding;
							this.iconBox.Top = (this.ClientSize.Height / 2) - (iconBox.Height / 2);
							this.titleLabel.Left = this.iconBox.Left + this.iconBox.Width + this.iconPadding;
							// Rounding half the height up moves an odd-height title one pixel
							// higher. A 17 px label gives 14 - ceil(8.5) = 5.
							this.titleLabel.Top = (this.ClientSize.Height / 2) - (int)System.Math.Ceiling(((float)titleLabel.Height / 2));
							if (this.iconBox.Image == null)
							{
								// Without an image the title takes the icon's place.
								this.titleLabel.Left -= this.iconBox.Width + this.iconPadding;
							}
						}
						break;

					// Right
					case ButtonStyle.Right:
						{
							// This mirrors the left layout from the right edge. A 97 px wide
							// button gives 97 - 6 - 4 - 20 = 67, and the title ends one padding
							// before that.
							this.iconBox.Left = this.ClientSize.Width - 6 - this.iconPadding - this.iconSize;
							this.iconBox.Top = (this.ClientSize.Height / 2) - (iconBox.Height / 2);
							this.titleLabel.Left = this.iconBox.Left - this.iconPadding - this.titleLabel.Width;
							this.titleLabel.Top = (this.ClientSize.Height / 2) - (int)System.Math.Ceiling(((float)titleLabel.Height / 2));
							if (this.iconBox.Image == null)
							{
								// Without an image the title takes the icon's place.
								this.titleLabel.Left += this.iconBox.Width + this.iconPadding;
							}
						}
						break;

					// Top
					case ButtonStyle.Top:
						{
							this.iconBox.Left = (this.ClientSize.Width / 2) - (this.iconBox.Width / 2);
							this.iconBox.Top = 6 + this.iconPadding;
							// Only this layout changes TextAlign. Switching back to Left or Right
							// leaves it at TopCenter.
							this.titleLabel.TextAlign = ContentAlignment.TopCenter;
							this.titleLabel.Left = (this.ClientSize.Width / 2) - (this.titleLabel.Width / 2);
							this.titleLabel.Top = this.iconBox.Top + this.iconSize + this.iconPadding;
							if (this.iconBox.Image == null)
							{
								// Without an image the title takes the icon's place.
								this.titleLabel.Top -= this.iconBox.Height + this.iconPadding;
							}
						}
						break;
				}
			}
			finally
			{
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// The grey copy is always built from originalIcon, not from the image currently shown, so
		/// toggling Enabled never greys an already grey image.
		/// </summary>
		private void UpdateIconImage()
		{
			if (this.UseDisabledImage && this.originalIcon != null)
			{
				this.iconBox.Image = this.Enabled ? this.originalIcon : ToolStripRenderer.CreateDisabledImage(this.originalIcon);
			}
		}

		/// <summary>
		/// Updates the title color when the checked state is set.
		/// </summary>
		/// <param name="isCheckedNow">if set to <c>true</c> the button is now checked.</param>
		/// <param name="changed">if set to <c>true</c> the checked state changed.</param>
		protected override void OnCheckedChanged(bool isCheckedNow, bool changed)
		{
			UpdateTitleColor();
			base.OnCheckedChanged(isCheckedNow, changed);
		}

		/// <summary>
		/// The checked state takes precedence over hover. Hover uses DisabledColor, as the
		/// property's own summary says.
		/// </summary>
		private void UpdateTitleColor()
		{
			if (this.IsCheckedState())
			{
				// In the checked state the title uses EnabledColor.
				this.titleLabel.ForeColor = this.enabledColor;
			}
			else if (this.IsHoveredState())
			{
				this.titleLabel.ForeColor = this.disabledColor;
			}
			else
			{
				this.titleLabel.ForeColor = this.defaultColor;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the System.Windows.Forms.Control and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if ((disposing) && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.titleLabel = new TextLabel();
			this.imageList = new ImageList(this.components);
			this.arrowBox = new PictureBox();
			this.iconBox = new PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.arrowBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.BackColor = Color.Transparent;
			this.titleLabel.ForeColor = Color.Black;
			this.titleLabel.Location = new System.Drawing.Point(34, 4);
			this.titleLabel.Name = App2.ResourceStrings.apki();
			this.titleLabel.Size = new System.Drawing.Size(32, 17);
			this.titleLabel.TabIndex = 5;
			this.titleLabel.Text = App2.ResourceStrings.ajna();
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.FromArgb(64, 255, 64);
			// 
			// arrowBox
			// 
			this.arrowBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.arrowBox.BackColor = Color.Transparent;
			this.arrowBox.Image = ((System.Drawing.Image)(ImageResources.Bitmap17()));
			this.arrowBox.Location = new System.Drawing.Point(80, 10);
			this.arrowBox.Name = App2.ResourceStrings.apvm();
			this.arrowBox.Size = new System.Drawing.Size(12, 12);
			this.arrowBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.arrowBox.TabIndex = 6;
			this.arrowBox.TabStop = false;
			this.arrowBox.Visible = false;
			// 
			// iconBox
			// 
			this.iconBox.BackColor = Color.Transparent;
			this.iconBox.Location = new System.Drawing.Point(10, 4);
			this.iconBox.Name = App2.ResourceStrings.apkn();
			this.iconBox.Size = new System.Drawing.Size(20, 20);
			this.iconBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.iconBox.TabIndex = 4;
			this.iconBox.TabStop = false;
			// 
			// Controls
			// 
			this.Controls.Add(this.arrowBox);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.iconBox);
			this.Font = new System.Drawing.Font(App2.ResourceStrings.afff(), 9.75F);
			this.Name = App2.ResourceStrings.apvn();
			this.Size = new System.Drawing.Size(97, 28);
			((System.ComponentModel.ISupportInitialize)(this.arrowBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			this.EnabledChanged += new System.EventHandler(this.HandleEnabledChanged);
		}
		#region Properties


		/// <summary>
		/// Gets or sets the font of the text displayed by the control.
		/// </summary>
		/// <value></value>
		/// <returns>The <see cref="T:System.Drawing.Font"/> to apply to the text displayed by the control.</returns>
		[DefaultValue(typeof(Font), "Segoe UI, 9.75pt")]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
			}
		}

		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				// This is overwritten by the next hover, visual-state or checked change, which
				// recolours the title through UpdateTitleColor.
				this.titleLabel.ForeColor = value;
				base.ForeColor = value;
			}
		}

		private ButtonStyle imageAlign = ButtonStyle.Left;
		private int iconPadding = 4;
		private int iconSize = 20;
		private Color enabledColor = System.Drawing.Color.Black;
		private Color defaultColor = System.Drawing.Color.Black;
		private Color disabledColor = System.Drawing.Color.Black;
		private Image originalIcon = null;
		private bool useDisabledImage = false;
		private IContainer components = null;
		/// <summary>
		/// Gets or sets the title color in the checked state.
		/// </summary>
		/// <value>The title color.</value>
		[Category("Gecko"), DefaultValue("Black")]
		public Color EnabledColor
		{
			get
			{
				return this.enabledColor;
			}
			set
			{
				this.enabledColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the title color in the hovered state.
		/// </summary>
		/// <value>The title color.</value>
		[Category("Gecko"), DefaultValue(typeof(Color), "Black")]
		public virtual Color DisabledColor
		{
			get
			{
				return this.disabledColor;
			}
			set
			{
				this.disabledColor = value;
			}
		}


		[Category("Gecko"), Description("The title."), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(UITypeEditor))]
		[DefaultValue("Title")]
		public string Title
		{
			get
			{
				return this.titleLabel.Text;
			}
			set
			{
				this.titleLabel.Text = value;
				this.UpdateLayout();
			}
		}

		[Category("Gecko"), Description("The IconPicureBox.")]
		public PictureBox IconBox
		{
			get
			{
				return this.iconBox;
			}
		}

		[Category("Gecko"), Description("The icon.")]
		public Image Icon
		{
			get
			{
				return this.iconBox.Image;
			}
			set
			{
				// The unaltered image is kept so UpdateIconImage can derive the disabled look from
				// it later.
				this.originalIcon = value;
				// The icon is shown as given even when the button is already disabled. It is only
				// greyed on the next EnabledChanged or UseDisabledImage change.
				this.iconBox.Image = value;
				this.UpdateLayout();
			}
		}

		[Category("Gecko"), Description("Whether or not the text is underlined"), DefaultValue(false)]
		public bool UnderlineText
		{
			get
			{
				return this.titleLabel.Font.Underline;
			}
			set
			{
				// The new font carries only Regular or Underline, so any other style on the old
				// font, such as bold, is replaced.
				Font fontOld = this.titleLabel.Font;
				Font fontNew = null;

				if (!value)
				{
					fontNew = new Font(fontOld, FontStyle.Regular);
				}
				else
				{
					fontNew = new Font(fontOld, FontStyle.Underline);
				}

				this.titleLabel.Font = fontNew;
			}
		}

		[Category("Gecko"), Description("Whether or not to show the arrow icon"), DefaultValue(false)]
		public bool ArrowVisible
		{
			get
			{
				return this.arrowBox.Visible;
			}
			set
			{
				this.arrowBox.Visible = value;
				this.UpdateLayout();
			}
		}

		[Category("Gecko"), Description("The orientation of the image to the text"), DefaultValue(ButtonStyle.Left)]
		public ButtonStyle ImageAlign
		{
			get
			{
				return this.imageAlign;
			}
			set
			{
				this.imageAlign = value;
				this.UpdateLayout();
			}
		}

		[Category("Gecko"), Description("Padding between the image and the outside of the control and text."), DefaultValue(4)]
		public int IconPadding
		{
			get
			{
				return this.iconPadding;
			}
			set
			{
				this.iconPadding = value;
				this.UpdateLayout();
			}
		}

		[Category("Gecko"), Description("The size of the image in pixels."), DefaultValue(20)]
		public int IconSize
		{
			get
			{
				return this.iconSize;
			}
			set
			{
				this.iconSize = value;
				this.UpdateLayout();
			}
		}

		[Category("Gecko"), Description("Use an disabled image when button is disabled."), DefaultValue(false)]
		public bool UseDisabledImage
		{
			get
			{
				return this.useDisabledImage;
			}
			set
			{
				this.useDisabledImage = value;
				this.UpdateIconImage();
			}
		}

		#endregion

	}
}
