using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using App.Components;
using App.Layouts;
using Dialogs;
using Xunit;

namespace Articles.Tests
{
    public class UiToolkitTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static Bitmap Snapshot(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        [Fact]
        public void IconTextButtonDrawsItsCheckedStateDifferently()
        {
            using (Form form = new Form())
            {
                IconTextButton button = new IconTextButton { Title = "Tasks", Size = new Size(97, 28) };
                button.CheckedTopColor = Color.FromArgb(255, 0, 0);
                button.EnabledColor = Color.Blue;
                form.Controls.Add(button);
                form.Show();
                Color before = Snapshot(button).GetPixel(48, 4);

                button.Checked = true;
                Color after = Snapshot(button).GetPixel(48, 4);

                Assert.True(button.Checked);
                Assert.NotEqual(before.ToArgb(), after.ToArgb());
                Assert.Equal(Color.Blue, Field<Label>(button, "titleLabel").ForeColor);
            }
        }

        [Fact]
        public void IconTextButtonHandsItsDialogResultToItsForm()
        {
            using (Form form = new Form())
            {
                IconTextButton button = new IconTextButton { Title = "Yes", DialogResult = DialogResult.Yes };
                form.Controls.Add(button);
                form.Show();

                button.PerformClick();

                Assert.Equal(DialogResult.Yes, form.DialogResult);
            }
        }

        [Fact]
        public void ItemPickerDialogFiltersItsItemsAndReturnsThePickedOne()
        {
            using (ItemPickerDialog dialog = new ItemPickerDialog(new List<string> { "alpha", "beta", "alphabet" }))
            {
                dialog.Show();
                DataGridView grid = Field<DataGridView>(dialog, "SelL");
                CueTextBox filter = Field<CueTextBox>(dialog, "sgrpTXB");

                filter.Text = "ALPHA";
                Assert.Equal(new[] { true, false, true }, new[] { grid.Rows[0].Visible, grid.Rows[1].Visible, grid.Rows[2].Visible });

                grid.ClearSelection();
                Field<Button>(dialog, "BTN_Decide").PerformClick();
                Assert.Equal(DialogResult.None, dialog.DialogResult);

                grid.Rows[2].Selected = true;
                Field<Button>(dialog, "BTN_Decide").PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal(new List<string> { "alphabet" }, dialog.GetSelectedItems());
            }
        }

        [Fact]
        public void FormWithTheToolkitControlsOpens()
        {
            using (Form form = new Form { Size = new Size(400, 300) })
            {
                form.Controls.Add(new IconTextButton { Title = "Open", Location = new Point(8, 8) });
                form.Controls.Add(new RoundedPanel { Location = new Point(8, 48), Size = new Size(120, 60) });
                form.Controls.Add(new CueTextBox { Location = new Point(8, 120), Size = new Size(150, 29) });
                form.Controls.Add(new MessageTextBox { Location = new Point(8, 160), Size = new Size(200, 40), Text = "Hello <b>world</b>" });
                form.Show();
                Application.DoEvents();

                Assert.True(form.Visible);
                form.Close();
            }
        }
    }
}
