/*
 * Provides a modal property-grid editor and a swatch preview for GradientFill values. EditValue
 * reads the ColorPropertyAttribute on the edited property to find a sibling Color property and a
 * custom-colour flag. It then opens ColorPickerForm on a copy of the current fill. On OK it
 * returns the form's gradient; otherwise it returns the original fill, or null if there was none.
 * PaintValue fills the preview box with the fill's brush.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Theme;
using App2;

namespace App.Printing
{
	internal class ColorEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			UITypeEditorEditStyle result = UITypeEditorEditStyle.Modal;
			return result;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			bool createdNew = false;
			Color color = Color.White;
			bool allowCustom = true;
			// Without a context instance no attribute can be read, so the picker opens with white
			// and custom colours allowed.
			bool flag2 = context != null && context.Instance != null;
			if (flag2)
			{
				PropertyInfo property = context.Instance.GetType().GetProperty(context.PropertyDescriptor.Name);
				bool flag3 = property != null;
				if (flag3)
				{
					ColorEditor.ColorPropertyAttribute[] array = (ColorEditor.ColorPropertyAttribute[])property.GetCustomAttributes(typeof(ColorEditor.ColorPropertyAttribute), false);
					bool flag4 = array.Length > 0;
					if (flag4)
					{
						allowCustom = array[0].GetAllowCustom();
						Type type = context.Instance.GetType();
						PropertyInfo[] properties = type.GetProperties();
						PropertyInfo[] array2 = properties;
						foreach (PropertyInfo propertyInfo in array2)
						{
							// The attribute names another property of the same instance. Only the
							// first property with that name and a Color type supplies the starting
							// colour; if none matches, the colour stays white.
							bool flag5 = propertyInfo.Name == array[0].GetPropertyName() && propertyInfo.PropertyType == typeof(Color);
							if (flag5)
							{
								color = (Color)propertyInfo.GetValue(context.Instance, null);
								break;
							}
						}
					}
				}
			}
			bool flag6 = value == null;
			GradientFill fill;
			if (flag6)
			{
				fill = new GradientFill();
				// A null value gets a fresh fill for editing. This flag makes a cancelled dialog
				// return null again, so the property stays unset.
				createdNew = true;
			}
			else
			{
				fill = (value as GradientFill);
			}
			ColorPickerForm form = new ColorPickerForm(color, allowCustom);
			// The dialog edits a copy, so cancelling leaves the caller's fill untouched.
			form.Gradient = fill.Copy();
			form.ShowDialog();
			bool flag7 = form.DialogResult == DialogResult.OK;
			object result;
			if (flag7)
			{
				result = form.Gradient;
			}
			else
			{
				bool flag8 = createdNew;
				if (flag8)
				{
					result = null;
				}
				else
				{
					result = fill;
				}
			}
			return result;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			bool result = true;
			return result;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			bool flag = e.Value != null;
			if (flag)
			{
				GradientFill fill = (GradientFill)e.Value;
				Brush brush = fill.CreateBrush(e.Bounds, Color.White);
				try
				{
					// A solid transparent brush draws nothing, so the fill call is skipped; any
					// other brush type is always painted.
					bool flag2 = !(brush is SolidBrush) || ((SolidBrush)brush).Color != Color.Transparent;
					if (flag2)
					{
						e.Graphics.FillRectangle(brush, e.Bounds);
					}
				}
				finally
				{
					// The brush is disposed even if FillRectangle throws.
					brush.Dispose();
				}
			}
			else
			{
				base.PaintValue(e);
			}
		}

		/// <summary>
		/// Marks a GradientFill property with the name of a Color property on the same object and a
		/// flag that EditValue passes to ColorPickerForm. The one-argument constructor leaves the
		/// flag true.
		/// </summary>
		public sealed class ColorPropertyAttribute : Attribute
		{
			[SpecialName]
			public string GetPropertyName()
			{
				string result = this.propertyName;
				return result;
			}

			[SpecialName]
			public bool GetAllowCustom()
			{
				bool result = this.allowCustom;
				return result;
			}

			public ColorPropertyAttribute(string colorPropertyName)
			{
				this.propertyName = colorPropertyName;
			}

			public ColorPropertyAttribute(string colorPropertyName, bool supportsAlpha)
			{
				this.propertyName = colorPropertyName;
				// The second argument sets allowCustom, which is the value EditValue passes on to
				// the picker.
				this.allowCustom = supportsAlpha;
			}

			private string propertyName = ResourceStrings.afav();

			private bool allowCustom = true;
		}
	}
}
