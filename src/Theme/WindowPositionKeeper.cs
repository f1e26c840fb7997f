/*
 * Saves the position, size, visibility and window state of chosen controls, and the column widths
 * of chosen list views, to the current user's registry when their form closes, then restores them
 * when the target loads. It works as a designer extender. Per-control flags live in
 * ControlPositionState objects kept in a hashtable keyed by control, and each one records its
 * control's bounds and visibility from the control's own events while in the normal window state.
 * Setting TargetControl subscribes to the target's Load. OnTargetLoad builds the registry path
 * from the chain of parent names, restores every tracked control and subscribes to the form's
 * Closed, whose handler writes the tracked values back.
 */
namespace Theme {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.Win32;
    [DefaultMember("Item")]
    [Designer(typeof(WindowPositionKeeperDesigner))]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(WindowPositionKeeper))]
    [ProvideProperty("SavePosition", typeof(Control))]
    [ProvideProperty("SaveColumnWidths", typeof(ListView))]
    public class WindowPositionKeeper : Component, IExtenderProvider {
        private string registryPath;                                                                    // root registry folder to store entries in
        private string parentPath;// registry subfolder within registryPath to store entries for this
        // saved instance in
        private Hashtable states;// memory saved configuration
        /// <summary>
        /// Returns the state for a control, creating it on first request; creation subscribes to
        /// the control's Resize, Move and VisibleChanged events, so tracking starts at the first
        /// lookup.
        /// </summary>
        [SpecialName]
        public ControlPositionState GetState(object target) {
            ControlPositionState state = GetOrCreateState(target);
            return state;
        }
        [SpecialName]
        public void SetState(object target, ControlPositionState state) {
            GetOrCreateState(target);
        }
        /// <summary>
        /// Root under HKEY_CURRENT_USER; keys are built by plain concatenation with the parent path
        /// and control name, so separators come only from those parts.
        /// </summary>
        [Category("WindowPosition")]
        [DefaultValue("Software\\Contoso\\WinConsole\\WindowPosition")]
        [Description("Registry path to store controls' positions")]
        public string RegistryBasePath {
            get {
                string path = registryPath;
                return path;
            }
            set {
                registryPath = value;
            }
        }
        [Browsable(false)]
        public Control TargetControl {
            get {
                Control control = targetControl;
                return control;
            }
            // Assigning the same control again does nothing. Otherwise the Load and Closed
            // subscriptions on the previous form are removed first, so the old form no longer
            // triggers restore or save. At design time nothing is hooked. A Form target is stored
            // in targetForm at once; for a UserControl only Load is hooked, and its form is found
            // when it loads.
            set {
                bool unchanged = targetControl == value;
                if (unchanged) { } else {
                    bool notDesigning = !DesignMode;
                    Form oldForm;
                    bool hasOldForm;
                    if (notDesigning) {
                        oldForm = targetForm;
                        hasOldForm = oldForm != null;
                        if (hasOldForm) {
                            oldForm.Closed -= new EventHandler(OnTargetFormClosed);
                            oldForm.Load -= new EventHandler(OnTargetLoad);
                        }
                    }
                    targetControl = value;
                    bool attach = !DesignMode;
                    if (attach) {
                        bool isForm = targetControl is Form;
                        if (isForm) {
                            targetForm = (Form) targetControl;
                            targetForm.Load += new EventHandler(OnTargetLoad);
                        } else {
                            bool isUserControl = targetControl is UserControl;
                            if (isUserControl) {
                                UserControl userControl = (UserControl) targetControl;
                                userControl.Load += new EventHandler(OnTargetLoad);
                            }
                        }
                    }
                }
            }
        }
        private System.ComponentModel.Container components = null;
        private Control targetControl = null;
        private Form targetForm = null;
        public WindowPositionKeeper() {
            registryPath = App2.ResourceStrings.ajne();
            states = new Hashtable();
        }
        /// <summary>
        /// Runs the parameterless constructor first, then adds itself to the designer's container
        /// so the container tracks it.
        /// </summary>
        public WindowPositionKeeper(System.ComponentModel.IContainer container) : this() {
            container.Add(this);
            InitializeComponent();
        }
        /// <summary>
        /// A missing key reads back as null from the Hashtable, which triggers creation; the new
        /// state is stored so later calls return the same object. The state's constructor casts the
        /// target to Control, so a non-Control target throws InvalidCastException.
        /// </summary>
        private ControlPositionState GetOrCreateState(object target) {
            ControlPositionState state = (ControlPositionState) states[target];
            bool missing = state == null;
            if (missing) {
                state = new ControlPositionState(target);
                states[target] = state;
            }
            ControlPositionState result = state;
            return result;
        }
        [Category("WindowPosition")]
        [Description("Save and restore Control's position and size")]
        public bool GetSavePosition(Control control) {
            bool save = GetState(control).SavePosition;
            return save;
        }
        public void SetSavePosition(Control control, bool value) {
            GetState(control).SavePosition = value;
        }
        /// <summary>
        /// The designer writes SavePosition into generated code only when it is true.
        /// </summary>
        private bool ShouldSerializeSavePosition(Control control) {
            bool save = GetState(control).SavePosition;
            bool result;
            if (save) {
                result = true;
            } else {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Resetting restores the constructor's default: true for forms, false for other controls.
        /// </summary>
        private void ResetSavePosition(Control control) {
            GetState(control).SavePosition = control is Form;
        }
        [Category("WindowPosition")]
        [Description("Save and restore ListView's column widths")]
        public bool GetSaveColumnWidths(Control control) {
            bool save = GetState(control).SaveColumnWidths;
            return save;
        }
        public void SetSaveColumnWidths(Control control, bool value) {
            GetState(control).SaveColumnWidths = value;
        }
        /// <summary>
        /// Serialized only when set, since it defaults to false.
        /// </summary>
        private bool ShouldSerializeSaveColumnWidths(Control control) {
            bool save = GetState(control).SaveColumnWidths;
            return save;
        }
        /// <summary>
        /// Writes every tracked control, not only the target, under registryPath + parentPath +
        /// ControlName. CreateSubKey creates the key when needed, so one is made even if nothing is
        /// written. Window state is written for forms only; position, size and visibility only for
        /// values the state saw while normal. Example: a form kept maximized all session stores its
        /// window state but no bounds unless it was moved or resized while normal.
        /// </summary>
        private void OnTargetFormClosed(object sender, EventArgs e) {
            foreach (DictionaryEntry entry in states) {
                ControlPositionState state = (ControlPositionState) entry.Value;
                string keyPath = registryPath + parentPath + state.ControlName;
                RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath);
                bool savePosition = state.SavePosition;
                bool isForm;
                FormWindowState windowState;
                if (savePosition) {
                    isForm = state.Target is Form;
                    if (isForm) {
                        windowState = ((Form) state.Target).WindowState;
                        key.SetValue(App2.ResourceStrings.ajnf(), (int) windowState);
                    }
                    SavePositionValues(key, state);
                }
                ListView listView = state.Target as ListView;
                string columnsPath = keyPath + App2.ResourceStrings.ajng();
                bool skipColumns = !state.SaveColumnWidths || listView == null;
                if (skipColumns) { } else {
                    RegistryKey columnsKey = Registry.CurrentUser.CreateSubKey(columnsPath);
                    // Each width is stored under its column index as text, so the third column
                    // goes under "2"; the names follow column order, not column names.
                    foreach (ColumnHeader column in listView.Columns) {
                        RegistryKey columnKey = columnsKey;
                        int index = listView.Columns.IndexOf(column);
                        columnKey.SetValue(index.ToString(), column.Width);
                    }
                }
            }
        }
        /// <summary>
        /// Ints are written as DWORD values; Visible is a bool, which the registry API stores as
        /// its string form, so RestorePosition reads it back with Convert.ToBoolean rather than a
        /// cast.
        /// </summary>
        private void SavePositionValues(RegistryKey key, ControlPositionState state) {
            bool hasLocation = state.HasLocation;
            if (hasLocation) {
                key.SetValue(App2.ResourceStrings.ajnh(), state.Left);
                key.SetValue(App2.ResourceStrings.ajni(), state.Top);
            }
            bool hasSize = state.HasSize;
            if (hasSize) {
                key.SetValue(App2.ResourceStrings.ajnj(), state.Width);
                key.SetValue(App2.ResourceStrings.ajnk(), state.Height);
            }
            bool hasVisibility = state.HasVisibility;
            if (hasVisibility) {
                key.SetValue(App2.ResourceStrings.ajnl(), state.Visible);
            }
        }
        /// <summary>
        /// Builds parentPath by walking up from the target until a Form is reached, prepending
        /// separator and name at each level; the form's own name is never included. Example with S
        /// as the separator string: a target named userPanel inside a panel named box inside the
        /// form gives S + box + S + userPanel + S. For a form target the loop does not run and
        /// parentPath is just S. Without a form ancestor nothing is restored and Closed is not
        /// subscribed.
        /// </summary>
        private void OnTargetLoad(object sender, EventArgs e) {
            Control parent = targetControl;
            parentPath = App2.ResourceStrings.aiad();
            while (!(parent is Form) && parent != null) {
                parentPath = App2.ResourceStrings.aiad() + parent.Name + parentPath;
                parent = parent.Parent;
            }
            targetForm = parent as Form;
            bool noForm = targetForm == null;
            if (noForm) { } else {
                targetForm.Closed += new EventHandler(OnTargetFormClosed);
                // Layout is suspended around the restore so the many Location and Size assignments
                // lead to one layout at the end.
                targetControl.SuspendLayout();
                foreach (DictionaryEntry entry in states) {
                    ControlPositionState state = (ControlPositionState) entry.Value;
                    string keyPath = registryPath + parentPath + state.ControlName;
                    bool savePosition = state.SavePosition;
                    RegistryKey key;
                    bool hasKey;
                    if (savePosition) {
                        key = Registry.CurrentUser.OpenSubKey(keyPath);
                        hasKey = key != null;
                        if (hasKey) {
                            RestorePosition(key, state);
                        }
                    }
                    bool saveColumns = state.SaveColumnWidths;
                    if (saveColumns) {
                        string columnsPath = keyPath + App2.ResourceStrings.ajng();
                        // OpenSubKey returns null when the key does not exist, as before anything
                        // has been saved there; RestoreColumnWidths checks for that.
                        RegistryKey columnsKey = Registry.CurrentUser.OpenSubKey(columnsPath);
                        RestoreColumnWidths(columnsKey, state);
                    }
                }
                targetControl.ResumeLayout();
            }
        }
        /// <summary>
        /// Columns without a stored width, including any beyond those that were saved, keep their
        /// current width.
        /// </summary>
        private void RestoreColumnWidths(RegistryKey key, ControlPositionState state) {
            ListView listView = state.Target as ListView;
            bool skip = listView == null || key == null;
            if (skip) { } else {
                foreach (ColumnHeader column in listView.Columns) {
                    RegistryKey columnKey = key;
                    int index = listView.Columns.IndexOf(column);
                    object width = columnKey.GetValue(index.ToString());
                    bool hasWidth = width != null;
                    if (hasWidth) {
                        column.Width = (int) width;
                    }
                }
            }
        }
        /// <summary>
        /// The location is applied only if the saved top-left corner lies inside the bounds of some
        /// attached screen. Example: a saved left of -1500 with only a 1920x1080 screen at (0,0)
        /// matches no screen, so the control keeps its current location. Left and top must both be
        /// present; a key with only one of them restores no location.
        /// </summary>
        private void RestorePosition(RegistryKey key, ControlPositionState state) {
            object left = key.GetValue(App2.ResourceStrings.ajnh());
            object top = key.GetValue(App2.ResourceStrings.ajni());
            object width = key.GetValue(App2.ResourceStrings.ajnj());
            object height = key.GetValue(App2.ResourceStrings.ajnk());
            object visible = key.GetValue(App2.ResourceStrings.ajnl());
            object windowState = key.GetValue(App2.ResourceStrings.ajnf());
            bool hasLocation = left != null && top != null;
            Point location;
            Screen[] screens;
            Rectangle bounds;
            if (hasLocation) {
                location = new Point((int) left, (int) top);
                screens = Screen.AllScreens;
                foreach (Screen screen in screens) {
                    bounds = screen.Bounds;
                    bool onScreen = bounds.Contains(location);
                    if (onScreen) {
                        state.Target.Location = location;
                        break;
                    }
                }
            }
            {
                Form form = state.Target as Form;
                {
                    bool hasWindowState = form != null && windowState != null;
                    if (hasWindowState) {
                        // Before a maximized state is applied, MaximumSize is capped to the
                        // working area of the form's screen; for any other state an empty Size
                        // removes the cap.
                        bool maximized = (FormWindowState) windowState == FormWindowState.Maximized;
                        if (maximized) {
                            Form maximizedForm = form;
                            bounds = Screen.GetWorkingArea(form);
                            maximizedForm.MaximumSize = bounds.Size;
                        } else {
                            form.MaximumSize = new Size();
                        }
                        form.WindowState = (FormWindowState) windowState;
                        // A form saved while minimized comes back in the normal state rather than
                        // minimized.
                        bool minimized = form.WindowState == FormWindowState.Minimized;
                        if (minimized) {
                            form.WindowState = FormWindowState.Normal;
                        }
                    }
                    {
                        // Size is restored for any non-form control, but for forms only when the
                        // border style allows resizing or is None.
                        bool restoreSize = width != null && height != null && (form == null || form.FormBorderStyle == FormBorderStyle.Sizable || form.FormBorderStyle == FormBorderStyle.SizableToolWindow || form.FormBorderStyle == FormBorderStyle.None);
                        if (restoreSize) {
                            state.Target.Size = new Size((int) width, (int) height);
                        }
                        {
                            // Visibility is restored only for non-form controls; a form's
                            // visibility is left to whatever shows it.
                            bool restoreVisible = visible != null && form == null;
                            if (restoreVisible) {
                                state.Target.Visible = Convert.ToBoolean(visible);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Offers the extender properties to every Control in the designer.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee) {
            bool isControl = extendee is Control;
            bool result;
            if (isControl) {
                result = true;
            } else {
                result = false;
            }
            return result;
        }
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        /// <summary>
        /// Holds one control's save flags and its last normal-state bounds and visibility. Each Has
        /// flag stays false until the matching event has fired at least once, which tells the
        /// closing handler whether there is a value to write.
        /// </summary>
        public class ControlPositionState : IDisposable {
            private bool isForm;
            public Control Target;
            public string ControlName;                 // registry subfolder name for this control
            public bool SavePosition;
            public bool SaveColumnWidths;
            public bool IsChanged;
            public int Left;
            public int Top;
            public bool HasSize = false;
            public int Width;
            public int Height;
            public bool HasVisibility = false;
            public bool Visible;
            public bool HasLocation = false;
            private bool disposed = false;
            public ControlPositionState(object target) {
                SavePosition = target is Form;
                SaveColumnWidths = false;
                IsChanged = false;
                Target = (Control) target;
                isForm = target is Form;
                // A form's key is the parent path itself, so its ControlName is empty rather than
                // the form's name.
                ControlName = target is Form ? string.Empty : Target.Name;
                Target.Resize += new EventHandler(OnTargetResize);
                Target.Move += new EventHandler(OnTargetMove);
                Target.VisibleChanged += new EventHandler(OnTargetVisibleChanged);
            }
            /// <summary>
            /// Bounds are captured only for non-forms or while a form is in the normal window
            /// state. Maximizing also raises Resize and Move, and skipping those keeps the last
            /// normal values. Example: an 800x600 form that is then maximized still records
            /// 800x600.
            /// </summary>
            private void OnTargetResize(object sender, EventArgs e) {
                bool normal = !isForm || ((Form) Target).WindowState == FormWindowState.Normal;
                if (normal) {
                    HasSize = true;
                    Width = Target.Width;
                    Height = Target.Height;
                }
            }
            private void OnTargetMove(object sender, EventArgs e) {
                bool normal = !isForm || ((Form) Target).WindowState == FormWindowState.Normal;
                if (normal) {
                    HasLocation = true;
                    Left = Target.Left;
                    Top = Target.Top;
                }
            }
            private void OnTargetVisibleChanged(object sender, EventArgs e) {
                bool normal = !isForm || ((Form) Target).WindowState == FormWindowState.Normal;
                if (normal) {
                    HasVisibility = true;
                    Visible = Target.Visible;
                }
            }
            /// <summary>
            /// Removes the three event subscriptions once; later calls do nothing.
            /// </summary>
            public void Dispose() {
                bool notDisposed = !disposed;
                if (notDisposed) {
                    bool hasTarget = Target != null;
                    if (hasTarget) {
                        Target.Resize -= new EventHandler(OnTargetResize);
                        Target.Move -= new EventHandler(OnTargetMove);
                        Target.VisibleChanged -= new EventHandler(OnTargetVisibleChanged);
                    }
                    disposed = true;
                }
            }
        }
    }
}
