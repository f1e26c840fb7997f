/*
 * Holds a node's owner, start, end, level, text and label as read-only values exposed through
 * getter methods.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Core;

[ComVisible(true)]
public class NodeInfo
{
	private NodeOwner owner;

	private int start;

	private int end;

	private string label;

	private string text;

	private int level;

	/// <summary>
	/// Internal, so only this assembly creates instances; no member writes a field afterwards, so
	/// each instance keeps these values.
	/// </summary>
	internal NodeInfo(NodeOwner owner, int start, int end, int level, string text, string label)
	{
		this.owner = owner;
		this.start = start;
		this.end = end;
		this.level = level;
		this.text = text;
		this.label = label;
	}

	[SpecialName]
	public NodeOwner GetOwner()
	{
		return owner;
	}

	[SpecialName]
	public int GetStart()
	{
		return start;
	}

	[SpecialName]
	public int GetEnd()
	{
		return end;
	}

	[SpecialName]
	public string GetLabel()
	{
		return label;
	}

	[SpecialName]
	public string GetText()
	{
		return text;
	}

	[SpecialName]
	public int GetLevel()
	{
		return level;
	}
}
