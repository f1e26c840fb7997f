using App.Layouts;

namespace App.Components
{
	/// <summary>
	/// The HtmlLabel as the dialogs and views declare their message and status texts.
	/// </summary>
	public class MessageTextBox : HtmlLabel
	{
	}

	/// <summary>
	/// The HtmlLabel as InfoTip declares its tip text.
	/// </summary>
	public class TipLabel : HtmlLabel
	{
	}
}
