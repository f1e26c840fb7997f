/*
 * Supplies design-time snap lines. When the designed control is a CueTextBox, a temporary designer
 * is made for the box its GetTextBox returns, and that designer's snap lines are copied into the
 * base list. In any other case, or when no ControlDesigner can be made, the base lines come back
 * unchanged.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using App.Layouts;

namespace App.Designers
{
	internal class ComboDesigner : ControlDesigner
	{
        public override IList SnapLines
        {
            get
            {
                IList baseSnapLines = base.SnapLines;



                CueTextBox theComponent = Control as CueTextBox;
                if (theComponent == null)
                {
                    return baseSnapLines;
                }



                IDesigner textDesigner = TypeDescriptor.CreateDesigner(theComponent.GetTextBox(), typeof(IDesigner));
                if (textDesigner == null)
                {
                    return baseSnapLines;
                }

                // Initialize must run before SnapLines is read; the using block then disposes this
                // throwaway designer.
                textDesigner.Initialize(theComponent.GetTextBox());
                using (textDesigner)
                {
                    ControlDesigner cDesigner = textDesigner as ControlDesigner;
                    if (cDesigner == null)
                    {
                        return baseSnapLines;
                    }



                    foreach (SnapLine snapLine in cDesigner.SnapLines)
                    {
                        // Each copied line becomes Baseline whatever its type and is shifted by
                        // the text box's Top, e.g. offset 13 with Top 4 gives 17 in this control.
                        baseSnapLines.Add(new SnapLine(SnapLineType.Baseline, snapLine.Offset + theComponent.GetTextBox().Top, snapLine.Filter, snapLine.Priority));
                    }
                }



                return baseSnapLines;
            }
        }
    }
}
