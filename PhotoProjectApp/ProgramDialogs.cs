/*
 * Builds the program's small modal dialogs on one base form, PlainDialog, which sets the shared
 * look and can add an OK/Cancel pair placed from the client size. AboutBox1 reads its text from a
 * static field when it is constructed, so SetAboutBoxText has to run before the box is created for
 * that text to show. RegForm strips the typed name, asks PrintingClass for the key type, and
 * writes the serial and name to the registry only for the accepted key types, staying open
 * otherwise. RipFramesForm and TabPickerForm only gather choices, which the caller reads through
 * their properties once ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MyLibrary;

namespace PhotoProjectApp
{
    /// <summary>
    /// The look the program's small dialogs share: fixed border, no minimize or maximize, not in
    /// the task bar.
    /// </summary>
    public class PlainDialog : Form
    {
        public PlainDialog(string title, int width, int height)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            // Width and height size the client area, not the outer window, so the border and title
            // bar are added on top of them.
            ClientSize = new Size(width, height);
        }

        // OK and Cancel at the bottom right; OK returns DialogResult.OK
        protected Button AddOkCancel()
        {
            Button okBtn = new Button();
            okBtn.Text = "OK";
            okBtn.DialogResult = DialogResult.OK;
            // Positions come from ClientSize, so the size must be set before this call. For a 340
            // by 130 client, OK sits at x 172 and Cancel at x 253, both at y 94, which leaves 12
            // pixels to the right of Cancel.
            okBtn.SetBounds(ClientSize.Width - 168, ClientSize.Height - 36, 75, 24);
            Button cancelBtn = new Button();
            cancelBtn.Text = "Cancel";
            cancelBtn.DialogResult = DialogResult.Cancel;
            cancelBtn.SetBounds(ClientSize.Width - 87, ClientSize.Height - 36, 75, 24);
            // Enter clicks AcceptButton and Escape clicks CancelButton, and a button's
            // DialogResult closes a modal form with that value.
            AcceptButton = okBtn;
            CancelButton = cancelBtn;
            Controls.AddRange(new Control[] { okBtn, cancelBtn });
            // OK is returned so a subclass can change its DialogResult or hook its Click, as
            // RegForm does.
            return okBtn;
        }
    }

    /// <summary>
    /// The About box; it shows the text that the start-up trial check last set.
    /// </summary>
    public class AboutBox1 : PlainDialog
    {
        /// <summary>
        /// The field is static, so every About box shares it, and it is read only in the
        /// constructor; an About box that is already open does not pick up a later change.
        /// </summary>
        private static string gAboutText = "";

        public static void SetAboutBoxText(string text)
        {
            gAboutText = text;
        }

        public AboutBox1() : base("About Image Window", 380, 170)
        {
            Label info = new Label();
            info.Text = "Image Window\r\n\r\n" + gAboutText;
            info.SetBounds(12, 12, 356, 110);
            Button okBtn = new Button();
            okBtn.Text = "OK";
            okBtn.DialogResult = DialogResult.OK;
            okBtn.SetBounds(293, 134, 75, 24);
            AcceptButton = okBtn;
            // One button serves as both accept and cancel, so Enter and Escape both close the box
            // with OK.
            CancelButton = okBtn;
            Controls.AddRange(new Control[] { info, okBtn });
        }
    }

    /// <summary>
    /// Registration: a user name and a serial number. A registered or temporary key is stored
    /// where the start-up check reads it; anything else is refused.
    /// </summary>
    public class RegForm : PlainDialog
    {
        /// <summary>
        /// Registry.SetValue takes the full key path starting with the hive name, and it creates
        /// the key if it is missing.
        /// </summary>
        private const string RegistryLoc = "HKEY_CURRENT_USER\\Software\\SystemSoft";
        private TextBox nameBox = new TextBox();
        private TextBox serialBox = new TextBox();

        public RegForm() : base("Register Image Window", 340, 130)
        {
            Label nameLbl = new Label();
            nameLbl.Text = "Name:";
            nameLbl.SetBounds(12, 15, 90, 18);
            nameBox.SetBounds(104, 12, 224, 22);
            Label serialLbl = new Label();
            serialLbl.Text = "Serial number:";
            serialLbl.SetBounds(12, 49, 90, 18);
            serialBox.SetBounds(104, 46, 224, 22);
            Controls.AddRange(new Control[] { nameLbl, nameBox, serialLbl, serialBox });
            Button okBtn = AddOkCancel();
            okBtn.DialogResult = DialogResult.None;     // closes only once the key is stored
            okBtn.Click += new EventHandler(OkBtn_Click);
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            // Both fields are trimmed before the check; on a mismatch the message is shown and the
            // dialog stays open for another try.
            if (!StoreKey(nameBox.Text.Trim(), serialBox.Text.Trim()))
            {
                MessageBox.Show("The serial number does not match the name.", "Registration",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Setting DialogResult on a modal form closes it, which this OK button no longer does
            // by itself.
            DialogResult = DialogResult.OK;
        }

        // the start-up check compares the key with the name less its spaces, commas and periods
        internal static bool StoreKey(string userName, string serial)
        {
            // Only spaces, commas and periods are dropped, so "A. B, C" is checked as "ABC"; all
            // other characters, including case, are kept.
            StringBuilder stripped = new StringBuilder();
            foreach (char c in userName)
                if (c != ' ' && c != ',' && c != '.')
                    stripped.Append(c);
            PrintingClass.KeyType keyType;
            try
            {
                keyType = PrintingClass.GetKeyType(serial, stripped.ToString());
            }
            catch (IndexOutOfRangeException)
            {
                return false;   // too short to be a key
            }
            // Only REGISTEREDKEY_SU, REGISTEREDKEY_MU and TEMPKEY pass; any other type returns
            // false and nothing is written.
            if (keyType != PrintingClass.KeyType.REGISTEREDKEY_SU && keyType != PrintingClass.KeyType.REGISTEREDKEY_MU
                && keyType != PrintingClass.KeyType.TEMPKEY)
                return false;
            // The serial goes to KV and the name to UNAME as strings. The name is stored trimmed
            // but with its spaces, commas and periods kept.
            Microsoft.Win32.Registry.SetValue(RegistryLoc, "KV", serial, Microsoft.Win32.RegistryValueKind.String);
            Microsoft.Win32.Registry.SetValue(RegistryLoc, "UNAME", userName, Microsoft.Win32.RegistryValueKind.String);
            return true;
        }
    }

    /// <summary>
    /// How many video frames to rip, and whether to a folder (in which format) or to new tabs.
    /// </summary>
    public class RipFramesForm : PlainDialog
    {
        /// <summary>
        /// The three radio buttons share this form as their container, so checking one clears the
        /// other two; they are public so the caller can see which mode was chosen.
        /// </summary>
        public RadioButton nFramesRBtn = new RadioButton();
        public RadioButton nSecsRBtn = new RadioButton();
        public RadioButton EntireVidRBtn = new RadioButton();
        private NumericUpDown framesUD = new NumericUpDown();
        private NumericUpDown secsUD = new NumericUpDown();
        private CheckBox toFolderChk = new CheckBox();
        private TextBox folderBox = new TextBox();
        private ComboBox formatCombo = new ComboBox();
        private NumericUpDown qualityUD = new NumericUpDown();

        public RipFramesForm() : base("Rip video frames", 360, 200)
        {
            nFramesRBtn.Text = "Frames:";
            nFramesRBtn.Checked = true;
            nSecsRBtn.Text = "Seconds:";
            EntireVidRBtn.Text = "Entire video";
            framesUD.Minimum = 1;
            framesUD.Maximum = 100000;
            framesUD.Value = 20;
            secsUD.Minimum = 1;
            secsUD.Maximum = 36000;
            secsUD.Value = 1;
            toFolderChk.Text = "Rip to folder:";
            formatCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            qualityUD.Minimum = 1;
            qualityUD.Maximum = 100;
            qualityUD.Value = 95;
            nFramesRBtn.SetBounds(12, 12, 90, 20);
            framesUD.SetBounds(104, 12, 80, 20);
            nSecsRBtn.SetBounds(12, 38, 90, 20);
            secsUD.SetBounds(104, 38, 80, 20);
            EntireVidRBtn.SetBounds(12, 64, 120, 20);
            toFolderChk.SetBounds(12, 98, 100, 20);
            folderBox.SetBounds(114, 96, 234, 22);
            // The items are the enum values themselves, so RipToDiskImageFormat casts SelectedItem
            // straight back. Index 0 makes Jpg the default, and DropDownList keeps the user from
            // typing free text.
            formatCombo.Items.AddRange(new object[] { Utility.ImageFileType.Jpg, Utility.ImageFileType.Bmp, Utility.ImageFileType.Png, Utility.ImageFileType.Tif });
            formatCombo.SelectedIndex = 0;
            formatCombo.SetBounds(114, 126, 80, 22);
            Label qualityLbl = new Label();
            qualityLbl.Text = "Jpeg quality:";
            qualityLbl.SetBounds(204, 129, 80, 18);
            qualityUD.SetBounds(288, 126, 60, 20);
            Controls.AddRange(new Control[] { nFramesRBtn, framesUD, nSecsRBtn, secsUD, EntireVidRBtn, toFolderChk,
                folderBox, formatCombo, qualityLbl, qualityUD });
            AddOkCancel();
        }

        /// <summary>
        /// The up-down limits keep these values within their ranges, for example 1 to 100000
        /// frames, so the int casts cannot overflow. Each value is read no matter which radio
        /// button is checked.
        /// </summary>
        public int FramesForward { get { return (int)framesUD.Value; } }
        public int SecsForward { get { return (int)secsUD.Value; } }
        public int JpegQuality { get { return (int)qualityUD.Value; } }
        public bool RipToFolder { get { return toFolderChk.Checked; } }
        public Utility.ImageFileType RipToDiskImageFormat { get { return (Utility.ImageFileType)formatCombo.SelectedItem; } }
        /// <summary>
        /// The folder text is returned as typed; nothing here checks that it exists.
        /// </summary>
        public string TargetFolder { get { return folderBox.Text; } }
    }

    /// <summary>
    /// Lists other tabs by their captions, for the blend with the image in another tab.
    /// </summary>
    public class TabPickerForm : PlainDialog
    {
        private ListBox tabsLb = new ListBox();
        /// <summary>
        /// The windows run parallel to the list box items because AddTab appends to both, so index
        /// i matches in each; the list box is not sorted, which keeps them aligned.
        /// </summary>
        private System.Collections.ArrayList gWindows = new System.Collections.ArrayList();

        public TabPickerForm() : base("Blend with the image in a tab", 300, 220)
        {
            tabsLb.SetBounds(10, 10, 280, 160);
            Controls.Add(tabsLb);
            AddOkCancel();
        }

        public void AddTab(string caption, ImgWindow.imgWnd window)
        {
            tabsLb.Items.Add(caption);
            gWindows.Add(window);
        }

        // the image window of the tab picked, or null when none is
        public ImgWindow.imgWnd PickedWindow
        {
            get
            {
                // SelectedIndex is -1 when nothing is picked, including when no tab was added.
                if (tabsLb.SelectedIndex < 0)
                    return null;
                return (ImgWindow.imgWnd)gWindows[tabsLb.SelectedIndex];
            }
        }
    }
}
