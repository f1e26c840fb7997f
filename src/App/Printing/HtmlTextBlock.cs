/*
 * Parses an HTML-style label string into a list of StyledLabel runs that start from the block's
 * base font, color, justification and optional blur settings. The constructor copies the font
 * attributes, gives the text and this block to an HtmlLabelDocument, processes its children and
 * keeps the document's errors in parseErrors. CreateNode builds a run from the base settings, and
 * AddNode appends a run to the list that Nodes returns.
 */
using System.Collections;
using System.Drawing;
using System.Xml;
using App.Layouts;
using Theme;

namespace App.Printing
{
	/// <summary>
	/// Stores all runs(text with formats) stored in a section.
	/// <para>Eg: In a paragraph, a bold phrase in middle of normal text results
	/// in 3 sections.</para>
	/// </summary>
	internal class HtmlTextBlock : System.IDisposable
	{
		private float _size;
		private string _fontName;
		private System.Drawing.FontStyle _style;
		private bool _underline;
		private bool _strikeout;
		private Color _foreColor;
		private LabelSizing _justification;
		internal System.Collections.ArrayList parseErrors;
		private HtmlLabel _htmlLabel;
		private System.Collections.ArrayList _sizeNodes = new System.Collections.ArrayList();
		private char[] _wordWrapDelimiters = new char[0];

		internal HtmlTextBlock(HtmlLabel htmlLabel, string text, Font font, char[] wordWrapDelimiters, LabelSizing justification) {
			_htmlLabel = htmlLabel;
			_fontName = font.Name;
			_size = font.SizeInPoints;
			_style = font.Style;
			// Underline and strikeout are kept as separate flags and removed from _style.
			// Font.Underline being true means the bit is set, so the XOR clears it.
			if (font.Underline) {
				_style ^= System.Drawing.FontStyle.Underline;
				_underline = true;
			}
			if (font.Strikeout) {
				_style ^= System.Drawing.FontStyle.Strikeout;
				_strikeout = true;
			}
			_sizeNodes = new System.Collections.ArrayList();
			_wordWrapDelimiters = wordWrapDelimiters;
			_foreColor = Color.Empty;
			_justification = justification;
			// Every field is assigned before this point because the document receives this block
			// and parsing runs inside the constructor.
			HtmlLabelDocument document = new HtmlLabelDocument(text, this, GetHtmlLabel());
			document.ProcessChildren();
			parseErrors = document.Errors();
		}

		internal char[] WordWrapDelimiters() { return _wordWrapDelimiters; }

		internal string FontName() { return _fontName; }

		internal System.Drawing.FontStyle FontStyle() { return _style; }

		internal bool Underline() { return _underline; }

		internal bool Strikeout() { return _strikeout; }

		internal float GetSize() { return _size; }

		internal System.Collections.ArrayList Nodes() { return _sizeNodes; }

		internal HtmlLabel GetHtmlLabel() { return _htmlLabel; }

		internal StyledLabel CreateNode(XmlNode xmlNode) {
			StyledLabel node = new StyledLabel(_size, GraphicsUnit.Point, _fontName, _style, _underline, _strikeout, xmlNode);
			node.SetForeColor(_foreColor);
			node.SetTextJustification(_justification);
			// When blur is enabled, the run gets its own renderer with the label's blur color,
			// radius and X/Y offset.
			if (_htmlLabel.GaussianBlur.EnableBlur) {
				node.SetBlurNode(new TextImageRenderer());
				node.GetBlurNode().ForeColor = _htmlLabel.GaussianBlur.BlurColor;
				node.GetBlurNode().BlurRadius = _htmlLabel.GaussianBlur.BlurRadius;
				node.GetBlurNode().Offset = new Point(_htmlLabel.GaussianBlur.OffsetX, _htmlLabel.GaussianBlur.OffsetY);
				node.GetBlurNode().Enabled = true;
			}
			return node;
		}

		internal StyledLabel AddNode(StyledLabel node) {
			Nodes().Add(node);
			return node;
		}

		/// <summary>
		/// Only empties the run list.
		/// </summary>
		void System.IDisposable.Dispose() {
			Nodes().Clear();
		}
	}
}
