/*
 * A stored value, when set, overrides the base zbe() result for Value and ResolveValue, while the
 * Text getter always returns zbe().
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using App.Core;

namespace App.Extensions;

[ComVisible(true)]
public class TextNode : Container2
{
	private string storedValue;

	internal TextNode(Document document, int position)
		: base(NodeKind.const_builder_element, document, position)
	{
	}

	[SpecialName]
	public override string Text()
	{
		return zbe();
	}

	/// <summary>
	/// Writes the stored value, so the change shows in Value and ResolveValue but not in the Text
	/// getter.
	/// </summary>
	[SpecialName]
	public override void Text(string text)
	{
		storedValue = text;
	}

	[SpecialName]
	public override string Value()
	{
		if (storedValue != null)
		{
			return storedValue;
		}
		return zbe();
	}

	[SpecialName]
	public string ResolveValue()
	{
		if (storedValue != null)
		{
			return storedValue;
		}
		return zbe();
	}

	[SpecialName]
	public void Value(string value)
	{
		storedValue = value;
	}
}
