/*
 * At design time, when the component is first created, points its TargetControl at the first
 * component in the design container.
 */
namespace Theme {
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System;
    public class WindowPositionKeeperDesigner : ComponentDesigner {
        [Obsolete]
        public override void OnSetComponentDefaults() {
            WindowPositionKeeper keeper = (WindowPositionKeeper) Component;
            keeper.TargetControl = (Control) Component.Site.Container.Components[0];
        }
    }
}
