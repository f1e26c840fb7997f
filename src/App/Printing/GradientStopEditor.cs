using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Theme;

namespace App.Printing
{
	/// <summary>
	/// The gradient bar of ColorPickerForm: shows a gradient with one marker per colour stop
	/// under it. A click on a marker selects it, a click on the bar adds a stop there, dragging
	/// moves an inner stop and a double click activates the marker. The end stops stay at 0 and
	/// 1; the inner ones can move and be deleted. Changes go straight into the gradient's stops.
	/// </summary>
	internal class qi : Control
	{
		private const int MarkerHeight = 10;

		private GradientFill gradient;

		private readonly ArrayList markers = new ArrayList();

		private readonly Hashtable stops = new Hashtable();

		private ColorMarker selected;

		private bool dragging;

		private EventHandler selectionChanged;

		private EventHandler markerActivated;

		private EventHandler markerMoved;

		public qi()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		/// <summary>Adds a SelectionChanged handler; the sender is the selected marker or null.</summary>
		public void method_0(EventHandler handler)
		{
			selectionChanged += handler;
		}

		/// <summary>Adds a MarkerActivated handler (double click on a marker).</summary>
		public void method_2(EventHandler handler)
		{
			markerActivated += handler;
		}

		/// <summary>Adds a MarkerMoved handler, raised whenever the stops change.</summary>
		public void method_4(EventHandler handler)
		{
			markerMoved += handler;
		}

		/// <summary>Shows and edits the given gradient.</summary>
		public void method_7(GradientFill value)
		{
			gradient = value;
			markers.Clear();
			stops.Clear();
			if (gradient != null)
			{
				for (int i = 0; i < gradient.Stops.Count; i++)
				{
					ColorStop stop = gradient.Stops[i];
					bool inner = i > 0 && i < gradient.Stops.Count - 1;
					AddMarker(new ColorMarker(stop.Position(), stop.Color(), inner), stop);
				}
			}
			Select(null);
			Invalidate();
		}

		/// <summary>Deletes an inner marker and its stop.</summary>
		public void RemoveMarker(ColorMarker marker)
		{
			if (marker == null || !marker.isHighlighted || !markers.Contains(marker))
			{
				return;
			}
			gradient.Stops.Remove((ColorStop)stops[marker]);
			stops.Remove(marker);
			markers.Remove(marker);
			Select(null);
			OnStopsChanged();
		}

		private void AddMarker(ColorMarker marker, ColorStop stop)
		{
			markers.Add(marker);
			stops[marker] = stop;
			marker.AddChanged(new EventHandler(Marker_Changed));
		}

		private Rectangle BarBounds()
		{
			return new Rectangle(MarkerHeight / 2, 0, Math.Max(1, Width - MarkerHeight), Math.Max(1, Height - MarkerHeight - 2));
		}

		private void Select(ColorMarker marker)
		{
			selected = marker;
			if (selectionChanged != null)
			{
				selectionChanged(marker, EventArgs.Empty);
			}
			Invalidate();
		}

		private void Marker_Changed(object sender, EventArgs e)
		{
			ColorMarker marker = (ColorMarker)sender;
			ColorStop stop = (ColorStop)stops[marker];
			if (stop == null)
			{
				return;
			}
			stop.SetColor(marker.GetColor());
			stop.SetPosition(marker.GetValue());
			OnStopsChanged();
		}

		/// <summary>
		/// Keeps the stops in position order, as the gradient brush needs them, then repaints.
		/// </summary>
		private void OnStopsChanged()
		{
			markers.Sort();
			gradient.Stops.Clear();
			foreach (ColorMarker marker in markers)
			{
				gradient.Stops.Add((ColorStop)stops[marker]);
			}
			Invalidate();
			if (markerMoved != null)
			{
				markerMoved(selected, EventArgs.Empty);
			}
		}

		private ColorMarker MarkerAt(Point point)
		{
			foreach (ColorMarker marker in markers)
			{
				if (marker.GetBounds().Contains(point))
				{
					return marker;
				}
			}
			return null;
		}

		private float ValueAt(int x)
		{
			Rectangle bar = BarBounds();
			return Math.Min(1f, Math.Max(0f, (float)(x - bar.X) / bar.Width));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			ColorMarker marker = MarkerAt(e.Location);
			if (marker == null && gradient != null && BarBounds().Contains(e.Location))
			{
				// A new stop takes the colour the gradient already has at that point.
				float value = ValueAt(e.X);
				Color color = Color.White;
				using (Bitmap sample = new Bitmap(BarBounds().Width, 1))
				{
					using (Graphics graphics = Graphics.FromImage(sample))
					{
						gradient.PaintWithAngle(graphics, new Rectangle(0, 0, sample.Width, 1), 0f);
					}
					color = sample.GetPixel(Math.Min(sample.Width - 1, (int)(value * sample.Width)), 0);
				}
				ColorStop stop = new ColorStop(color, value);
				marker = new ColorMarker(value, color, true);
				AddMarker(marker, stop);
				OnStopsChanged();
			}
			if (marker != null)
			{
				dragging = marker.isHighlighted;
				Select(marker);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragging && selected != null)
			{
				selected.SetValue(ValueAt(e.X));
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			dragging = false;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			ColorMarker marker = MarkerAt(e.Location);
			if (marker != null && markerActivated != null)
			{
				markerActivated(marker, EventArgs.Empty);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle bar = BarBounds();
			using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightGray))
			{
				e.Graphics.FillRectangle(hatchBrush, bar);
			}
			if (gradient != null)
			{
				gradient.PaintWithAngle(e.Graphics, bar, 0f);
			}
			e.Graphics.DrawRectangle(SystemPens.ControlDark, bar);
			Rectangle row = new Rectangle(bar.X, bar.Bottom + 2, bar.Width, MarkerHeight);
			foreach (ColorMarker marker in markers)
			{
				marker.UpdateBounds(row);
				RectangleF bounds = marker.GetBounds();
				using (SolidBrush brush = new SolidBrush(marker.GetColor()))
				{
					e.Graphics.FillRectangle(brush, bounds);
				}
				e.Graphics.DrawRectangle(marker == selected ? Pens.Black : SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}
		}
	}
}
