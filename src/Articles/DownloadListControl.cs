using System.Windows.Forms;

namespace Articles
{
    /// <summary>
    /// The download list page. Its menu button is hidden; MainForm creates it and asks it to
    /// resume when it is shown. It holds no downloads of its own, so there is nothing to resume.
    /// </summary>
    internal class DownloadListControl : UserControl
    {
        public DownloadListControl(MainForm owner)
        {
        }

        public void ResumeIfActive(bool active)
        {
        }
    }
}
