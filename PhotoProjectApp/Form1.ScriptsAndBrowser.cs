/*
 * Runs one-click image corrections on the active image window and hosts a web browser inside the
 * form's workspace. Each correction handler follows the same sequence: capture the window's
 * identifier and path, call SetupScriptItems, add steps to gBatchProcess, call
 * PrepareUIForScriptRun, run the script synchronously, pass the outcome to ScriptPostProcess, then
 * point the Apply link back at itself. The browser part hides the image layout, creates the
 * WebBrowser, status strip and timer once and reuses them, and picks a home, folder or help
 * destination from the requested target and the current URL. LeaveBrowserCmd undoes that layout
 * swap. Pop-up links are cancelled and reopened in the same control through a 300 ms timer and
 * CleanupURL, and screen capture passes images to PasteToNewTab through the clipboard.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ImgWindow;
using MyLibrary;
using Microsoft.Win32;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;

namespace PhotoProjectApp
{
    public partial class Form1 : Form
    {    
       /**########################################################################*/
       /**########################### REFACTORIZATIONS ############################*/
       /**########################################################################*/
  
       #region editCorrelationToolPanel
       #region colorCorrelation
	    protected void DoCorrectColor(EventArgs e)
	    {
            // With no active image window nothing is queued or run, and the Apply link keeps
            // whatever handler it already has.
            if (ActiveImageWindow() == null)
               return;
            
            // The identifier and full path are read before the script runs and handed to
            // ScriptPostProcess, together with a fresh ActiveImageWindow() call made after the
            // run.
            Guid associatedGuid = ActiveImageWindow().Identifier;
            string filenameWithPath = ActiveImageWindow().FileNameFull;

            // SetupScriptItems has to run before the preset adds its steps to gBatchProcess,
            // because the steps are appended to the shared batch object that ExecuteScript then
            // runs.
            SetupScriptItems(ActiveImageWindow());
            gIScripts.EnhanceColor(gBatchProcess);
            PrepareUIForScriptRun();

            // ExecuteScript returns true when the script completes, so the negation yields true
            // for an aborted run; ScriptPostProcess receives this flag either way.
            bool wasAborted = !(gBatchProcess.ExecuteScript());
            
            ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

            // Removing ScriptAbortBtn_Click and re-adding this method leaves the Apply link
            // rerunning the color correction on its next click; removing a delegate that is not
            // subscribed does nothing.
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoCorrectColor);
            UpdateStatusItems();
	    }
       #endregion

       #region softerSurfaceOptimizer
	    protected void DoSofterSurfaceOptimizer(EventArgs e)
	    {
            if (ActiveImageWindow() == null)
                return;

            Guid associatedGuid = ActiveImageWindow().Identifier;
            string filenameWithPath = ActiveImageWindow().FileNameFull;

            // Same run sequence as DoCorrectColor, but the script steps come from the
            // GentleOptimizerWithSoften preset.
            SetupScriptItems(ActiveImageWindow());
            gIScripts.GentleOptimizerWithSoften(gBatchProcess);
            PrepareUIForScriptRun();

            bool wasAborted = !(gBatchProcess.ExecuteScript());
       
            ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoSofterSurfaceOptimizer);
            UpdateStatusItems();
	    }
       #endregion

       #region quickSurfaceOptimizer
	    protected void DoQuickSurfaceOptimizer(EventArgs e) 
	    {
            if (ActiveImageWindow() == null)
                return;

            Guid associatedGuid = ActiveImageWindow().Identifier;
            string filenameWithPath = ActiveImageWindow().FileNameFull;

            // Same run sequence, with the steps supplied by the QuickSharpNShine preset.
            SetupScriptItems(ActiveImageWindow());
            gIScripts.QuickSharpNShine(gBatchProcess);
            PrepareUIForScriptRun();

            bool wasAborted = !(gBatchProcess.ExecuteScript());
        
            ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoQuickSurfaceOptimizer);
            UpdateStatusItems();
	    }
       #endregion

       #region blurSharply
	    protected void DoBlurSharply(EventArgs e)
	    {
            if (ActiveImageWindow() == null)
                return;

            Guid associatedGuid = ActiveImageWindow().Identifier;
            string filenameWithPath = ActiveImageWindow().FileNameFull;

            // Same run sequence, with the steps supplied by the SharpRepairLoop preset.
            SetupScriptItems(ActiveImageWindow());
            gIScripts.SharpRepairLoop(gBatchProcess);
            PrepareUIForScriptRun();

            bool wasAborted = !(gBatchProcess.ExecuteScript());
        
            ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoBlurSharply);
            UpdateStatusItems();
	    }
       #endregion

       #region normalizeScaling
	    protected void DoNormalize(EventArgs e)
	    {
            if (ActiveImageWindow() == null)
                return;

            Guid associatedGuid = ActiveImageWindow().Identifier;
            string filenameWithPath = ActiveImageWindow().FileNameFull;

            SetupScriptItems(ActiveImageWindow());
            // A single Normalize step whose threshold is twice the slider value, so a SharpnessTB
            // value of 10 gives a ThresholdValue of 20.
            BatchStep normalizeIt = new BatchStep(StepType.Normalize);
            normalizeIt.ThresholdValue = SharpnessTB.Value * 2;
            gBatchProcess.AddStep(normalizeIt);

            PrepareUIForScriptRun();

            bool wasAborted = !(gBatchProcess.ExecuteScript());
        
            ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoNormalize);
            UpdateStatusItems();
	    }
       #endregion

       #region contrastEQ
	    protected void DoContrastEQ(EventArgs e)
	    {
            if (ActiveImageWindow() == null)
                return;

            Guid associatedGuid = ActiveImageWindow().Identifier;
            string filenameWithPath = ActiveImageWindow().FileNameFull;

            SetupScriptItems(ActiveImageWindow());
            // A single AutoContrast step whose first parameter is the raw slider value, unscaled.
            BatchStep contrastIt = new BatchStep(StepType.AutoContrast);
            contrastIt.Param1 = SharpnessTB.Value;
            gBatchProcess.AddStep(contrastIt);

            PrepareUIForScriptRun();

            bool wasAborted = !(gBatchProcess.ExecuteScript());
        
            ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoContrastEQ);
            UpdateStatusItems();
	    }
       #endregion
       #region compressMids
            protected void DoCompressMids(EventArgs e)
            {
                if (ActiveImageWindow() == null)
                    return;

                Guid associatedGuid = ActiveImageWindow().Identifier;
                string filenameWithPath = ActiveImageWindow().FileNameFull;

                SetupScriptItems(ActiveImageWindow());

                // The two positive parameters and the one negative parameter share the slider's
                // magnitude: a SharpnessTB value of 15 yields Param1 = 15, Param2 = 15, Param3 =
                // -15.
                BatchStep curveUp = new BatchStep(StepType.HighLowAdjust);
                curveUp.Param1 = SharpnessTB.Value;
                curveUp.Param2 = SharpnessTB.Value;
                curveUp.Param3 = -SharpnessTB.Value;
                gBatchProcess.AddStep(curveUp);

                PrepareUIForScriptRun();

                bool wasAborted = !(gBatchProcess.ExecuteScript());

                ScriptPostProcess(wasAborted, ActiveImageWindow(), filenameWithPath, associatedGuid);

                ApplyCorrelationCtrl.Text = "Apply";
                ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(ScriptAbortBtn_Click);
                ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoCompressMids);
                UpdateStatusItems();
            }
       #endregion
       #endregion

       #region productSupport
     #region displayVal
	    private void BrowseWebBtn_Click(object sender, EventArgs e)
	    {
            StartupWebBrowser(BrowsingTarget.HomePage, "");
	    }

        /// <summary>
        /// Sets at most one of the three flags, then swaps the workspace into browser layout, and
        /// afterwards navigates only if a flag was set. Targets with no case here, such as
        /// CompanyPage and Register, show the browser without navigating.
        /// </summary>
        private void StartupWebBrowser(BrowsingTarget browseWhat, string targetURI)
        {
            bool doingHomePage = false;
            bool doingFileSystem = false;
            bool doingHelpSystem = false;

            // When no browser exists yet, the target maps straight to its flag because there is no
            // current page to compare with.
            if (WebBrowser1 == null)
                switch (browseWhat)
                {
                    case BrowsingTarget.HomePage:
                        doingHomePage = true;
                        break;
                    case BrowsingTarget.HelpSystem:
                        doingHelpSystem = true;
                        break;
                    case BrowsingTarget.FileSystem:
                        doingFileSystem = true;
                        break;
                }
            else 
                switch (browseWhat)
                {
                    case BrowsingTarget.HomePage:
                        if (WebBrowser1.Url == null)
                            doingHomePage = true;
                        else
                            if (WebBrowser1.Url.ToString().Contains("HELP.HTML"))
                                doingHomePage = true;
                            else if((WebBrowser1.Url.ToString().Contains("file:///")) && 
                                    (!(WebBrowser1.Url.ToString().Contains(".htm"))) && 
                                    (!(WebBrowser1.Url.ToString().Contains(".html"))) && 
                                    (!(WebBrowser1.Url.ToString().Contains(".asp"))) &&
                                    (!(WebBrowser1.Url.ToString().Contains(".php"))) &&
                                    (!(WebBrowser1.Url.ToString().Contains("aspx"))))
                                doingHomePage = true;
                        break;
                    case BrowsingTarget.HelpSystem:
                        doingHelpSystem = true;
                        break;
                    case BrowsingTarget.FileSystem:
                        if (WebBrowser1.Url != null)
                            if (WebBrowser1.Url.ToString().Contains("HELP.HTML"))
                                doingFileSystem = true;
                            else if (WebBrowser1.Url.ToString().Contains("file:///"))
                            {
                                if ((WebBrowser1.Url.ToString().Contains(".htm")) ||
                                   (WebBrowser1.Url.ToString().Contains(".html")) ||
                                   (WebBrowser1.Url.ToString().Contains(".asp")) ||
                                   (WebBrowser1.Url.ToString().Contains(".php")) ||
                                   (WebBrowser1.Url.ToString().Contains("aspx")))
                                    doingFileSystem = true;
                            }
                            else
                                doingFileSystem = true;
                        break;
                }
            // Tabs are toggled visible only when an image window exists and tabControl1 is hidden;
            // gTabControl is then hidden along with the rest of the image layout.
            ImgWindow.imgWnd activeWindow = ActiveImageWindow();
            if (activeWindow != null)
                if (!(tabControl1.Visible))
                    ToggleTabsVisibleCmd();

            if (gStatusStrip.Visible)
                gStatusStrip.Visible = false;

            gTabControl.Visible = false;
            gToolPanel.Hide();

            if (gImgWndUnAttached != null)
                if (gImgWndUnAttached.Visible)
                    gImgWndUnAttached.Hide();  

            gWorkSpace.Dock = DockStyle.Fill;
            // DoEvents lets the hide and dock changes take effect before the toolbar and browser
            // are added, so InternetBrowserArranger reads the filled workspace size.
            Application.DoEvents();

            WorkAreaBrowserTools.Visible = true;
            WorkAreaBrowserTools.Enabled = true;
            gWorkSpace.Controls.Add(WorkAreaBrowserTools);
            WorkAreaBrowserTools.Dock = DockStyle.Top;

            // The browser and its event wiring are created only on the first call. Later calls
            // reuse the same instance, which keeps its history and avoids attaching the handlers
            // twice.
            if (WebBrowser1 == null)
            {
                WebBrowser1 = new WebBrowser();
                WebBrowser1.CanGoBackChanged += new EventHandler(webBrowser1_CanGoBackChanged);
                WebBrowser1.CanGoForwardChanged += new EventHandler(webBrowser1_CanGoForwardChanged);
                // ScriptErrorsSuppressed keeps page script errors from raising dialogs over the
                // application.
                WebBrowser1.ScriptErrorsSuppressed = true;
                WebBrowser1.Navigated += new WebBrowserNavigatedEventHandler(WebBrowser1_Navigated);
                WebBrowser1.Navigating +=new WebBrowserNavigatingEventHandler(WebBrowser1_Navigating);
                WebBrowser1.NewWindow += new CancelEventHandler(WebBrowser1_NewWindow);
                WebBrowser1.StatusTextChanged += new EventHandler(WebBrowser1_StatusTextChanged);
            }

            if (WebStatusStrip == null)
            {
                WebStatusStrip = new System.Windows.Forms.StatusStrip();
                statusTextLabel = new System.Windows.Forms.ToolStripStatusLabel();
                WebStatusStrip.Items.Add(statusTextLabel);
            }

            gWorkSpace.Controls.Add(WebStatusStrip);
            WebStatusStrip.Dock = DockStyle.Bottom;
            WebStatusStrip.Visible = true;

            // The 300 ms timer is what WebBrowser1_NewWindow starts to defer navigation to a
            // pop-up link.
            if (delayedNavigationTimer == null)
                delayedNavigationTimer = new System.Windows.Forms.Timer();
            
            delayedNavigationTimer.Tick +=new EventHandler(delayedNavigationTimer_Tick);
            delayedNavigationTimer.Interval = 300;

            gWorkSpace.Controls.Add(WebBrowser1);
            // Setting OnArrange makes later layout passes size the browser; the direct call sizes
            // it now, before the first navigation.
            OnArrange = InternetBrowserArranger;
            InternetBrowserArranger();

            if (doingHomePage)
                WebBrowser1.GoHome();
            else if (doingFileSystem)
                WebBrowser1.Navigate("file:///C:/");
            else if (doingHelpSystem)
            {
               // The help file is resolved next to the executable, taken from the first
               // command-line argument. For an executable at C:\App\P.exe and target ResizeHelp,
               // it navigates to C:\App\help.htm#ResizeHelp.
               string[] args = System.Environment.GetCommandLineArgs();
               StringBuilder cmdLine = new StringBuilder(args[0]);
               string finalDirectory = System.IO.Path.GetDirectoryName(cmdLine.ToString());
               StringBuilder fullName = new StringBuilder(finalDirectory + "\\help.htm");
               WebBrowser1.Navigate(fullName.ToString() + "#" + targetURI);
            }
        }

        /// <summary>
        /// A string-driven variant of StartupWebBrowser. "HomePage" and "FileSystem" select those
        /// modes, and any other value is treated as a help anchor in help.html. It performs the
        /// layout swap before deciding the destination.
        /// </summary>
        private void StartupWebBrowserX(string HelpSection)
        {
            ImgWindow.imgWnd activeWindow = ActiveImageWindow();
            if (activeWindow != null)
               if (!(tabControl1.Visible))
                 ToggleTabsVisibleCmd();

            if (gStatusStrip.Visible)
                gStatusStrip.Visible = false; 
            
            gTabControl.Visible = false;
            gToolPanel.Hide();

            if (gImgWndUnAttached != null)
               if (gImgWndUnAttached.Visible)
                  gImgWndUnAttached.Hide();
 
            gWorkSpace.Dock = DockStyle.Fill;
            Application.DoEvents();

            WorkAreaBrowserTools.Visible = true;
            WorkAreaBrowserTools.Enabled = true;
            gWorkSpace.Controls.Add(WorkAreaBrowserTools);
            WorkAreaBrowserTools.Dock = DockStyle.Top;

            bool doingHomePage = false;
            bool doingFileSystem = false;
            bool doingHelpSystem = false;
       
            // CompareTo returning 0 is an exact, case-sensitive match, so "homepage" falls through
            // to the help branch.
            if (HelpSection.CompareTo("HomePage") == 0 || HelpSection.CompareTo("FileSystem") == 0)
            {  
               if (WebBrowser1 == null)
               {
                  if (HelpSection.CompareTo("FileSystem") == 0)
                     doingFileSystem = true;
                  else
                     doingHomePage = true;
               }
               else
               {
                  if (WebBrowser1.Url.ToString().Contains("HELP.HTML"))
                     if (HelpSection.CompareTo("FileSystem") == 0)
                        doingFileSystem = true;
                     else
                        doingHomePage = true;
                  else
                  {
                     if (!(WebBrowser1.Url.ToString().Contains("file:///")) && (HelpSection.CompareTo("FileSystem") == 0))
                        doingFileSystem = true;
                     else if ((HelpSection.CompareTo("HomePage") == 0) && (!(WebBrowser1.Url.ToString().Contains("http://"))))
                           doingHomePage = true;
                     else if ((WebBrowser1.Url.ToString().Contains(".htm")) || (WebBrowser1.Url.ToString().Contains(".html")) ||
                               (WebBrowser1.Url.ToString().Contains(".asp")) || (WebBrowser1.Url.ToString().Contains(".php")) ||
                               (WebBrowser1.Url.ToString().Contains("aspx")))
                        if (HelpSection.CompareTo("FileSystem") == 0)
                           doingFileSystem = true; 
                  }
               }
            }
            else
                doingHelpSystem = true;

            if (WebBrowser1 == null)
            {
                WebBrowser1 = new WebBrowser();
                WebBrowser1.CanGoBackChanged += new EventHandler(webBrowser1_CanGoBackChanged);
                WebBrowser1.CanGoForwardChanged += new EventHandler(webBrowser1_CanGoForwardChanged);
                WebBrowser1.ScriptErrorsSuppressed = true;
                WebBrowser1.Navigated += new WebBrowserNavigatedEventHandler(WebBrowser1_Navigated);
                WebBrowser1.Navigating += new WebBrowserNavigatingEventHandler(WebBrowser1_Navigating);
                WebBrowser1.NewWindow += new CancelEventHandler(WebBrowser1_NewWindow);
                WebBrowser1.StatusTextChanged += new EventHandler(WebBrowser1_StatusTextChanged);
            }

            if (WebStatusStrip == null)
            {
                WebStatusStrip = new System.Windows.Forms.StatusStrip();
                statusTextLabel = new System.Windows.Forms.ToolStripStatusLabel();
                WebStatusStrip.Items.Add(statusTextLabel);
            }

            gWorkSpace.Controls.Add(WebStatusStrip);
            WebStatusStrip.Dock = DockStyle.Bottom;
            WebStatusStrip.Visible = true;

            if (delayedNavigationTimer == null)
                delayedNavigationTimer = new System.Windows.Forms.Timer();

            delayedNavigationTimer.Tick += new EventHandler(delayedNavigationTimer_Tick);
            delayedNavigationTimer.Interval = 300;
            
            gWorkSpace.Controls.Add(WebBrowser1);
            OnArrange = InternetBrowserArranger;
            InternetBrowserArranger();

            if (doingHomePage)
                WebBrowser1.GoHome();
            else if (doingFileSystem)
                WebBrowser1.Navigate("file:///C:/");
            else if (doingHelpSystem)
            {
                string[] args = System.Environment.GetCommandLineArgs();
                StringBuilder cmdLine = new StringBuilder(args[0]);
                string finalDirectory = System.IO.Path.GetDirectoryName(cmdLine.ToString());
                // The help file name here is help.html, and HelpSection becomes the anchor after
                // #.
                StringBuilder fullName = new StringBuilder(finalDirectory + "\\help.html");
                WebBrowser1.Navigate(fullName.ToString() + "#" + HelpSection);
            }
        }

        private void BrowserHomeBtn_Click(object sender, EventArgs e)
        {
           GoHomeCmd();  
        }

        private void GoHomeCmd()
        { 
            // Null check lets the Home button act as a no-op before any browser has been created.
            if(WebBrowser1 != null) 
              WebBrowser1.GoHome();
        }
       
        private void BrowserBackBtn_Click(object sender, EventArgs e)
        {
            GoBackCmd();
        }

       private void GoBackCmd()
       {
            WebBrowser1.GoBack();
       }

        // Disable the Go Forward button if the control cannot go forward.
        private void webBrowser1_CanGoForwardChanged(object sender, EventArgs e)
        {
            // Driven by the CanGoForwardChanged event wired at browser creation, so the button
            // state tracks the browser's history without polling.
            BrowserGoForwardBtn.Enabled = WebBrowser1.CanGoForward;
        }
        // Disable the Go Back button if the control cannot go back.
        private void webBrowser1_CanGoBackChanged(object sender, EventArgs e)
        {
            BrowserBackBtn.Enabled = WebBrowser1.CanGoBack;
        }

        private void BrowserGoForwardBtn_Click(object sender, EventArgs e)
        {
            WebBrowser1.GoForward();
        }

        private void BackToViewerBtn_Click(object sender, EventArgs e)
        {
            LeaveBrowserCmd();
        }

        /// <summary>
        /// Reverses the layout swap done by StartupWebBrowser. The browser is removed from the
        /// workspace but stays in WebBrowser1, so reopening keeps its history. OnArrange is reset
        /// to ArrangeStartupLayout before the layout is rebuilt.
        /// </summary>
        private void LeaveBrowserCmd()
        {
            WorkAreaBrowserTools.Visible = false;
            WorkAreaBrowserTools.Enabled = false;
            gWorkSpace.Controls.Remove(WorkAreaBrowserTools);

            // WebStatusStrip is only hidden, not removed; StartupWebBrowser adds it to the
            // workspace again on the next visit.
            WebStatusStrip.Visible = false;
            gWorkSpace.Controls.Remove(gStatusStrip);
            gWorkSpace.Controls.Remove(WebBrowser1);
            gStatusStrip.Dock = DockStyle.None;
            gWorkSpace.Dock = DockStyle.None;
            OnArrange = ArrangeStartupLayout;

            gTabControl.Visible = true;
            gToolPanel.Show();
            ArrangeStartupLayout();

            // ToggleStatusBarOnOffCmd runs after the layout is restored; gStatusStrip was hidden
            // on entry to the browser.
            ToggleStatusBarOnOffCmd();
            ControlBox = true;
        }

        private void BrowserGoBtn_Click(object sender, EventArgs e)
        {
            Navigate(BrowserURLDropDown.Text);
        }

        private void BrowserStopBtn_Click(object sender, EventArgs e)
        {
            WebBrowser1.Stop();
        }

        private void BrowserRefreshBtn_Click(object sender, EventArgs e)
        {
            // Uri.Equals accepts a string and compares it as a URI, so refresh is skipped on the
            // blank page.
            if (!(WebBrowser1.Url.Equals("about:blank")))
                WebBrowser1.Refresh();
        }

       private void WebBrowser1_StatusTextChanged(object sender, EventArgs e)
	   {
           // statusTextLabel shows the browser's status text, which is also the source
           // WebBrowser1_NewWindow reads for a pop-up target.
           statusTextLabel.Text = WebBrowser1.StatusText;  
	   }

       /// <summary>
       /// Only HomePage, HelpSystem and FileSystem are handled in StartupWebBrowser; the other two
       /// values lead to no navigation there.
       /// </summary>
       public enum BrowsingTarget
       {
           HomePage, HelpSystem, FileSystem, CompanyPage, Register 
       };

       /// <summary>
       /// When a page asks for a new window, the status text (normally the hovered link) is
       /// captured. If it contains "http", the new window is cancelled and the timer will reopen
       /// the link inside this control; otherwise the new window is allowed.
       /// </summary>
       private void WebBrowser1_NewWindow(object sender, CancelEventArgs e)
       {
           gStatusText = WebBrowser1.StatusText;

           if (gStatusText.Contains("http"))
           {
               // gNoMoreTicks is reset before the timer starts so that exactly one tick acts on
               // the captured text.
               gNoMoreTicks = false;
               delayedNavigationTimer.Start();
               e.Cancel = true;
           }
       }

       private void delayedNavigationTimer_Tick(object sender, EventArgs e)
       {
           // The flag guard, plus stopping the timer on the first acting tick, means one NewWindow
           // event causes at most one navigation.
           if (gNoMoreTicks == true)
               return;

           delayedNavigationTimer.Stop();
           gNoMoreTicks = true;

           // An empty capture ends the cycle with the timer already stopped, so no navigation
           // occurs.
           if (String.IsNullOrEmpty(gStatusText))
               return;
           string newUrlString;
           int location = gStatusText.IndexOf("http");

           if (location != -1)
           {
               newUrlString = CleanupURL(gStatusText);
               Navigate(newUrlString);
           }
           else
               Navigate(gStatusText);
       }

       /// <summary>
       /// Extracts a usable URL from link text that may wrap another URL. Text of the form
       /// A?u=B&amp;link=C, where A and B both start with http, yields B: it cuts from the last
       /// "http", drops everything from "&amp;link=" (matched case-insensitively), and then
       /// unescapes sequences such as %20 into a space.
       /// </summary>
       private string CleanupURL(string urlProvided)
       {
           if (String.IsNullOrEmpty(urlProvided))
               return "";

           string urlTrimmed = "";

           int location = urlProvided.IndexOf("http");
           int lLocation = urlProvided.LastIndexOf("http");

           // When "http" occurs once, the first and last positions match and the whole string is
           // kept.
           if (lLocation != location)
              urlTrimmed = urlProvided.Substring(lLocation);
           else
              urlTrimmed = urlProvided;

           location = urlTrimmed.IndexOf("&link=", StringComparison.OrdinalIgnoreCase);
           if(location != -1)
               urlTrimmed = urlTrimmed.Remove(location);

           // If unescaping throws, the empty catch leaves urlTrimmed as the trimmed but still
           // escaped text.
           try
           {
               urlTrimmed = Uri.UnescapeDataString(urlTrimmed);
           }
           catch { }
           return urlTrimmed;
       }

       /// <summary>
       /// Called through OnArrange and directly by the startup methods; it assumes WebBrowser1 and
       /// WebStatusStrip already exist.
       /// </summary>
       private void InternetBrowserArranger()
       {
           WebBrowser1.Location = new Point(0, WorkAreaBrowserTools.Height);
           WebBrowser1.Width = gWorkSpace.Width;
           // The browser fills the space between the toolbar and the status strip: a workspace 800
           // high with a 30-high toolbar and a 22-high strip gives a browser height of 748.
           WebBrowser1.Height = gWorkSpace.Height - (WorkAreaBrowserTools.Height + WebStatusStrip.Height);
           // The address box takes two thirds of the browser width, so a 1000-wide browser gives a
           // 660-wide dropdown.
           BrowserURLDropDown.Width = (int)((float)WebBrowser1.Width * 0.66);
       }

        private void Navigate(string address)
        {
            // Empty input and about:blank are ignored, so the blank page never replaces the
            // current one through this path.
            if ((String.IsNullOrEmpty(address)))
                return;

            if (address.Equals("about:blank"))
                return;

            if (!(address.StartsWith("http://")) && !(address.StartsWith("https://")) && !(address.StartsWith("file:///")))
                address = "http://" + address;
           
            // The Uri constructor throws UriFormatException on malformed text; catching it makes
            // bad input a no-op instead of an unhandled exception.
            try
            {
                WebBrowser1.Navigate(new Uri(address));
            }
            catch (System.UriFormatException)
            {
            }
        }

        // If the Navigate event occurs, insert the new URL at the top of the list.
        private void WebBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // No duplicate check is made, so returning to a page adds another entry for it.
            BrowserURLDropDown.Items.Insert(0, e.Url.ToString());
            BrowserURLDropDown.Text = e.Url.ToString();

            // Limit the number of URLs saved.
            if (BrowserURLDropDown.Items.Count > 100)
                 BrowserURLDropDown.Items.RemoveAt(100);
        }

        /// <summary>
        /// Wired to the Navigating event at browser creation but takes no action, so navigations
        /// are never cancelled here.
        /// </summary>
        private void WebBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e) 
        {
        }
       #endregion
       #region aboutToolStripMenuItem_Click

         private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
         {
           AboutBox1 afResBox = new AboutBox1();
           afResBox.ShowDialog();
         }

         private void PrintImageMnuItem_Click(object sender, EventArgs e)
         {
            string lProgram = "mspaint.exe";
            // The path is wrapped in quotes so a path containing spaces reaches mspaint.exe as a
            // single argument.
            string lFileToPrint = "\"" + ActiveImageWindow().FileNameFull + "\"";
            ProcessStartInfo ByPaint = new ProcessStartInfo(lProgram, lFileToPrint);
            Process.Start(ByPaint);
         }

        private void HelpStartMnuItem_Click(object sender, EventArgs e)
        {
            StartupWebBrowser(BrowsingTarget.HelpSystem, "HelpStart");
        }
      #endregion
        
        private void workAreaPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void systemToolStripMenuItem_Click(object sender, EventArgs e)
        {

          RegForm afRegForm = new RegForm();
          afRegForm.ShowDialog();
        }

        private void IBrowseLocalMnuItem_Click(object sender, EventArgs e)
        {
           StartupWebBrowser(BrowsingTarget.FileSystem, "");
        }

        private void ResizeHelpBtn_Click(object sender, EventArgs e)
        {
            StartupWebBrowser(BrowsingTarget.HelpSystem, "ResizeHelp");
        }

        private void LayerHelpBtn_Click(object sender, EventArgs e)
        {
            StartupWebBrowser(BrowsingTarget.HelpSystem, "LayerHelp");
        }

        private void ssHelpBtn_Click(object sender, EventArgs e)
        {
            StartupWebBrowser(BrowsingTarget.HelpSystem, "SlideShow");
        }

        /// <summary>
        /// Picks a step size that grows with the current value, so small intervals can be tuned
        /// finely. For example, 0.45 steps by 0.05, and once the value reaches 0.5 the step becomes
        /// 0.1; values of 2.0 and above step by 0.5.
        /// </summary>
        private void secsPerImageUD_ValueChanged(object sender, EventArgs e)
        {
            if (secsPerImageUD.Value < Convert.ToDecimal(0.2))
            {
                secsPerImageUD.Increment = Convert.ToDecimal(0.01);
            }
            else if (secsPerImageUD.Value < Convert.ToDecimal(0.5))
            {
                secsPerImageUD.Increment = Convert.ToDecimal(0.05);
            }
            else if (secsPerImageUD.Value < Convert.ToDecimal(1.0))
            {
                secsPerImageUD.Increment = Convert.ToDecimal(0.1);
            }
            else if (secsPerImageUD.Value < Convert.ToDecimal(2.0))
            {
                secsPerImageUD.Increment = Convert.ToDecimal(0.2);
            }
            else
            {
                secsPerImageUD.Increment = Convert.ToDecimal(0.5);
            }
        }
      #endregion
      #region multi_task_routines

       private void captureScreenToolStripMenuItem_Click(object sender, EventArgs e)
       {
           
       }
       private void toClipboardOnlyToolStripMenuItem_Click(object sender, EventArgs e)
       {

           // The captured bitmap goes only to the clipboard, and the status label reports it.
           Bitmap screenCapture = Utility.CaptureScreen();

           Clipboard.SetImage(screenCapture);
           SS_LastFilter.Text = "Screen Captured to Clipboard";
       }

       private void toNewTabToolStripMenuItem_Click(object sender, EventArgs e)
       {
            // The form is still showing when the capture is taken; the clipboard serves as the
            // hand-off to PasteToNewTab.
            Bitmap screenCapture = Utility.CaptureScreen();

            Clipboard.SetImage(screenCapture);
            PasteToNewTab();
       }

       private void captureIn5SecsToolStripMenuItem_Click(object sender, EventArgs e)
       {

           // Minimizes the form, waits five seconds, captures the screen, restores the form and
           // pastes the capture into a new tab.
           TimeSpan limit = new TimeSpan(0, 0, 5);
           TimeSpan diff = new TimeSpan(0, 0, 0);
           FormWindowState oldState = this.WindowState;

           DateTime start = DateTime.Now;
           this.WindowState = FormWindowState.Minimized;

           // The wait polls every 50 ms and calls DoEvents, so the minimize and other repaints are
           // processed while the UI thread is kept busy.
           while (diff < limit)
           {
               diff = DateTime.Now - start;
               System.Threading.Thread.Sleep(50);
               Application.DoEvents();
           }

           Bitmap screenCapture = Utility.CaptureScreen();

           Clipboard.SetImage(screenCapture);

           // The previous window state is restored, not assumed to be Normal, so a maximized form
           // returns maximized.
           this.WindowState = oldState;

           // The extra DoEvents passes let the restore and repaint finish before PasteToNewTab
           // reads the clipboard into a new tab.
           for (int i = 0; i < 12; i++)
               Application.DoEvents();

           PasteToNewTab();
       }
       #endregion

       #region nestedTypes
       /// <summary>
       /// Carries no sender, so correction handlers such as DoCorrectColor can be subscribed to the
       /// link's ClickEvent directly.
       /// </summary>
       public delegate void ClickDelegate(EventArgs e);

       /// <summary>
       /// A LinkLabel that routes clicks to its own ClickEvent instead of the base Click event. The
       /// correction handlers rely on it to swap what the Apply link does between runs.
       /// </summary>
       public class ControlInControl : LinkLabel
       {
           public event ClickDelegate ClickEvent;

           public ControlInControl()
           {
           }

           protected override void OnClick(EventArgs e)
           {
               // base.OnClick is not called, so handlers attached to the standard Click event
               // never fire. ClickEvent subscribers always receive EventArgs.Empty.
               if (ClickEvent != null)
                   ClickEvent(EventArgs.Empty);
           }

           public int GetClickInvocationCount()
           {
               if (ClickEvent != null)
                   return ClickEvent.GetInvocationList().Length;
               return 0;
           }

           public Delegate[] GetClickInvocationList()
           {
               // When there are no subscribers, this returns a one-element array holding null
               // rather than an empty array, so callers must check the element.
               if (ClickEvent != null && ClickEvent.GetInvocationList().Length != 0)
                   return ClickEvent.GetInvocationList();

               Delegate[] emptyList = new Delegate[1];
               emptyList[0] = null;
               return emptyList;
           }

           public void ClearClickDelegates()
           {
               // Setting the event field to null is allowed inside the declaring class and removes
               // every subscriber at once.
               if (ClickEvent != null)
                   ClickEvent = null;
           }
       }

       public enum DirectoryNavigationDir
       {
           forward, backward
       };

       public enum LType
       {
           sWareTrail, sUserStd, sUserPro, sUserGratis, sUserStudent, sUserUnused1,
           famLisc, MUserSmGrp, MUserMGrp, MUserLGrp, MUserUnlim, postTraiUsr,
           illegalUsr, userTypeUnknow, usrTypeUnspec1, userTypeUnspec2
       };

       public enum LastDoCmd
       {
           Undo, Redo, Undefined
       };

       internal enum SideButtonSet
       {
           All, NoFileOpenSet
       };

       public enum TabControlState
       {
           MultiTabMode, SingleWindowMode, EmptyState, TCNoActive
       };

       public enum ToolBoxAnimType
       {
           opening, closing
       };

       /// <summary>
       /// Grouping of tool panel measurements, including a collapsed flag; as a struct, each
       /// assignment copies all the fields.
       /// </summary>
       internal struct ToolBoxMetrics
       {
           internal int toolPanelWidthExpanded;
           internal int toolPanelPeekWidth;
           internal bool toolPanelCollapsed;
           internal int vDrawTxtRectLen;
           internal int vDrawTxtRectWidth;
           internal int vDrawTxtIndent;
           internal Color decorativeRectColor;
           internal Rectangle toolPanelHotRect;
       }

       public enum effectArrow
       {
           Left, Right, NoArrow
       };

       #endregion

    }
}
