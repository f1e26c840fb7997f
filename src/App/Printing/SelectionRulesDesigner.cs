/*
 * Control designer that removes every resize handle while a boolean property of the designed
 * component, named by a resource string, is true. If that property is absent or false, the base
 * selection rules apply unchanged.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using App2;

namespace App.Printing
{
	internal class SelectionRulesDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				SelectionRules selectionRules = base.SelectionRules;
				object component = base.Component;
				System.ComponentModel.PropertyDescriptor property = System.ComponentModel.TypeDescriptor.GetProperties(component)[ResourceStrings.ajkj()];
				bool flag = property != null && (bool)property.GetValue(component);
				if (flag)
				{
					selectionRules &= ~SelectionRules.AllSizeable;
				}
				return selectionRules;
			}
		}

		public SelectionRulesDesigner()
		{
			this.AutoResizeHandles = true;
		}
	}
}
