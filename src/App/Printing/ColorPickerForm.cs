/*
 * A dialog for editing a gradient fill. It shows a preview over a checkerboard, an angle spinner,
 * and the stop editor gradientEditor. The caller builds it with a base color and an alpha flag,
 * then assigns Gradient before showing it, and the form edits that object in place. Selecting a
 * marker in the editor stores it in selectedMarker, and the color button, alpha track bar and
 * position spinner write back to that marker. Dragging on the preview rotates the angle by how far
 * the pointer turns around the preview center.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App2;
using Theme;

namespace App.Printing
{
	internal class ColorPickerForm : Form
	{
		/// <summary>
		/// m sets whether the alpha track bar and its labels are shown and whether stop alpha is
		/// kept. c becomes the color that seeds an empty gradient. KeyPreview lets the form see
		/// Delete before child controls do.
		/// </summary>
		internal ColorPickerForm(Color c, bool m)
		{
			this.colorDialog = new ColorDialog();
			this.InitializeComponent();
			this.allowAlpha = m;
			this.alphaTrackBar.Value = 255;
			this.alphaTrackBar.Visible = m;
			this.alphaLowLabel.Visible = m;
			this.alphaHighLabel.Visible = m;
			bool flag2 = !m;
			if (flag2)
			{
				this.baseColor = Color.White;
			}
			base.AutoScaleMode = AutoScaleMode.None;
			this.toolTip = new ToolTip(this.components);
			this.toolTip.SetToolTip(this.previewPicture, ResourceStrings.aisi());
			this.toolTip.SetToolTip(this.alphaTrackBar, ResourceStrings.aisj());
			this.toolTip.SetToolTip(this.colorButton, ResourceStrings.aisk());
			this.toolTip.SetToolTip(this.gradientEditor, ResourceStrings.aisl());
			this.KeyPreview = true;
			this.baseColor = c;
		}

		/// <summary>
		/// The setter keeps the caller's object, not a copy. An empty stop list gets two stops of
		/// baseColor, at 0 and 1. Without alpha, every translucent stop is forced opaque, so
		/// ARGB(128, r, g, b) becomes ARGB(255, r, g, b).
		/// </summary>
		public GradientFill Gradient
		{
			get
			{
				return this.gradient;
			}
			set
			{
				this.gradient = value;
				bool flag = this.gradient.Stops.Count == 0;
				if (flag)
				{
					ColorStop item = new ColorStop(this.baseColor, 0f);
					this.gradient.Stops.Add(item);
					item = new ColorStop(this.baseColor, 1f);
					this.gradient.Stops.Add(item);
				}
				this.gradientEditor.method_7(value);
				bool flag2 = this.allowAlpha;
				if (!flag2)
				{
					foreach (ColorStop current in this.gradient.Stops)
					{
						Color color = current.Color();
						bool flag3 = color.A < 255;
						if (flag3)
						{
							current.SetColor(Color.FromArgb(255, current.Color()));
						}
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			bool flag = disposing && this.components != null;
			if (flag)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Control layout. The stop panel starts disabled until a marker is selected. The angle
		/// spinner steps by 10 up to 360, and the alpha bar spans 0–255 with a tick every 51.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			GradientFill gradientFill = new GradientFill();
			this.positionLabel = new System.Windows.Forms.Label();
			this.angleLabel = new System.Windows.Forms.Label();
			this.colorLabel = new System.Windows.Forms.Label();
			this.alphaLowLabel = new System.Windows.Forms.Label();
			this.alphaHighLabel = new System.Windows.Forms.Label();
			this.previewPicture = new InitializablePictureBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.gradientGroupBox = new System.Windows.Forms.GroupBox();
			this.stopPanel = new System.Windows.Forms.Panel();
			this.alphaTrackBar = new System.Windows.Forms.TrackBar();
			this.colorButton = new System.Windows.Forms.Button();
			this.positionUpDown = new System.Windows.Forms.NumericUpDown();
			this.gradientEditor = new qi();
			this.angleGroupBox = new System.Windows.Forms.GroupBox();
			this.angleUpDown = new DecimalUpDown();
			((ISupportInitialize)this.previewPicture).BeginInit();
			this.gradientGroupBox.SuspendLayout();
			this.stopPanel.SuspendLayout();
			((ISupportInitialize)this.alphaTrackBar).BeginInit();
			((ISupportInitialize)this.positionUpDown).BeginInit();
			this.angleGroupBox.SuspendLayout();
			((ISupportInitialize)this.angleUpDown).BeginInit();
			this.SuspendLayout();
			this.positionLabel.AutoSize = true;
			this.positionLabel.Location = new Point(3, 4);
			this.positionLabel.Name = ResourceStrings.afok();
			this.positionLabel.Size = new Size(58, 13);
			this.positionLabel.TabIndex = 5;
			this.positionLabel.Text = ResourceStrings.aism();
			this.angleLabel.AutoSize = true;
			this.angleLabel.Location = new Point(8, 21);
			this.angleLabel.Name = ResourceStrings.aisn();
			this.angleLabel.Size = new Size(78, 13);
			this.angleLabel.TabIndex = 7;
			this.angleLabel.Text = ResourceStrings.aiso();
			this.colorLabel.AutoSize = true;
			this.colorLabel.Location = new Point(3, 28);
			this.colorLabel.Name = ResourceStrings.afnf();
			this.colorLabel.Size = new Size(31, 13);
			this.colorLabel.TabIndex = 7;
			this.colorLabel.Text = ResourceStrings.aiqz();
			this.alphaLowLabel.AutoSize = true;
			this.alphaLowLabel.Location = new Point(106, 48);
			this.alphaLowLabel.Name = ResourceStrings.afhg();
			this.alphaLowLabel.Size = new Size(64, 13);
			this.alphaLowLabel.TabIndex = 12;
			this.alphaLowLabel.Text = ResourceStrings.aisp();
			this.alphaLowLabel.TextAlign = ContentAlignment.TopCenter;
			this.alphaHighLabel.AutoSize = true;
			this.alphaHighLabel.Location = new Point(233, 48);
			this.alphaHighLabel.Name = ResourceStrings.afni();
			this.alphaHighLabel.Size = new Size(45, 13);
			this.alphaHighLabel.TabIndex = 13;
			this.alphaHighLabel.Text = ResourceStrings.aisq();
			this.alphaHighLabel.TextAlign = ContentAlignment.TopCenter;
			this.previewPicture.Anchor = (AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top);
			this.previewPicture.BorderStyle = BorderStyle.FixedSingle;
			this.previewPicture.Location = new Point(12, 12);
			this.previewPicture.Name = ResourceStrings.afhi();
			this.previewPicture.Size = new Size(309, 197);
			this.previewPicture.TabIndex = 0;
			this.previewPicture.TabStop = false;
			this.previewPicture.MouseDown += new MouseEventHandler(this.previewPicture_MouseDown);
			this.previewPicture.MouseMove += new MouseEventHandler(this.previewPicture_MouseMove);
			this.previewPicture.Paint += new PaintEventHandler(this.previewPicture_Paint);
			this.previewPicture.MouseUp += new MouseEventHandler(this.previewPicture_MouseUp);
			this.previewPicture.MouseEnter += new EventHandler(this.previewPicture_MouseEnter);
			this.okButton.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(163, 418);
			this.okButton.Name = ResourceStrings.aisr();
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = ResourceStrings.aiss();
			this.cancelButton.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(244, 418);
			this.cancelButton.Name = ResourceStrings.aist();
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = ResourceStrings.aguu();
			this.gradientGroupBox.Anchor = (AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom);
			this.gradientGroupBox.Controls.Add(this.stopPanel);
			this.gradientGroupBox.Controls.Add(this.gradientEditor);
			this.gradientGroupBox.Location = new Point(12, 266);
			this.gradientGroupBox.Name = ResourceStrings.aisu();
			this.gradientGroupBox.Size = new Size(309, 146);
			this.gradientGroupBox.TabIndex = 6;
			this.gradientGroupBox.TabStop = false;
			this.gradientGroupBox.Text = ResourceStrings.aisv();
			this.gradientGroupBox.Enter += new EventHandler(this.gradientGroupBox_Enter);
			this.stopPanel.Controls.Add(this.alphaHighLabel);
			this.stopPanel.Controls.Add(this.alphaLowLabel);
			this.stopPanel.Controls.Add(this.alphaTrackBar);
			this.stopPanel.Controls.Add(this.colorButton);
			this.stopPanel.Controls.Add(this.positionUpDown);
			this.stopPanel.Controls.Add(this.positionLabel);
			this.stopPanel.Controls.Add(this.colorLabel);
			this.stopPanel.Enabled = false;
			this.stopPanel.Location = new Point(5, 71);
			this.stopPanel.Name = ResourceStrings.aisw();
			this.stopPanel.Size = new Size(296, 70);
			this.stopPanel.TabIndex = 5;
			this.alphaTrackBar.AutoSize = false;
			this.alphaTrackBar.LargeChange = 51;
			this.alphaTrackBar.Location = new Point(130, 20);
			this.alphaTrackBar.Maximum = 255;
			this.alphaTrackBar.Name = ResourceStrings.aisx();
			this.alphaTrackBar.Size = new Size(133, 28);
			this.alphaTrackBar.TabIndex = 11;
			this.alphaTrackBar.TickFrequency = 51;
			this.alphaTrackBar.Value = 255;
			this.alphaTrackBar.ValueChanged += new EventHandler(this.alphaTrackBar_ValueChanged);
			this.colorButton.FlatStyle = FlatStyle.Flat;
			this.colorButton.Location = new Point(47, 28);
			this.colorButton.Name = ResourceStrings.aisy();
			this.colorButton.Size = new Size(43, 23);
			this.colorButton.TabIndex = 10;
			this.colorButton.Click += new EventHandler(this.colorButton_Click);
			this.positionUpDown.Location = new Point(63, 2);
			this.positionUpDown.Name = ResourceStrings.aisz();
			this.positionUpDown.Size = new Size(41, 20);
			this.positionUpDown.TabIndex = 8;
			this.positionUpDown.ValueChanged += new EventHandler(this.positionUpDown_ValueChanged);
			gradientFill.Angle = 0f;
			gradientFill.Stops.AddRange(new ColorStop[]
			{
				new ColorStop(Color.White, 0f),
				new ColorStop(Color.White, 1f)
			});
			this.gradientEditor.method_7(gradientFill);
			this.gradientEditor.Location = new Point(6, 19);
			this.gradientEditor.Name = ResourceStrings.aita();
			this.gradientEditor.Size = new Size(295, 53);
			this.gradientEditor.TabIndex = 0;
			this.gradientEditor.method_0(new EventHandler(this.gradientEditor_SelectionChanged));
			this.gradientEditor.method_4(new EventHandler(this.gradientEditor_MarkerMoved));
			this.gradientEditor.method_2(new EventHandler(this.gradientEditor_MarkerActivated));
			this.angleGroupBox.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.angleGroupBox.Controls.Add(this.angleLabel);
			this.angleGroupBox.Controls.Add(this.angleUpDown);
			this.angleGroupBox.Location = new Point(12, 215);
			this.angleGroupBox.Name = ResourceStrings.afnu();
			this.angleGroupBox.Size = new Size(309, 45);
			this.angleGroupBox.TabIndex = 7;
			this.angleGroupBox.TabStop = false;
			this.angleGroupBox.Text = ResourceStrings.aitb();
			this.angleUpDown.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.angleUpDown.SetIncrement(new decimal(new int[]
			{
				10,
				0,
				0,
				0
			}));
			this.angleUpDown.Location = new Point(92, 19);
			this.angleUpDown.SetMaximum(new decimal(new int[]
			{
				360,
				0,
				0,
				0
			}));
			this.angleUpDown.Name = ResourceStrings.aitc();
			this.angleUpDown.Size = new Size(60, 20);
			this.angleUpDown.TabIndex = 6;
			this.angleUpDown.TextAlign = (HorizontalAlignment.Right);
			this.angleUpDown.SetValue(new decimal(new int[]
			{
				90,
				0,
				0,
				0
			}));
			this.angleUpDown.AddValueChanged(new EventHandler(this.angleUpDown_ValueChanged));
			base.ClientSize = new Size(333, 450);
			base.ControlBox = false;
			base.Controls.Add(this.angleGroupBox);
			base.Controls.Add(this.gradientGroupBox);
			base.Controls.Add(this.cancelButton);
			base.Controls.Add(this.okButton);
			base.Controls.Add(this.previewPicture);
			base.FormBorderStyle = (FormBorderStyle.FixedDialog);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = ResourceStrings.aitd();
			base.SizeGripStyle = (SizeGripStyle.Hide);
			base.Text = ResourceStrings.aite();
			base.KeyPress += new KeyPressEventHandler(this.ColorPickerForm_KeyPress);
			base.KeyDown += new KeyEventHandler(this.ColorPickerForm_KeyDown);
			base.Load += new EventHandler(this.ColorPickerForm_Load);
			((ISupportInitialize)this.previewPicture).EndInit();
			this.gradientGroupBox.ResumeLayout(false);
			this.stopPanel.ResumeLayout(false);
			this.stopPanel.PerformLayout();
			((ISupportInitialize)this.alphaTrackBar).EndInit();
			((ISupportInitialize)this.positionUpDown).EndInit();
			this.angleGroupBox.ResumeLayout(false);
			this.angleGroupBox.PerformLayout();
			((ISupportInitialize)this.angleUpDown).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// The checkerboard is drawn first so translucent stops show through. A brush that is a
		/// fully transparent solid color is skipped, and the brush is disposed even if filling
		/// throws.
		/// </summary>
		private void previewPicture_Paint(object sender, PaintEventArgs e)
		{
			using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightGray))
			{
				e.Graphics.FillRectangle(hatchBrush, this.previewPicture.ClientRectangle);
			}
			bool flag = this.gradient == null;
			if (!flag)
			{
				Brush brush = this.gradient.CreateBrush(this.previewPicture.ClientRectangle, Color.White);
				try
				{
					bool flag2 = !(brush is SolidBrush) || !((brush as SolidBrush).Color == Color.Transparent);
					if (flag2)
					{
						e.Graphics.FillRectangle(brush, e.ClipRectangle);
					}
				}
				finally
				{
					brush.Dispose();
				}
			}
		}

		/// <summary>
		/// Reads gradient.Angle, so Gradient must be assigned before the form loads.
		/// </summary>
		private void ColorPickerForm_Load(object sender, EventArgs e)
		{
			this.angleUpDown.SetValue((decimal)this.gradient.Angle);
		}

		private void angleUpDown_ValueChanged(object sender, EventArgs e)
		{
			this.gradient.Angle = (float)this.angleUpDown.GetValue();
			this.previewPicture.Invalidate();
		}

		/// <summary>
		/// selectedMarker is cleared first so that setting the alpha and position controls below
		/// does not fire handlers that write onto the previous marker. Position is shown in
		/// percent, truncated: 0.456 shows as 45. A sender that is not a ColorMarker means nothing
		/// is selected.
		/// </summary>
		private void gradientEditor_SelectionChanged(object sender, EventArgs e)
		{
			this.selectedMarker = null;
			ColorMarker marker = sender as ColorMarker;
			bool flag = marker != null;
			if (flag)
			{
				this.colorButton.BackColor = Color.FromArgb(255, marker.GetColor());
				this.colorDialog.Color = marker.GetColor();
				bool flag2 = this.allowAlpha;
				if (flag2)
				{
					this.alphaTrackBar.Value = (int)marker.GetColor().A;
				}
				this.positionUpDown.Enabled = marker.isHighlighted;
				this.positionUpDown.Value = (decimal)(int)(marker.GetValue() * 100f);
				this.stopPanel.Enabled = true;
				this.selectedMarker = marker;
			}
			else
			{
				this.stopPanel.Enabled = false;
				this.colorButton.BackColor = Color.Transparent;
				this.selectedMarker = null;
			}
		}

		/// <summary>
		/// Keeps the spinner in step with a dragged marker: 0.25 shows as 25.
		/// </summary>
		private void gradientEditor_MarkerMoved(object sender, EventArgs e)
		{
			this.previewPicture.Invalidate();
			bool flag = this.selectedMarker != null;
			if (flag)
			{
				this.positionUpDown.Value = (decimal)(this.selectedMarker.GetValue() * 100f);
			}
		}

		private void colorButton_Click(object sender, EventArgs e)
		{
			bool flag = this.colorDialog.ShowDialog() == DialogResult.OK;
			if (flag)
			{
				this.colorButton.BackColor = this.colorDialog.Color;
				bool flag2 = this.selectedMarker != null;
				if (flag2)
				{
					this.ApplyToSelectedMarker();
				}
			}
		}

		/// <summary>
		/// Joins the dialog's RGB with the track bar alpha, or with 255 when alpha is off. Only a
		/// highlighted marker takes the spinner position, where 45 becomes 0.45.
		/// </summary>
		private void ApplyToSelectedMarker()
		{
			Color color = this.colorDialog.Color;
			int num = 255;
			bool flag = this.allowAlpha;
			if (flag)
			{
				num = this.alphaTrackBar.Value;
			}
			this.selectedMarker.SetColor(Color.FromArgb(num, color));
			bool isHighlighted = this.selectedMarker.isHighlighted;
			if (isHighlighted)
			{
				this.selectedMarker.SetValue((float)this.positionUpDown.Value / 100f);
			}
			this.previewPicture.Invalidate();
		}

		private void alphaTrackBar_ValueChanged(object sender, EventArgs e)
		{
			bool flag = this.selectedMarker != null;
			if (flag)
			{
				this.ApplyToSelectedMarker();
			}
		}

		/// <summary>
		/// Only highlighted markers can be moved from the spinner.
		/// </summary>
		private void positionUpDown_ValueChanged(object sender, EventArgs e)
		{
			bool flag = this.selectedMarker != null && this.selectedMarker.isHighlighted;
			if (flag)
			{
				this.selectedMarker.SetValue((float)this.positionUpDown.Value / 100f);
			}
		}

		private void ColorPickerForm_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Removes the selected marker only when it is highlighted.
		/// </summary>
		private void ColorPickerForm_KeyDown(object sender, KeyEventArgs e)
		{
			bool flag = e.KeyCode == Keys.Delete && this.selectedMarker != null && this.selectedMarker.isHighlighted;
			if (flag)
			{
				this.gradientEditor.RemoveMarker(this.selectedMarker);
			}
		}

		private void previewPicture_MouseEnter(object sender, EventArgs e)
		{
			this.previewPicture.Focus();
		}

		private void gradientGroupBox_Enter(object sender, EventArgs e)
		{
			this.gradientGroupBox.Focus();
		}

		/// <summary>
		/// Activating a marker opens the color dialog, as a button click would.
		/// </summary>
		private void gradientEditor_MarkerActivated(object sender, EventArgs e)
		{
			this.colorButton_Click(null, null);
		}

		/// <summary>
		/// Records the pointer's bearing around the preview center in screen coordinates, in
		/// degrees (57.29… is 180/π), mapped into 0–360. Because Y grows downward, a point at dx
		/// −10, dy 10 gives atan(−1) = −45, plus 180 for the left half, so 135. A point straight
		/// above or below the center counts as 0.
		/// </summary>
		private void previewPicture_MouseDown(object sender, MouseEventArgs e)
		{
			this.isDragging = true;
			this.dragCurrentPoint = Point.Empty;
			Point point = base.PointToScreen(new Point(this.previewPicture.Left, this.previewPicture.Top));
			this.centerPoint = new Point(this.previewPicture.Width / 2, this.previewPicture.Height / 2);
			this.centerPoint.Offset(point.X, point.Y);
			this.dragStartPoint = new Point(e.X, e.Y);
			this.dragStartPoint.Offset(point.X, point.Y);
			bool flag = this.dragStartPoint.X - this.centerPoint.X == 0;
			if (flag)
			{
				this.startAngle = 0.0;
			}
			else
			{
				this.startAngle = 57.295779513082323 * Math.Atan((double)(this.dragStartPoint.Y - this.centerPoint.Y) / (double)(this.dragStartPoint.X - this.centerPoint.X));
				bool flag2 = this.dragStartPoint.X < this.centerPoint.X;
				if (flag2)
				{
					this.startAngle += 180.0;
				}
				else
				{
					bool flag3 = this.dragStartPoint.Y < this.centerPoint.Y;
					if (flag3)
					{
						this.startAngle += 360.0;
					}
				}
			}
			this.initialAngle = (double)this.angleUpDown.GetValue();
		}

		/// <summary>
		/// The new angle is initialAngle plus the change in bearing, raised by 360 until it is not
		/// negative, then taken mod 360. Starting at 90 with bearing 350 and moving to bearing 10
		/// gives 90 − 340 = −250, which becomes 110. A point straight below the center is 90, and
		/// one straight above is 270.
		/// </summary>
		private void previewPicture_MouseMove(object sender, MouseEventArgs e)
		{
			bool flag = !this.isDragging;
			if (!flag)
			{
				Point point = base.PointToScreen(new Point(this.previewPicture.Left, this.previewPicture.Top));
				Point point2 = new Point(e.X, e.Y);
				point2.Offset(point.X, point.Y);
				this.dragCurrentPoint = point2;
				bool flag2 = this.dragCurrentPoint.X - this.centerPoint.X == 0;
				double num;
				if (flag2)
				{
					num = ((this.dragCurrentPoint.Y > this.centerPoint.Y) ? 90.0 : 270.0);
				}
				else
				{
					num = 57.295779513082323 * Math.Atan((double)(this.dragCurrentPoint.Y - this.centerPoint.Y) / (double)(this.dragCurrentPoint.X - this.centerPoint.X));
					bool flag3 = this.dragCurrentPoint.X < this.centerPoint.X;
					if (flag3)
					{
						num += 180.0;
					}
					else
					{
						bool flag4 = this.dragCurrentPoint.Y < this.centerPoint.Y;
						if (flag4)
						{
							num += 360.0;
						}
					}
				}
				for (num = this.initialAngle + (num - this.startAngle); num < 0.0; num += 360.0)
				{
				}
				this.angleUpDown.SetValue((decimal)(num % 360.0));
			}
		}

		/// <summary>
		/// Ends the drag, applying the same angle step once more with the release point.
		/// </summary>
		private void previewPicture_MouseUp(object sender, MouseEventArgs e)
		{
			this.isDragging = false;
			Point point = base.PointToScreen(new Point(this.previewPicture.Left, this.previewPicture.Top));
			Point point2 = new Point(e.X, e.Y);
			point2.Offset(point.X, point.Y);
			bool flag = point2.X - this.centerPoint.X == 0;
			double num;
			if (flag)
			{
				num = ((this.dragCurrentPoint.Y > this.centerPoint.Y) ? 90.0 : 270.0);
			}
			else
			{
				num = 57.295779513082323 * Math.Atan((double)(point2.Y - this.centerPoint.Y) / (double)(point2.X - this.centerPoint.X));
				bool flag2 = point2.X < this.centerPoint.X;
				if (flag2)
				{
					num += 180.0;
				}
				else
				{
					bool flag3 = point2.Y < this.centerPoint.Y;
					if (flag3)
					{
						num += 360.0;
					}
				}
			}
			for (num = this.initialAngle + (num - this.startAngle); num < 0.0; num += 360.0)
			{
			}
			this.angleUpDown.SetValue((decimal)(num % 360.0));
			this.dragCurrentPoint = Point.Empty;
		}

		private InitializablePictureBox previewPicture;

		private IContainer components;

		private Button okButton;

		private Button cancelButton;

		private GroupBox gradientGroupBox;

		private GroupBox angleGroupBox;

		private DecimalUpDown angleUpDown;

		private qi gradientEditor;

		private ColorDialog colorDialog;

		private Panel stopPanel;

		private NumericUpDown positionUpDown;

		private GradientFill gradient;

		private Button colorButton;

		private TrackBar alphaTrackBar;

		/// <summary>
		/// The marker the stop controls edit, or null when none is selected. Every write-back
		/// handler checks this first.
		/// </summary>
		private ColorMarker selectedMarker;

		private ToolTip toolTip;

		private System.Windows.Forms.Label angleLabel;

		private System.Windows.Forms.Label colorLabel;

		private System.Windows.Forms.Label alphaLowLabel;

		private System.Windows.Forms.Label alphaHighLabel;

		private System.Windows.Forms.Label positionLabel;

		private bool isDragging;

		/// <summary>
		/// Pointer bearing at mouse-down, in degrees from 0 to 360.
		/// </summary>
		private double startAngle;

		/// <summary>
		/// Spinner angle at mouse-down, which each drag step adds its change to.
		/// </summary>
		private double initialAngle;

		private Color baseColor = Color.Empty;

		private bool allowAlpha = true;

		/// <summary>
		/// Preview center in screen coordinates, fixed at mouse-down.
		/// </summary>
		private Point centerPoint = Point.Empty;

		private Point dragStartPoint = Point.Empty;

		private Point dragCurrentPoint = Point.Empty;
	}
}
