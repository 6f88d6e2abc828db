using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyLibrary
{
    /// <summary>
    /// A UserControl that stacks one fixed-height panel per AddPanel call inside LayoutBase. Each
    /// panel holds an activation button plus item labels that are shown or hidden by the button's
    /// click handler.
    /// </summary>
    public class FoldoutPanelMenu : UserControl
    {
        public FlowLayoutPanel LayoutBase;
        /// <summary>
        /// Foldout menu that shows panels containing buttons that when clicked show all their buttons in a panel
        /// each button has an array of labels that act as menu items. Minimal settings are provided to display the menu.
        /// </summary>
        /// <param name="parent">The Foldout panel is a child of a particular form. Pass this form as the first argument</param>
        public FoldoutPanelMenu(Control parent)
        {
            // LayoutBase grows and shrinks with its panels, and the control's own height is copied
            // from it on every layout pass, so unfolding a panel resizes the whole menu.
            LayoutBase = new FlowLayoutPanel();
            LayoutBase.AutoSize =true;
            LayoutBase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LayoutBase.FlowDirection = FlowDirection.TopDown;
            LayoutBase.BorderStyle = BorderStyle.None;
 
            this.Controls.Add(LayoutBase);
            parentCtrl = parent;
            // The shadow panel is a sibling of this control inside the parent, not a child, so it
            // can sit offset underneath it. The parent passed in must be the same control this
            // menu is added to, or the shadow position will be in the wrong coordinates.
            ShadowPanel = new ShadowPanelClass();
            ShadowPanel.Enabled = false;
            parentCtrl.Controls.Add(ShadowPanel);
            this.Layout += new LayoutEventHandler(FoldoutPanelMenuSet_Layout);
            PanelList = new List<Panel>();
        }

        protected void FoldoutPanelMenuSet_Layout(Object sender, LayoutEventArgs e)
        {
            // The shadow is hidden while it is moved and resized, then shown again only if
            // ShadowVisible is set, so a disabled shadow never reappears here.
            if (ShadowPanel.Visible)
            {
                ShadowPanel.Hide();
            }
            this.Height = LayoutBase.Height;
            // The shadow is offset 8 pixels right and down from the menu. Because it has the same
            // size, the uncovered strip forms the drop shadow.
            ShadowPanel.Location = new Point(this.Location.X + 8, this.Location.Y + 8);
            ShadowPanel.Size = this.Size;
            ShadowPanel.SendToBack();
            if (gShadowVisible)
            {
                ShadowPanel.Show();
            }
        }

        /// <summary>
        /// Add a panel containing an array of Buttons and their respective labels
        /// Label clicks cause client code delegates to be invoked.
        /// </summary>
        /// <param name="panelName">Name of the panel to be created</param>
        /// <param name="ActivationBtn">Button that causes item labels to open upon click</param>
        /// <param name="Items">Array of Delegates that run client code each corresponding to button labels</param>
        /// <param name="ItemText">Array of text corresponding to the delegates that are attached to button labels</param>
        public void AddPanel(string panelName, Button ActivationBtn, Delegate[] Items, string[] ItemText)
        {
            // Each panel starts collapsed at gHeaderHeight, showing only its button. Its item
            // labels are created with Height 0 and are not added to the panel until the first
            // unfold.
            Panel p1 = new Panel();
            p1.Name = panelName;
            PanelList.Add(p1);
            p1.AutoSize = false;
            p1.Font = gActivationButtonFont;
            p1.Margin = new Padding(0, 5, 0, 5);
            // Items and ItemText are paired by index. ItemText must have at least Items.Length
            // entries, or indexing throws. An empty Items array later breaks IsUnfolded, which
            // reads labels[0].
            DesignerLabel[] labs = new DesignerLabel[Items.Length];
            for (int i = 0; i < Items.Length; i++)
            {
                labs[i] = new DesignerLabel(ItemText[i]);
                labs[i].AutoSize = false;
                labs[i].Margin = new Padding(0, 0, 0, 0);
                labs[i].Text = ItemText[i];
                labs[i].Height = 0;
                labs[i].TextColor = gItemTextColor;
                labs[i].MouseOverColor = gItemMouseOverColor;
                labs[i].MouseOverBorderColor = gItemMouseOverBorderColor;
                labs[i].MouseOverBorderStyle = gItemBorderStyle;
                labs[i].BackColor = gItemBackColor;
                labs[i].Font = gItemFont;
                labs[i].PrintWithShadowing = gPrint3d;
                // A null delegate leaves that item with no click action. Non-null delegates must
                // be EventHandler-compatible, or the cast throws here.
                if (Items[i] != null)
                {
                    labs[i].Click += ((EventHandler)Items[i]);
                }
            }
            TagField tag = new TagField();
            tag.delegates = Items;
            tag.labels = labs;
            // Widths are taken from this control's current Width, so set the menu's width before
            // adding panels. Later width changes are not applied to existing panels.
            p1.Width = this.Width;
            p1.Height = gHeaderHeight;
            p1.BackColor = gFlowLayoutPanelBackColor;
            
            ActivationBtn.Width = this.Width;
            ActivationBtn.Height = gHeaderHeight;
            ActivationBtn.BackColor = gActivationButtonBackColor;
            ActivationBtn.ForeColor = gActivationButtonTextColor;
            ActivationBtn.TextAlign = ContentAlignment.MiddleCenter;
            // The caller's button-click handlers are attached at AddPanel time. Handlers
            // subscribed to OnAnyButtonClicked after a panel is added do not reach that panel's
            // button.
            if (gAnyButtonClicked != null)
            {
                ActivationBtn.Click += gAnyButtonClicked;
            }
            ActivationBtn.Click += new EventHandler(ActivationBtn_Click);
            // The handler is stored in the tag so ToggleFoldup can run the same fold logic without
            // a real click.
            tag.onClickHandler = new EventHandler(ActivationBtn_Click);
            p1.Tag = tag;
            p1.Controls.Add(ActivationBtn);
            LayoutBase.Controls.Add(p1);
        }

        /// <summary>
        /// Accessor for the state of a panel and its buttons
        /// </summary>
        /// <param name="panelIndex">index of the specified panel</param>
        /// <returns>true if the specified panel is opened</returns>
        public bool IsUnfolded(int panelIndex)
        {
            if (PanelList.Count == 0)
            {
                return false;
            }
            // Negative indexes are not rejected here and throw from the list access.
            if (panelIndex > (PanelList.Count - 1))
            {
                return false;
            }
            Panel p1 = PanelList[panelIndex];
            TagField tf = (TagField)p1.Tag;
            // A panel counts as unfolded when its first label has a non-zero height. Height 0 is
            // the folded marker used throughout.
            if (tf.labels[0].Height > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Causes Foldout panel to open or closeggiven the panelIndex
        /// </summary>
        /// <param name="panelIndex">index of the specified panel</param>
        public void ToggleFoldup(int panelIndex)
        {
            if (PanelList.Count == 0)
            {
                return;
            }
            if (panelIndex > (PanelList.Count - 1))
            {
                return;
            }
            Panel p1 = PanelList[panelIndex];
            TagField tf = (TagField)p1.Tag;
            // The activation button is found by its type name containing "Button". It is the first
            // such child because it was added before any labels.
            foreach (Control ctrl in p1.Controls)
            {
                Type t = ctrl.GetType();
                if (t.ToString().Contains("Button"))
                {
                    // Only the fold logic runs. OnAnyButtonClicked handlers are not raised by a
                    // programmatic toggle.
                    tf.onClickHandler(ctrl, new EventArgs());
                    break;
                }
            }
        }

        protected void LayoutBase_Layout(Object sender, LayoutEventArgs l)
        {
            
        }

        private bool gNoTwoPanelsCanBeOpenAtOnce = true;

        /// <summary>
        /// if set to true, only one panel and its buttons can be opened at a time (Default)
        /// </summary>
        public bool OnlyOnePanelCanBeOpen
        {
            set { gNoTwoPanelsCanBeOpenAtOnce = value; }
            get { return gNoTwoPanelsCanBeOpenAtOnce; }
        }

        /// <summary>
        /// Event handler for activation button click
        /// </summary>
        /// <param name="sender">The object that is the subject of the event</param>
        /// <param name="e">The Args of the event when it's activated</param>
        public void ActivationBtn_Click(Object sender, EventArgs e)
        {
            int pad = 5;
            // Pending messages are processed before any heights change, so other queued events,
            // including reentrant clicks, can run at this point.
            Application.DoEvents();
            if (gNoTwoPanelsCanBeOpenAtOnce)
            {
                // In one-panel-open mode, the previously clicked panel is collapsed first. Each
                // label's height is subtracted from the panel before the label is zeroed, and the
                // extra 5-pixel pad is removed.
                if (gCurrActivatingButton != null)
                {
                    if (gCurrActivatingButton != (Control)sender)
                    {
                        Control cc = gCurrActivatingButton;
                        Panel pp = (Panel)cc.Parent;
                        TagField ttf = (TagField)pp.Tag;
                        if (ttf.labels.Length > 0 && ttf.labels[0].Height != 0)
                        {
                            foreach (DesignerLabel l in ttf.labels)
                            {
                                l.Visible = false;
                                pp.Height = pp.Height - l.Height;
                                l.Height = 0;
                                l.Location = new Point(0, 0);
                            }
                            pp.Height = pp.Height - pad;
                        }
                    }
                }
            }
            // Each label toggles on its own height. Zero-height labels are added to the panel on
            // first use, given gItemsHeight and stacked downward, while open labels are zeroed and
            // removed from the height total.
            gCurrActivatingButton = (Control)sender;
            {
                Control c = (Control)sender;
                {
                    Panel p = (Panel)c.Parent;
                    {
                        TagField tf = (TagField)p.Tag;
                        {
                            int offset = 1;
                            {
                                bool resetHeight = false;
                                foreach (DesignerLabel ll in tf.labels)
                                {
                                    if (ll.Height == 0)
                                    {
                                        if (p.Controls.IndexOf(ll) == -1)
                                        {
                                            p.Controls.Add(ll);
                                        }
                                        resetHeight = true;
                                        ll.Width = this.Width;
                                        ll.Height = gItemsHeight;
                                        p.Height = p.Height + ll.Height;
                                        // With gItemsHeight 20 and pad 5, the labels land at y=25,
                                        // 45, 65 and so on, just below the 28-pixel header,
                                        // overlapping it by 3 pixels.
                                        ll.Location = new Point(0, (offset * ll.Height) + pad);
                                        ll.Visible = true;
                                        offset++;
                                    }
                                    else
                                    {
                                        ll.Visible = false;
                                        p.Height = p.Height - ll.Height;
                                        ll.Height = 0;
                                        ll.Location = new Point(0, 0);
                                    }
                                }
                                // The pad is added once when opening and removed once when
                                // closing. Because the open/closed state of all labels flips
                                // together, the panel's height returns exactly to gHeaderHeight
                                // when folded.
                                if (resetHeight)
                                {
                                    p.Height = p.Height + pad;
                                }
                                else
                                {
                                    p.Height = p.Height - pad;
                                }
                            }
                        }
                    }
                }
            }
        }

        private int gItemsHeight = 20;

        private Color gItemMouseOverColor = Color.FromArgb(255, 193, 210, 238);
        private Color gItemMouseOverBorderColor = Color.FromArgb(255, 123, 140, 255);
        private BorderStyle gItemBorderStyle = BorderStyle.FixedSingle;

        private int gHeaderHeight = 28;

        /// <summary>
        /// Get the Item Label control given a panel and item index
        /// </summary>
        /// <param name="panelIndex">the index of the specified panel</param>
        /// <param name="itemIndex">the index of the specified item in the specified panel</param>
        /// <returns>an instance of type DesignedLabel</returns>
        public DesignerLabel GetMenuItem(int panelIndex, int itemIndex)
        {
            // The index helpers below do no range checks, so bad indexes throw from the list or
            // array access.
            Panel p = PanelList[panelIndex];
            TagField tf = (TagField)p.Tag;
            return tf.labels[itemIndex];
        }

        /// <summary>
        /// Set the font for the item
        /// </summary>
        /// <param name="panelIndex">the index of the specified panel</param>
        /// <param name="itemIndex">the index of the specified item in the specified panel</param>
        /// <param name="newFont">the new font</param>
        public void SetMenuItemFont(int panelIndex, int itemIndex, Font newFont)
        {
            DesignerLabel d = GetMenuItem(panelIndex, itemIndex);
            d.FontSetting = newFont;
        }

        /// <summary>
        /// Set the image property to the specified index.
        /// </summary>
        /// <param name="panelIndex">the index of the specified panel</param>
        /// <param name="itemIndex">the index of the specified item in the specified panel</param>
        public void SetMenuItemImage(int panelIndex, int itemIndex, Image img)
        {
            Panel p = (Panel)PanelList[panelIndex];
            TagField tf = (TagField)p.Tag;
            tf.labels[itemIndex].Image = img;
            tf.labels[itemIndex].ImageAlign = ContentAlignment.MiddleLeft;
            tf.labels[itemIndex].TextAlign = ContentAlignment.MiddleRight;
        }

        /// <summary>
        /// Get the delegate on the target item given the panel and item indexes
        /// </summary>
        /// <param name="panelIndex">the index of the specified panel</param>
        /// <param name="itemIndex">the index of the specified item in the specified panel</param>
        /// <returns>the delegate saved in the item</returns>
        public Delegate GetDelegate(int panelIndex, int itemIndex)
        {
            Panel p = PanelList[panelIndex];
            TagField tf = (TagField)p.Tag;
            return tf.delegates[itemIndex];
        }
        /// <summary>
        /// Returns a count of items in a specified panel
        /// </summary>
        /// <param name="panelIndex">the index of the specified panel</param>
        /// <returns>the Item total count</returns>
        public int ItemCount(int panelIndex)
        {
            Panel p = PanelList[panelIndex];
            TagField tf = (TagField)p.Tag;
            return tf.labels.Length;
        } 

        public int PanelCount
        {
            get
            {
                return PanelList.Count;
            }
        }

        /// <summary>
        /// Enables all items given the name of the panel that contains the items
        /// </summary>
        /// <param name="panelName">The name of the panel as given when created</param>
        public void EnableItems(string panelName)
        {
            for (int i = 0; i < PanelList.Count; i++)
            {
                Panel panel = (Panel)PanelList[i];
                // Every panel whose name matches is affected, since names are not required to be
                // unique.
                if (panel.Name.CompareTo(panelName) == 0)
                {
                    for (int j = 0; j < ItemCount(i); j++)
                    {
                        DesignerLabel label = GetMenuItem(i, j);
                        label.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// disables all items given the name of the panel that contains the items
        /// </summary>
        /// <param name="panelName">The name of the panel as given when created</param>
        public void DisableItems(string panelName)
        {
            for (int i = 0; i < PanelList.Count; i++)
            {
                Panel panel = (Panel)PanelList[i];
                if (panel.Name.CompareTo(panelName) == 0)
                {
                    for (int j = 0; j < ItemCount(i); j++)
                    {
                        DesignerLabel label = GetMenuItem(i, j);
                        label.Enabled = false;
                    }
                }
            }
        }

        private Boolean gShadowVisible;
        /// <summary>
        /// Shadow Panel toggler - creates a shadow effect if on
        /// </summary>
        public bool ShadowVisible
        {
            set
            {
                gShadowVisible = value;
                // Turning the shadow off removes it from the parent. Turning it on adds it back
                // and sends it behind its siblings so it sits under the menu.
                if (gShadowVisible == false)
                {
                    ShadowPanel.Visible = false;
                    parentCtrl.Controls.Remove(ShadowPanel);

                }
                else
                {
                    parentCtrl.Controls.Add(ShadowPanel);
                    ShadowPanel.SendToBack();
                    ShadowPanel.Visible = true;

                }
            }
            get
            {
                return gShadowVisible;
            }
        }

        private bool gPrint3d;
        /// <summary>
        /// Determines whether or not to print a shadow behind each item's label
        /// </summary>
        public bool Print3DLabels
        {
            get { return gPrint3d; }
            set { gPrint3d = value; }
        }

        private List<Panel> PanelList;
        private EventHandler gAnyButtonClicked;
        private Control gCurrActivatingButton;
        /// <summary>
        /// Raised when an activation button is clicked (activation buttons only!)
        /// </summary>
        public event EventHandler OnAnyButtonClicked
        {
            add { this.gAnyButtonClicked += value; }
            remove { this.gAnyButtonClicked -= value; }
        }

        /// <summary>
        /// provide a shadow effect on the panel
        /// </summary>
        public Panel ShadowPanel;

        private Control parentCtrl;
        private Color gActivationButtonBackColor;
        private Color gFlowLayoutPanelBackColor;
        private Color gActivationButtonTextColor;
        /// <summary>
        /// The foldout menu essentially is comprised of a flowlayoutpanel that houses panels that open when the button 
        /// contained within it is clicked. Panels are added in a Loop in the client program
        /// </summary>
        public Color BaseColor
        {
            // This setter also paints LayoutBase immediately, whereas LayoutBaseBackColor only
            // stores the value. Both feed the panel back color used by later AddPanel calls.
            set
            {
                gFlowLayoutPanelBackColor = value;
                LayoutBase.BackColor = value;
            }
            get { return gFlowLayoutPanelBackColor; }
        }

        /// <summary>
        /// These style settings are copied into controls only inside AddPanel. Changing them
        /// afterwards leaves existing panels and items as they were.
        /// </summary>
        private Font gActivationButtonFont;
        /// <summary>
        /// Button fint 
        /// </summary>
        public Font ButtonFont
        {
            get { return gActivationButtonFont; }
            set { gActivationButtonFont = value; }
        }

        /// <summary>
        /// Button text color
        /// </summary>
        public Color ButtonTextColor
        {
            get { return gActivationButtonTextColor; }
            set { gActivationButtonTextColor = value; }
        }

        /// <summary>
        /// Button text background color
        /// </summary>
        public Color ButtonBackColor
        {
            get { return gActivationButtonBackColor; }
            set { gActivationButtonBackColor = value; }
        }

        /// <summary>
        /// Background color of the base FlowLayoutPanel that contains all menu panels
        /// </summary>
        public Color LayoutBaseBackColor
        {
            get { return gFlowLayoutPanelBackColor; }
            set { gFlowLayoutPanelBackColor = value; }
        }
        private Font gItemFont;
        private Color gItemBackColor;
        private Color gItemTextColor;

        /// <summary>
        /// Font of the Itme label
        /// </summary>
        public Font ItemFont
        {
            get { return gItemFont; }
            set { gItemFont = value; }
        }

        /// <summary>
        /// Background color of an item label
        /// </summary>
        public Color ItemBackColor
        {
            get { return gItemBackColor; }
            set { gItemBackColor = value; }
        }

        /// <summary>
        /// Mouse Over Color of an item label
        /// </summary>
        public Color ItemMouseOverColor
        {
            get { return gItemMouseOverColor; }
            set { gItemMouseOverColor = value; }
        }

        /// <summary>
        /// Mouse Over Border color of an item label
        /// </summary>
        public Color ItemMouseOverBorderColor
        {
            get { return gItemMouseOverBorderColor; }
            set { gItemMouseOverBorderColor = value; }
        }
        /// <summary>
        /// Text color of an item label
        /// </summary>
        public Color ItemTextColor
        {
            get { return gItemTextColor; }
            set { gItemTextColor = value; }
        }

        /// <summary>
        /// Mouse over border style of an item label
        /// </summary>
        public BorderStyle ItemMouseOverBorderStyle
        {
            get { return gItemBorderStyle; }
            set { gItemBorderStyle = value; }
        }

        /// <summary>
        /// This method is never called within this class.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScroll = true;
            this.Name = "FoldoutPanelMenu";

            this.ResumeLayout(false);
        }

        /// <summary>
        /// TagField encapsulates a class to hold component data associated with its actual instances foldout menu
        /// and it's associated label menu items inside. Each DesignerLabel may have a delegate attached to the Click event.
        /// Clicking will cause the delegate to be invoked invoking any client code associated with it. TagField is attached to 
        /// the panel when the panel is added using the AddPanel method of the FoldoutPanelMenu class. 
        /// </summary>
        internal class TagField
        {
            /// <summary>
            /// Per-panel data stored in Panel.Tag. The delegates and labels arrays are
            /// index-aligned with each other.
            /// </summary>
            internal EventHandler onClickHandler;
            internal Delegate[] delegates;
            internal DesignerLabel[] labels;
        }

        /// <summary>
        /// Removes the shadow from the panel completely. If another panel set is being initialized and 
        /// if two shadows are being created the shadowis removed so the shadow panel doesn't acquire a second instance.
        /// </summary>
        public void RemoveShadow()
        {
            // Only detaches the shadow from the parent. ShadowVisible keeps its value, so a later
            // layout pass can still Show the detached panel.
            parentCtrl.Controls.Remove(ShadowPanel);
        }
    }
}
