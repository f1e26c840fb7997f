using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using App.Components;
using App.Layouts;
using App.Printing;
using Xunit;

namespace Articles.Tests
{
    public class HtmlLabelTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }

        // The markup parser wraps the text in a root element whose name is a hidden string, so
        // under the stand-in no markup loads; the runs it would make are added to the label's
        // text block directly.
        static void AddRun(HtmlLabel label, string text, PageInfo link)
        {
            object block = typeof(HtmlLabel).GetField("textBlock", Any).GetValue(label);
            object run = Call(block, "CreateNode", new object[] { null });
            Call(run, "SetText", text);
            if (link != null)
            {
                Call(run, "setUnderline", true);
                Call(run, "SetForeColor", Color.Blue);
                Call(run, "SetImage", link);
            }
            Call(block, "AddNode", run);
        }

        [Fact]
        public void MessageTextBoxWithALinkDrawsItAndRaisesLinkClicked()
        {
            using (var form = new Form())
            {
                var label = new MessageTextBox();
                label.AutoSize = false;
                label.Size = new Size(300, 60);
                label.Text = "Read <a href=\"http://127.0.0.1/a\">the article</a>";
                Assert.StartsWith(App2.ResourceStrings.aith(), (string)label.GetLinks()[0]);

                var link = (PageInfo)Activator.CreateInstance(typeof(PageInfo), true);
                link.SetName("http://127.0.0.1/a");
                AddRun(label, "Read", null);
                AddRun(label, " ", null);
                AddRun(label, "article", link);
                PageInfo clicked = null;
                label.AddLinkClicked((sender, e) => clicked = e.Page());
                form.Controls.Add(label);
                form.Show();

                Point? linkPixel = null;
                int dark = 0;
                using (var bitmap = new Bitmap(300, 60))
                {
                    label.DrawToBitmap(bitmap, new Rectangle(0, 0, 300, 60));
                    for (int x = 0; x < 300; x++)
                        for (int y = 0; y < 60; y++)
                        {
                            Color c = bitmap.GetPixel(x, y);
                            if (c.B > 150 && c.R < 100 && c.G < 100 && linkPixel == null) linkPixel = new Point(x, y);
                            else if (c.GetBrightness() < 0.4f) dark++;
                        }
                }
                Assert.True(dark > 0);
                Assert.NotNull(linkPixel);

                Call(label, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.Null(clicked);
                Call(label, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, linkPixel.Value.X, linkPixel.Value.Y, 0));
                Assert.Same(link, clicked);
            }
        }
    }
}
