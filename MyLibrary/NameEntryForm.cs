using System.Drawing;
using System.Windows.Forms;

namespace PhotoProjectApp
{
    /// <summary>
    /// The navigator's small name dialogs: a prompt, a text box, OK and Cancel.
    /// </summary>
    public class NameEntryForm : PlainDialog
    {
        public TextBox textBox1 = new TextBox();
        protected Label promptLabel = new Label();

        public NameEntryForm(string title, string prompt) : base(title, 320, 110)
        {
            StartPosition = FormStartPosition.Manual;
            promptLabel.Text = prompt;
            promptLabel.SetBounds(10, 10, 300, 18);
            textBox1.SetBounds(10, 30, 300, 22);
            Controls.AddRange(new Control[] { promptLabel, textBox1 });
            AddOkCancel();
        }
    }

    public class RenameFileDialogForm : NameEntryForm
    {
        public RenameFileDialogForm() : base("Rename file", "New name:") { }

        // the name shown to start from
        public string FileOriginalFullPath
        {
            set { textBox1.Text = System.IO.Path.GetFileName(value); }
        }

        // the new name with its extension
        public string NewFileNameOnly
        {
            get { return textBox1.Text; }
        }
    }

    public class RenameFolderDialogForm : NameEntryForm
    {
        public RenameFolderDialogForm() : base("Rename folder", "New folder name:") { }

        // the name shown to start from
        public string OriginalFolderName
        {
            set { textBox1.Text = System.IO.Path.GetFileName(value.TrimEnd('\\', '/')); }
        }

        // the name only; the caller joins it to the current folder
        public string NewFolderName
        {
            get { return textBox1.Text; }
        }
    }

    public class AnimeForm : NameEntryForm
    {
        public AnimeForm() : base("New folder", "Folder name:") { }

        public string DefaultFolderName
        {
            get { return textBox1.Text; }
        }
    }
}

namespace PhotoView
{
    public class NewFolderDlg : PhotoProjectApp.NameEntryForm
    {
        private CheckBox openFolderChk = new CheckBox();

        public NewFolderDlg() : base("New folder", "Folder name:")
        {
            openFolderChk.Text = "Open the new folder";
            openFolderChk.SetBounds(10, 56, 200, 20);
            Controls.Add(openFolderChk);
        }

        public string NewFolderName
        {
            get { return textBox1.Text; }
            set { textBox1.Text = value; }
        }

        // switch to the new folder once it is made
        public bool OpenFolder
        {
            get { return openFolderChk.Checked; }
        }
    }
}
