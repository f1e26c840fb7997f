/*
 * Models one marker on a gradient bar as a position value and a colour. Changing either through
 * its setter raises the changed event, except when SetValueSilently is used. UpdateBounds places a
 * 10×10 handle centred horizontally on the marker's position within a given rectangle. Markers
 * sort by position through IComparable.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace App.Printing
{
	internal class ColorMarker : IComparable
	{
		[SpecialName]
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddChanged(EventHandler value)
		{
			this.changed = (EventHandler)Delegate.Combine(this.changed, value);
		}

		[SpecialName]
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveChanged(EventHandler value)
		{
			this.changed = (EventHandler)Delegate.Remove(this.changed, value);
		}

		[SpecialName]
		public RectangleF GetBounds()
		{
			RectangleF result = this.bounds;
			return result;
		}

		[SpecialName]
		public Color GetColor()
		{
			Color result = this.color;
			return result;
		}

		[SpecialName]
		public void SetColor(Color value)
		{
			this.color = value;
			bool flag = this.changed != null;
			if (flag)
			{
				this.changed(this, EventArgs.Empty);
			}
		}

		[SpecialName]
		public float GetValue()
		{
			float result = this.value;
			return result;
		}

		[SpecialName]
		public void SetValue(float value)
		{
			this.value = value;
			bool flag = this.changed != null;
			if (flag)
			{
				this.changed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Updates the position without raising changed, for callers that must move a marker
		/// without triggering listeners.
		/// </summary>
		internal void SetValueSilently(float value)
		{
			this.value = value;
		}

		public void UpdateBounds(Rectangle rectangle)
		{
			// For a rectangle at X 20 with width 200 and a value of 0.25, the centre is 20 + 50 =
			// 70. Subtracting 5 gives a left edge of 65, so the 10-wide box is centred on 70.
			float num = (float)rectangle.Width * this.GetValue() + (float)rectangle.X;
			float num2 = 5f;
			num -= num2;
			this.bounds = new RectangleF(new PointF(num, (float)rectangle.Top), new SizeF(10f, 10f));
		}

		public ColorMarker(float value, Color color) : this(value, color, true)
		{
		}

		public ColorMarker(float value) : this(value, Color.White, true)
		{
		}

		public ColorMarker(float value, Color color, bool highlighted)
		{
			// The setters run before any handler can be attached, so construction raises no
			// events.
			this.SetValue(value);
			this.SetColor(color);
			this.isHighlighted = highlighted;
		}

		int IComparable.CompareTo(object obj)
		{
			ColorMarker other = (ColorMarker)obj;
			// The difference is scaled by 100 and truncated, so positions closer than 0.01 compare
			// as equal. For example, 0.305 against 0.3 gives 0.5, which becomes 0.
			int result = (int)(100f * (this.GetValue() - other.GetValue()));
			return result;
		}

		private EventHandler changed;

		private RectangleF bounds;

		private Color color;

		private float value;

		public readonly bool isHighlighted;
	}
}
