using System;
using System.Collections;
using System.Drawing;
using App.Printing;

namespace App.Layouts
{
	/// <summary>
	/// The lines of one HtmlLabel layout pass, built for one width. HtmlLabel fills them run by
	/// run, aligns them and draws them; the lines keep the positions until the width, the DPI or
	/// the text changes (Clear).
	/// </summary>
	internal class LineBoxes : IEnumerable
	{
		private readonly ArrayList lines = new ArrayList();

		private readonly int layoutWidth;

		private readonly float tabStop;

		private readonly bool useGdiPlus;

		private Size measuredSize = Size.Empty;

		private Size measuredConstraint = Size.Empty;

		private Rectangle contentBounds;

		private bool complete;

		internal LineBoxes(int layoutWidth, float tabStop, bool autoSize, bool useGdiPlus, HtmlLabel owner)
		{
			this.layoutWidth = layoutWidth;
			this.tabStop = tabStop;
			this.useGdiPlus = useGdiPlus;
		}

		public int Count
		{
			get { return lines.Count; }
		}

		internal float TabStop
		{
			get { return tabStop; }
		}

		public IEnumerator GetEnumerator()
		{
			return lines.GetEnumerator();
		}

		internal int GetLayoutWidth()
		{
			return layoutWidth;
		}

		/// <summary>
		/// Drops the lines and the size remembered for GetPreferredSize, so the next pass lays
		/// out again.
		/// </summary>
		internal void Clear()
		{
			lines.Clear();
			measuredSize = Size.Empty;
			measuredConstraint = Size.Empty;
			complete = false;
		}

		/// <summary>
		/// Stops the blur work queued for the label's runs and drops the lines.
		/// </summary>
		internal void Release(HtmlLabel label)
		{
			if (label.blurRenderer != null)
			{
				label.blurRenderer.Cancel(label);
			}
			Clear();
		}

		/// <summary>
		/// Starts a line that continues the current paragraph at its indent.
		/// </summary>
		internal HtmlLine AddLine(Graphics graphics)
		{
			HtmlLine last = GetLastLine();
			HtmlLine line = new HtmlLine(this, null, last != null ? last.GetIndent() : 0f);
			lines.Add(line);
			return line;
		}

		/// <summary>
		/// Starts a line for the given run: a wrapped run continues at its list indent, a break
		/// run opens a paragraph, a list item's break also gets the item's bullet or number, and
		/// a padding run makes a closing line as high as the empty line before it.
		/// </summary>
		internal HtmlLine AddLine(Graphics graphics, StyledLabel node)
		{
			HtmlLine line;
			if (node.GetPosition() == StyledLabel.LabelPosition.VerticalPadding)
			{
				HtmlLine last = GetLastLine();
				line = new HtmlLine(this, node, 0f);
				if (last != null && last.GetStartNode() != null)
				{
					line.SetFixedHeight(last.GetStartNode().GetFontMetrics().TextHeight);
				}
			}
			else
			{
				line = new HtmlLine(this, node, node.GetOpacity());
				if (node.GetPosition() == StyledLabel.LabelPosition.MLFontSizeFixingParagraphs
					&& node.GetVerticalAlign() != StyledLabel.LabelVerticalAlign.None)
				{
					line.SetMarkerNode(CreateMarker(graphics, node));
				}
			}
			lines.Add(line);
			return line;
		}

		/// <summary>
		/// The bullet or number drawn left of a list item's first line, in the item's font.
		/// </summary>
		private StyledLabel CreateMarker(Graphics graphics, StyledLabel node)
		{
			StyledLabel marker = new StyledLabel(node);
			marker.SetPosition(StyledLabel.LabelPosition.Static);
			string text;
			int number = node.GetZOrder();
			switch (node.GetDecoration())
			{
				case StyledLabel.LabelDecoration.Circle:
					text = "\u25E6";
					break;
				case StyledLabel.LabelDecoration.Square:
					text = "\u25AA";
					break;
				case StyledLabel.LabelDecoration.Decimal:
					text = number.ToString() + ".";
					break;
				case StyledLabel.LabelDecoration.LowerRoman:
					text = ToRoman(number).ToLowerInvariant() + ".";
					break;
				case StyledLabel.LabelDecoration.UpperRoman:
					text = ToRoman(number) + ".";
					break;
				case StyledLabel.LabelDecoration.LowerAlpha:
					text = ToAlpha(number).ToLowerInvariant() + ".";
					break;
				case StyledLabel.LabelDecoration.UpperAlpha:
					text = ToAlpha(number) + ".";
					break;
				default:
					text = "\u2022";
					break;
			}
			marker.SetText(text + " ");
			marker.CacheFontMetrics(graphics, useGdiPlus);
			marker.SetOffset(marker.MeasureTextWidth(graphics, useGdiPlus));
			return marker;
		}

		private static string ToRoman(int number)
		{
			if (number <= 0 || number >= 4000)
			{
				return number.ToString();
			}
			int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
			string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
			string result = "";
			for (int i = 0; i < values.Length; i++)
			{
				while (number >= values[i])
				{
					result += numerals[i];
					number -= values[i];
				}
			}
			return result;
		}

		private static string ToAlpha(int number)
		{
			if (number <= 0)
			{
				return number.ToString();
			}
			string result = "";
			while (number > 0)
			{
				number--;
				result = (char)('A' + number % 26) + result;
				number /= 26;
			}
			return result;
		}

		internal HtmlLine GetLastLine()
		{
			return lines.Count > 0 ? (HtmlLine)lines[lines.Count - 1] : null;
		}

		internal void RemoveLastLine()
		{
			if (lines.Count > 0)
			{
				lines.RemoveAt(lines.Count - 1);
			}
		}

		/// <summary>
		/// The bottom of the last line: the heights of all lines added up.
		/// </summary>
		internal float GetLastLineBottom(Graphics graphics)
		{
			float bottom = 0f;
			foreach (HtmlLine line in lines)
			{
				bottom += line.GetHeight();
			}
			return bottom;
		}

		/// <summary>
		/// X is the widest line with its indent, Y the height of all lines.
		/// </summary>
		internal PointF GetExtent(Graphics graphics)
		{
			float width = 0f;
			foreach (HtmlLine line in lines)
			{
				width = Math.Max(width, line.GetIndent() + line.UsedWidth);
			}
			return new PointF(width, GetLastLineBottom(graphics));
		}

		/// <summary>
		/// True when the text ends with a break: the empty line it opened gets a closing line so
		/// the break adds its height.
		/// </summary>
		internal bool NeedsTrailingLine()
		{
			HtmlLine last = GetLastLine();
			return lines.Count > 1 && last.Nodes.Count == 0 && last.GetStartNode() != null
				&& last.GetStartNode().GetPosition() != StyledLabel.LabelPosition.VerticalPadding;
		}

		/// <summary>
		/// Ends a pass: remembers the area the lines were placed in, for hit testing.
		/// </summary>
		internal void Complete(Graphics graphics, float contentWidth, Rectangle bounds)
		{
			contentBounds = new Rectangle(bounds.X, bounds.Y, (int)Math.Ceiling(contentWidth), (int)Math.Ceiling(GetLastLineBottom(graphics)));
			complete = true;
		}

		/// <summary>
		/// Finds the run at a point among the list markers and the runs of every line.
		/// </summary>
		internal StyledLabel FindNodeAt(int x, int y)
		{
			if (!complete)
			{
				return null;
			}
			foreach (HtmlLine line in lines)
			{
				if (line.GetMarkerNode() != null && line.GetMarkerNode().GetBounds().Contains(x, y))
				{
					return line.GetMarkerNode();
				}
				foreach (StyledLabel node in line.Nodes)
				{
					if (node.GetBounds().Contains(x, y))
					{
						return node;
					}
				}
			}
			return null;
		}

		internal Size GetMeasuredSize()
		{
			return measuredSize;
		}

		internal void SetMeasuredSize(Size value)
		{
			measuredSize = value;
		}

		internal Size GetMeasuredConstraint()
		{
			return measuredConstraint;
		}

		internal void SetMeasuredConstraint(Size value)
		{
			measuredConstraint = value;
		}

		internal bool IsLastLine(HtmlLine line)
		{
			return lines.Count > 0 && lines[lines.Count - 1] == line;
		}
	}

	/// <summary>
	/// One line of runs. Runs share a baseline: each run's padding is its distance from the line
	/// top, and the line is as high as its lowest run.
	/// </summary>
	internal class HtmlLine
	{
		private readonly LineBoxes owner;

		private readonly ArrayList nodes = new ArrayList();

		private readonly StyledLabel startNode;

		private readonly float indent;

		private StyledLabel markerNode;

		private float left;

		private float offsetY;

		private float top;

		private float height;

		private float fixedHeight;

		private bool paragraphEnd;

		public float UsedWidth;

		internal HtmlLine(LineBoxes owner, StyledLabel startNode, float indent)
		{
			this.owner = owner;
			this.startNode = startNode;
			this.indent = indent;
			this.left = indent;
		}

		public ArrayList Nodes
		{
			get { return nodes; }
		}

		public float AvailableWidth
		{
			get { return owner.GetLayoutWidth() - indent; }
		}

		internal StyledLabel GetStartNode()
		{
			return startNode;
		}

		internal float GetIndent()
		{
			return indent;
		}

		internal float GetLeft()
		{
			return left;
		}

		internal void SetLeft(float value)
		{
			left = value;
		}

		internal float GetOffsetY()
		{
			return offsetY;
		}

		internal void SetOffsetY(float value)
		{
			offsetY = value;
		}

		internal float GetTop()
		{
			return top;
		}

		internal void SetTop(float value)
		{
			top = value;
		}

		internal float GetHeight()
		{
			return nodes.Count > 0 ? height : fixedHeight;
		}

		internal void SetFixedHeight(float value)
		{
			fixedHeight = value;
		}

		internal void SetParagraphEnd(bool value)
		{
			paragraphEnd = value;
		}

		/// <summary>
		/// The last line of a paragraph, and the last line of the text, keep their alignment
		/// rather than being justified.
		/// </summary>
		internal bool HasTagAlignment()
		{
			return paragraphEnd || owner.IsLastLine(this);
		}

		internal StyledLabel GetMarkerNode()
		{
			return markerNode;
		}

		internal void SetMarkerNode(StyledLabel marker)
		{
			markerNode = marker;
		}

		internal bool HasLeadingNode()
		{
			return markerNode != null;
		}

		internal StyledLabel GetLastNode()
		{
			return nodes.Count > 0 ? (StyledLabel)nodes[nodes.Count - 1] : null;
		}

		/// <summary>
		/// Appends a run. An image takes its height from its alignment, a run copied without
		/// metrics or width gets them here, and a tab reaches to the next tab stop.
		/// </summary>
		internal void Add(StyledLabel node, Graphics graphics, bool autoSize, bool useGdiPlus)
		{
			if (node.GetImagePaint() != null)
			{
				node.ApplyAlignment(graphics);
			}
			else if (node.getFont() != null)
			{
				if (node.GetFontMetrics().BaselineOffset == 0f)
				{
					node.CacheFontMetrics(graphics, useGdiPlus);
				}
				if (node.GetText() == "\t" && owner.TabStop > 0f)
				{
					node.SetOffset(owner.TabStop - UsedWidth % owner.TabStop);
				}
				else if (node.GetBaseOffset() == 0f && !string.IsNullOrEmpty(node.GetText()))
				{
					node.SetOffset(node.MeasureTextWidth(graphics, useGdiPlus));
				}
			}
			nodes.Add(node);
			UsedWidth += node.MeasureImageOffset(graphics);
			Arrange();
		}

		internal void Remove(StyledLabel node, Graphics graphics)
		{
			if (nodes.Contains(node))
			{
				nodes.Remove(node);
				UsedWidth -= node.MeasureImageOffset(graphics);
				Arrange();
			}
		}

		/// <summary>
		/// Puts every run on the common baseline. A superscript is raised and a subscript lowered
		/// by its ratio (ShadowX, ShadowY) of its own ascent. An image without a baseline (not
		/// aligned Middle or Bottom) hangs from the line top.
		/// </summary>
		private void Arrange()
		{
			float baseline = 0f;
			foreach (StyledLabel node in nodes)
			{
				baseline = Math.Max(baseline, Ascent(node));
			}
			height = 0f;
			foreach (StyledLabel node in nodes)
			{
				bool hanging = node.GetImagePaint() != null && node.GetFontMetrics().BaselineOffset == 0f;
				node.SetPadding(hanging ? 0f : baseline - Ascent(node));
				height = Math.Max(height, node.GetPadding() + node.GetFontMetrics().TextHeight);
			}
		}

		private static float Ascent(StyledLabel node)
		{
			float ascent = node.GetFontMetrics().BaselineOffset;
			if (node.GetKind() == StyledLabel.LabelKind.Superscript)
			{
				return ascent + node.GetShadowX() * ascent;
			}
			if (node.GetKind() == StyledLabel.LabelKind.Subscript)
			{
				return ascent - node.GetShadowY() * ascent;
			}
			return ascent;
		}
	}
}
