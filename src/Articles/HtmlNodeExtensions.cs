using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App.Core;

namespace Articles
{
	/// <summary>
	/// Tests and text helpers on parsed HTML nodes for TextFormatter.
	/// </summary>
	public static class HtmlNodeExtensions
	{
		private static readonly HashSet<string> BlockElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"address", "article", "aside", "audio", "blockquote", "body", "canvas", "center", "dd", "dir", "div", "dl", "dt",
			"fieldset", "figcaption", "figure", "footer", "form", "frameset", "h1", "h2", "h3", "h4", "h5", "h6", "header",
			"hgroup", "hr", "html", "isindex", "li", "main", "menu", "nav", "noframes", "noscript", "ol", "output", "p", "pre",
			"section", "table", "tbody", "td", "tfoot", "th", "thead", "tr", "ul"
		};

		private static readonly HashSet<string> VoidElements = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"area", "base", "br", "col", "command", "embed", "hr", "img", "input", "keygen", "link", "meta", "param", "source", "track", "wbr"
		};

		private static readonly HashSet<string> MeaningfulWhenBlank = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"a", "table", "thead", "tbody", "tfoot", "th", "td", "iframe", "script", "audio", "video"
		};

		public static bool IsBlockElement(Container2 node)
		{
			return node.zbv() == NodeKind.Element && BlockElements.Contains(node.zbt());
		}

		public static string DecodeHtmlEntities(string text)
		{
			return HtmlAgilityPack.HtmlEntity.DeEntitize(text);
		}

		public static string ReplacePattern(string input, string pattern, string replacement)
		{
			return Regex.Replace(input, pattern, replacement);
		}

		public static bool MatchesPattern(string pattern, string input)
		{
			return Regex.IsMatch(input, pattern);
		}

		/// <summary>
		/// True for an element with only white space for text and nothing in it that shows when
		/// blank (an image, a line break, a table cell, a link...); TextFormatter puts a blank
		/// replacement in its place.
		/// </summary>
		public static bool ShouldKeepText(Container2 node)
		{
			if (VoidElements.Contains(node.zbt()) || MeaningfulWhenBlank.Contains(node.zbt()))
			{
				return false;
			}
			if (node.InnerText().Trim().Length > 0)
			{
				return false;
			}
			foreach (Container2 descendant in node.zcg())
			{
				if (VoidElements.Contains(descendant.zbt()) || MeaningfulWhenBlank.Contains(descendant.zbt()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The space to put before and after an inline element's text when that text starts or
		/// ends with white space that its neighbours don't already give; none for a block.
		/// </summary>
		public static string[] GetPrefixAndSuffix(Container2 node)
		{
			string[] paddings = { string.Empty, string.Empty };
			if (IsBlockElement(node))
			{
				return paddings;
			}
			string content = node.InnerText();
			if (content.Length == 0)
			{
				return paddings;
			}
			bool blank = content.Trim().Length == 0;
			if (char.IsWhiteSpace(content[0]) && !EndsWithSpace(node.zav))
			{
				paddings[0] = " ";
			}
			if (char.IsWhiteSpace(content[content.Length - 1]) && !blank && !StartsWithSpace(node.zan))
			{
				paddings[1] = " ";
			}
			return paddings;
		}

		/// <summary>
		/// Collapses runs of white space in the text nodes under the node to one space, dropping
		/// it at the start of a block and after a space already written; text inside pre stays.
		/// </summary>
		public static void NormalizeText(Container2 tree)
		{
			bool afterSpace = true;
			NormalizeText(tree, ref afterSpace);
		}

		private static void NormalizeText(Container2 node, ref bool afterSpace)
		{
			foreach (Container2 child in node.zbh())
			{
				if (child.zbv() == NodeKind.Text)
				{
					string text = Regex.Replace(child.InnerText(), "[ \\r\\n\\t]+", " ");
					if (afterSpace && text.StartsWith(" "))
					{
						text = text.Substring(1);
					}
					if (text.Length > 0)
					{
						afterSpace = text.EndsWith(" ");
					}
					child.Text(text);
				}
				else if (child.zbv() == NodeKind.Element)
				{
					bool block = IsBlockElement(child) || string.Equals(child.zbt(), "br", StringComparison.OrdinalIgnoreCase);
					if (block)
					{
						afterSpace = true;
					}
					if (!string.Equals(child.zbt(), "pre", StringComparison.OrdinalIgnoreCase))
					{
						NormalizeText(child, ref afterSpace);
					}
					if (block)
					{
						afterSpace = true;
					}
				}
			}
		}

		private static bool EndsWithSpace(Container2 sibling)
		{
			if (sibling == null)
			{
				return false;
			}
			string text = sibling.InnerText();
			return text.Length > 0 && text[text.Length - 1] == ' ';
		}

		private static bool StartsWithSpace(Container2 sibling)
		{
			if (sibling == null)
			{
				return false;
			}
			string text = sibling.InnerText();
			return text.Length > 0 && text[0] == ' ';
		}
	}
}
