/*
 * Builds the form's tool-panel navigation from twelve FoldoutPanelMenu instances, each constructed
 * with gToolPanel and styled from the shared gDef* fields so that all of them look the same. Each
 * foldout is then filled through AddPanel calls. Every call takes a panel caption, a header Button
 * and two arrays kept at the same length and index: click handlers and item captions.
 * StartupFoldout holds the top-level groups Viewer, Filters, Scripts, Color and Layers. Every
 * other foldout holds a navigation panel whose item 0 returns through a GoHomeFrom* handler, and
 * the Interpolation foldout holds only that panel. The two-panel foldouts add a second panel with
 * the group's own commands. The gDef* values and gToolPanel are read when the method runs, so they
 * must hold their final values before it is called.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using MyLibrary;

namespace PhotoProjectApp
{
    public partial class Form1 : Form
    {
        #region Startup Menus- Foldout types

        /// <summary>
        /// Creates, styles and fills every foldout in one pass. Each run assigns new
        /// FoldoutPanelMenu instances to the foldout fields, so a second call replaces what those
        /// fields refer to rather than adding panels to the menus built by the first call.
        /// </summary>
        internal void MakeFoldoutMenus()
        {
            // Not in designer
            StartupFoldout = new FoldoutPanelMenu(this.gToolPanel);
            // Within this method only StartupFoldout is subscribed to OnAnyButtonClicked. The
            // other eleven foldouts get behaviour only through the per-item handler arrays passed
            // to AddPanel further down.
            this.StartupFoldout.OnAnyButtonClicked += new System.EventHandler(this.OnAnyStartupFoldoutActivatorBtn_Clicked);

            // The eleven group foldouts are built the same way as StartupFoldout and receive the
            // same gToolPanel argument in their constructors.
            InterpolationFoldout = new FoldoutPanelMenu(this.gToolPanel);
            PrimaryFiltersFoldout = new FoldoutPanelMenu(this.gToolPanel);
            MedianFoldout = new FoldoutPanelMenu(this.gToolPanel);
            DeinterlaceFoldout = new FoldoutPanelMenu(this.gToolPanel);
            DilateErodeFoldout = new FoldoutPanelMenu(this.gToolPanel);
            BlendFoldout = new FoldoutPanelMenu(this.gToolPanel);
            FxFoldout = new FoldoutPanelMenu(this.gToolPanel);
            MostUsedScriptsFoldout = new FoldoutPanelMenu(this.gToolPanel);
            AddlSurfaceScriptsFoldout = new FoldoutPanelMenu(this.gToolPanel);
            BruteForceScriptsFoldout = new FoldoutPanelMenu(this.gToolPanel);
            HistogramFoldout = new FoldoutPanelMenu(this.gToolPanel);

            // Each of the next three blocks applies one setting across all twelve foldouts. A
            // foldout added later has to appear in every block to match the others. Here shadow
            // drawing is turned off for all of them.
            StartupFoldout.ShadowVisible = false;
            InterpolationFoldout.ShadowVisible = false;
            PrimaryFiltersFoldout.ShadowVisible = false;
            MedianFoldout.ShadowVisible = false;
            DeinterlaceFoldout.ShadowVisible = false;
            DilateErodeFoldout.ShadowVisible = false;
            BlendFoldout.ShadowVisible = false;
            FxFoldout.ShadowVisible = false;
            MostUsedScriptsFoldout.ShadowVisible = false;
            AddlSurfaceScriptsFoldout.ShadowVisible = false;
            BruteForceScriptsFoldout.ShadowVisible = false;
            HistogramFoldout.ShadowVisible = false;

            // Item labels are drawn in the 3D style on every foldout.
            StartupFoldout.Print3DLabels = true;
            InterpolationFoldout.Print3DLabels = true;
            PrimaryFiltersFoldout.Print3DLabels = true;
            MedianFoldout.Print3DLabels = true;
            DeinterlaceFoldout.Print3DLabels = true;
            DilateErodeFoldout.Print3DLabels = true;
            BlendFoldout.Print3DLabels = true;
            FxFoldout.Print3DLabels = true;
            MostUsedScriptsFoldout.Print3DLabels = true;
            AddlSurfaceScriptsFoldout.Print3DLabels = true;
            BruteForceScriptsFoldout.Print3DLabels = true;
            HistogramFoldout.Print3DLabels = true;

            // All twelve share gDefFoldoutWidth. The value is read once, here, so changing the
            // field afterwards does not resize menus that already exist.
            this.StartupFoldout.Width = gDefFoldoutWidth;
            this.InterpolationFoldout.Width = gDefFoldoutWidth;
            this.PrimaryFiltersFoldout.Width = gDefFoldoutWidth;
            this.MedianFoldout.Width = gDefFoldoutWidth;
            this.DeinterlaceFoldout.Width = gDefFoldoutWidth;
            this.DilateErodeFoldout.Width = gDefFoldoutWidth;
            this.BlendFoldout.Width = gDefFoldoutWidth;
            this.FxFoldout.Width = gDefFoldoutWidth;
            this.MostUsedScriptsFoldout.Width = gDefFoldoutWidth;
            this.AddlSurfaceScriptsFoldout.Width = gDefFoldoutWidth;
            this.BruteForceScriptsFoldout.Width = gDefFoldoutWidth;
            this.HistogramFoldout.Width = gDefFoldoutWidth;

            // From here each foldout gets its own block of placement, font and colour settings,
            // all read from the gDef* fields. OnlyOnePanelCanBeOpen limits StartupFoldout to one
            // expanded panel at a time.
            this.StartupFoldout.Location = gDefFoldoutLocation;
            this.StartupFoldout.OnlyOnePanelCanBeOpen = true;
            this.StartupFoldout.ItemFont = gDefFoldoutItemFont;
            this.StartupFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.StartupFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.StartupFoldout.BaseColor = gDefAmbientColor;
            this.StartupFoldout.ItemBackColor = gDefItemBackColor;
            this.StartupFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.StartupFoldout.ItemTextColor = gDefItemTextColor;
            this.StartupFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;

            // InterpolationFoldout gets the same settings as StartupFoldout, including the same
            // gDefFoldoutLocation, so it is placed at the same point.
            this.InterpolationFoldout.Location = gDefFoldoutLocation;
            this.InterpolationFoldout.OnlyOnePanelCanBeOpen = true;
            this.InterpolationFoldout.ItemFont = gDefFoldoutItemFont;
            this.InterpolationFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.InterpolationFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.InterpolationFoldout.BaseColor = gDefAmbientColor;
            this.InterpolationFoldout.ItemBackColor = gDefItemBackColor;
            this.InterpolationFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.InterpolationFoldout.ItemTextColor = gDefItemTextColor;
            this.InterpolationFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;


            // These style blocks are copies that differ only in their target. A default added to
            // one block must be added to every block, or the menus will stop looking alike.
            this.PrimaryFiltersFoldout.Location = gDefFoldoutLocation;
            this.PrimaryFiltersFoldout.OnlyOnePanelCanBeOpen = true;
            this.PrimaryFiltersFoldout.ItemFont = gDefFoldoutItemFont;
            this.PrimaryFiltersFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.PrimaryFiltersFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.PrimaryFiltersFoldout.BaseColor = gDefAmbientColor;
            this.PrimaryFiltersFoldout.ItemBackColor = gDefItemBackColor;
            this.PrimaryFiltersFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.PrimaryFiltersFoldout.ItemTextColor = gDefItemTextColor;
            this.PrimaryFiltersFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;

            
            this.MedianFoldout.Location = gDefFoldoutLocation;
            this.MedianFoldout.OnlyOnePanelCanBeOpen = true;
            this.MedianFoldout.ItemFont = gDefFoldoutItemFont;
            this.MedianFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.MedianFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.MedianFoldout.BaseColor = gDefAmbientColor;
            this.MedianFoldout.ItemBackColor = gDefItemBackColor;
            this.MedianFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.MedianFoldout.ItemTextColor = gDefItemTextColor;
            this.MedianFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;

            
            this.DeinterlaceFoldout.Location = gDefFoldoutLocation;
            this.DeinterlaceFoldout.OnlyOnePanelCanBeOpen = true;
            this.DeinterlaceFoldout.ItemFont = gDefFoldoutItemFont;
            this.DeinterlaceFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.DeinterlaceFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.DeinterlaceFoldout.BaseColor = gDefAmbientColor;
            this.DeinterlaceFoldout.ItemBackColor = gDefItemBackColor;
            this.DeinterlaceFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.DeinterlaceFoldout.ItemTextColor = gDefItemTextColor;
            this.DeinterlaceFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;
            

            this.DilateErodeFoldout.Location = gDefFoldoutLocation;
            this.DilateErodeFoldout.OnlyOnePanelCanBeOpen = true;
            this.DilateErodeFoldout.ItemFont = gDefFoldoutItemFont;
            this.DilateErodeFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.DilateErodeFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.DilateErodeFoldout.BaseColor = gDefAmbientColor;
            this.DilateErodeFoldout.ItemBackColor = gDefItemBackColor;
            this.DilateErodeFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.DilateErodeFoldout.ItemTextColor = gDefItemTextColor;
            this.DilateErodeFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;
            

            this.BlendFoldout.Location = gDefFoldoutLocation;
            this.BlendFoldout.OnlyOnePanelCanBeOpen = true;
            this.BlendFoldout.ItemFont = gDefFoldoutItemFont;
            this.BlendFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.BlendFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.BlendFoldout.BaseColor = gDefAmbientColor;
            this.BlendFoldout.ItemBackColor = gDefItemBackColor;
            this.BlendFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.BlendFoldout.ItemTextColor = gDefItemTextColor;
            this.BlendFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;

            
            // FxFoldout is the last of the eight foldouts given Location and OnlyOnePanelCanBeOpen
            // in this method.
            this.FxFoldout.Location = gDefFoldoutLocation;
            this.FxFoldout.OnlyOnePanelCanBeOpen = true;
            this.FxFoldout.ItemFont = gDefFoldoutItemFont;
            this.FxFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.FxFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.FxFoldout.BaseColor = gDefAmbientColor;
            this.FxFoldout.ItemBackColor = gDefItemBackColor;
            this.FxFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.FxFoldout.ItemTextColor = gDefItemTextColor;
            this.FxFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;


            // The three script foldouts and HistogramFoldout receive fonts and colours but no
            // Location or OnlyOnePanelCanBeOpen assignment here. For those two properties they
            // hold whatever value they had when this method reached this point.
            this.MostUsedScriptsFoldout.ItemFont = gDefFoldoutItemFont;
            this.MostUsedScriptsFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.MostUsedScriptsFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.MostUsedScriptsFoldout.BaseColor = gDefAmbientColor;
            this.MostUsedScriptsFoldout.ItemBackColor = gDefItemBackColor;
            this.MostUsedScriptsFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.MostUsedScriptsFoldout.ItemTextColor = gDefItemTextColor;
            this.MostUsedScriptsFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;


            this.AddlSurfaceScriptsFoldout.ItemFont = gDefFoldoutItemFont;
            this.AddlSurfaceScriptsFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.AddlSurfaceScriptsFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.AddlSurfaceScriptsFoldout.BaseColor = gDefAmbientColor;
            this.AddlSurfaceScriptsFoldout.ItemBackColor = gDefItemBackColor;
            this.AddlSurfaceScriptsFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.AddlSurfaceScriptsFoldout.ItemTextColor = gDefItemTextColor;
            this.AddlSurfaceScriptsFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;


            this.BruteForceScriptsFoldout.ItemFont = gDefFoldoutItemFont;
            this.BruteForceScriptsFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.BruteForceScriptsFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.BruteForceScriptsFoldout.BaseColor = gDefAmbientColor;
            this.BruteForceScriptsFoldout.ItemBackColor = gDefItemBackColor;
            this.BruteForceScriptsFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.BruteForceScriptsFoldout.ItemTextColor = gDefItemTextColor;
            this.BruteForceScriptsFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;

            // HistogramFoldout takes the same font and colour values as the script foldouts above
            // it.
            this.HistogramFoldout.ItemFont = gDefFoldoutItemFont;
            this.HistogramFoldout.ButtonFont = gDefFoldoutButtonFont;
            this.HistogramFoldout.ButtonBackColor = gDefFoldoutButtonColor;
            this.HistogramFoldout.BaseColor = gDefAmbientColor;
            this.HistogramFoldout.ItemBackColor = gDefItemBackColor;
            this.HistogramFoldout.ButtonTextColor = gDefFoldoutButtonTextColor;
            this.HistogramFoldout.ItemTextColor = gDefItemTextColor;
            this.HistogramFoldout.ItemMouseOverBorderColor = gDefItemMouseOverBorderColor;
            
            
            // Viewer panel, with seven slots. Each slot i of the handler array and slot i of the
            // caption array describe one item. Slots 0 and 4 pair a null handler with an empty
            // caption, so the array supplies no action for them.
            EventHandler[] EvArr = new EventHandler[7];
            EvArr[0] = null;
            EvArr[1] = new EventHandler(this.setBackgroundColor_Click);
            EvArr[2] = new EventHandler(this.StartColorPicker);
            EvArr[3] = new EventHandler(this.setInterpolationMode_Click);
            EvArr[4] = null;
            EvArr[5] = new EventHandler(this.slideShowCfg_Click);
            EvArr[6] = new EventHandler(this.startSlideShow_Click);
            string[] ButtonTextArr = new string[7];
            ButtonTextArr[0] = "";
            ButtonTextArr[1] = "Set Background color";
            ButtonTextArr[2] = "Color picker on/off";
            ButtonTextArr[3] = "Interpolation settings";
            ButtonTextArr[4] = "";
            ButtonTextArr[5] = "Slide show config";
            ButtonTextArr[6] = "Start auto slide show";
            // Each panel gets its own header Button. Under TextImageRelation.ImageBeforeText,
            // WinForms places the image before the text, and MiddleCenter centres the image inside
            // the button.
            Button ShowViewerBtn = new Button();
            ShowViewerBtn.Text = "Viewer";
            // Header images come from PhotoView.Properties.Resources, a different namespace from
            // the one this form is declared in.
            ShowViewerBtn.Image = PhotoView.Properties.Resources.Viewer;
            ShowViewerBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            ShowViewerBtn.ImageAlign = ContentAlignment.MiddleCenter;
            // Viewer is the first of five panels added to StartupFoldout. The panel caption and
            // the header's own Text are passed separately, so they can differ.
            StartupFoldout.AddPanel("Viewer", ShowViewerBtn, EvArr, ButtonTextArr);

            // A fresh array is assigned instead of overwriting the old one, which leaves the
            // Viewer arrays already handed to AddPanel unchanged. Every later panel follows this
            // pattern. In this Filters panel, slots 1–7 each call one filter-group handler.
            EvArr = new EventHandler[8];
            EvArr[0] = null;
            EvArr[1] = new EventHandler(this.SharpenSoften_Click);
            EvArr[2] = new EventHandler(this.Median_Click);
            EvArr[3] = new EventHandler(this.Deinterlace_Click);
            EvArr[4] = new EventHandler(this.DilateErode_Click);
            EvArr[5] = new EventHandler(this.Blend_Click);
            EvArr[6] = new EventHandler(this.Fx_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            ButtonTextArr = new string[8];
            ButtonTextArr[0] = "";
            ButtonTextArr[1] = "Primary Filters";
            ButtonTextArr[2] = "Median Filters";
            ButtonTextArr[3] = "Deinterlace Filters";
            ButtonTextArr[4] = "Dilate, Erode";
            ButtonTextArr[5] = "Blends";
            ButtonTextArr[6] = "FX";
            ButtonTextArr[7] = "Filter LAB";
            // The FiltersPNG image and the "Filters" text are reused on the navigation panels of
            // the six filter foldouts below.
            Button ShowFiltersPanelBtn = new Button();
            ShowFiltersPanelBtn.Text = "Filters";
            ShowFiltersPanelBtn.Image = PhotoView.Properties.Resources.FiltersPNG;
            ShowFiltersPanelBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            ShowFiltersPanelBtn.ImageAlign = ContentAlignment.MiddleCenter;
            StartupFoldout.AddPanel("Filters", ShowFiltersPanelBtn, EvArr, ButtonTextArr);
            
            // Scripts panel. Slots 1–3 bind MostUsedScripts_Click, AddlSurfaceScripts_Click and
            // BruteForceScripts_Click. Their captions, "Scripts-Finishing", "Scripts II" and
            // "Brute force/Long cycle", reappear in the script foldouts' own navigation panels.
            EvArr = new EventHandler[4];
            EvArr[0] = null;
            EvArr[1] = new EventHandler(this.MostUsedScripts_Click);
            EvArr[2] = new EventHandler(this.AddlSurfaceScripts_Click);
            EvArr[3] = new EventHandler(this.BruteForceScripts_Click);
            ButtonTextArr = new string[4];
            ButtonTextArr[0] = "";
            ButtonTextArr[1] = "Scripts-Finishing";
            ButtonTextArr[2] = "Scripts II";
            ButtonTextArr[3] = "Brute force/Long cycle";
            Button ShowScriptsBtn = new Button();
            ShowScriptsBtn.Text = "Scripts";
            ShowScriptsBtn.Image = PhotoView.Properties.Resources.wizzardLg;

            ShowScriptsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            ShowScriptsBtn.ImageAlign = ContentAlignment.MiddleCenter;
            StartupFoldout.AddPanel("Scripts", ShowScriptsBtn, EvArr, ButtonTextArr);

            // Color panel with four slots. Slot 2 binds HistogramFunc_Click, and the
            // HistogramFoldout built next repeats the other two Color entries behind a back item.
            EvArr = new EventHandler[4];
            EvArr[0] = null;
            EvArr[1] = new EventHandler(this.ClrConfigurator_Click);
            EvArr[2] = new EventHandler(this.HistogramFunc_Click);
            EvArr[3] = new EventHandler(this.DesaturateImage);
            ButtonTextArr = new string[4];
            ButtonTextArr[0] = "";
            ButtonTextArr[1] = "Color LAB (RGB,HSL, etc)";
            ButtonTextArr[2] = "Histogram Functions";
            ButtonTextArr[3] = "Convert to Grayscale";
            Button ColorBtn = new Button();
            ColorBtn.Text = "Color";
            ColorBtn.Image = PhotoView.Properties.Resources.rainbow;
            ColorBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            ColorBtn.ImageAlign = ContentAlignment.MiddleCenter;
            StartupFoldout.AddPanel("Color", ColorBtn, EvArr, ButtonTextArr);

            
            // This fills HistogramFoldout's first panel. Slot 1 is written before slot 0, but the
            // order of these writes has no effect, because AddPanel is only called once both
            // arrays are complete. Slot 0 becomes the back item bound to GoHomeFromHisto.
            EvArr = new EventHandler[4];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.ClrConfigurator_Click);
            EvArr[3] = new EventHandler(this.DesaturateImage);
            EvArr[0] = new EventHandler(this.GoHomeFromHisto);
            ButtonTextArr = new string[4];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Color LAB (RGB,HSL, etc)";
            ButtonTextArr[3] = "Convert to Gray scale";
            ButtonTextArr[0] = "<- Back to main menus";
            // A new Button replaces the one held in ColorBtn, so the Startup "Color" panel and
            // this panel each have their own header instance.
            ColorBtn = new Button();
            ColorBtn.Text = "Color";
            ColorBtn.Image = PhotoView.Properties.Resources.rainbow;
            ColorBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            ColorBtn.ImageAlign = ContentAlignment.MiddleCenter;
            HistogramFoldout.AddPanel("Color", ColorBtn, EvArr, ButtonTextArr);
            // Here gDefHighlightItemFont is applied to item 0, the "<- Back to main menus" entry.
            // Throughout this method, the first argument is 0 after a foldout's first AddPanel and
            // 1 after its second, always with item 0.
            HistogramFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);

            // Second Histogram panel, with seven slots: the back item, an empty slot 1, and five
            // histogram operations bound to slots 2–6.
            EvArr = new EventHandler[7];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.Normalize_Click);
            EvArr[3] = new EventHandler(this.WhiteBalance_Click);
            EvArr[4] = new EventHandler(this.ContrastEQ_Click);
            EvArr[5] = new EventHandler(this.CompressMids_Click);
            EvArr[6] = new EventHandler(this.DeBrighten_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromHisto);
            ButtonTextArr = new string[7];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Histogram: Normalize";
            ButtonTextArr[3] = "Histogram: White Balance";
            ButtonTextArr[4] = "Histogram: Brightness EQ";
            ButtonTextArr[5] = "Histogram: Cast shadows";
            ButtonTextArr[6] = "de-brighten/Matte finish";
            ButtonTextArr[0] = "<- Back to main menus";
            // This header sets text and layout but no image, unlike the Color header before it.
            ColorBtn = new Button();
            ColorBtn.Text = "Histogram Fns";
            ColorBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            ColorBtn.ImageAlign = ContentAlignment.MiddleCenter;
            HistogramFoldout.AddPanel("Histogram Fns", ColorBtn, EvArr, ButtonTextArr);
            // Item 0 of HistogramFoldout's second panel, again the back entry, is given the
            // highlight font.
            HistogramFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);

            // Layers panel, with nine slots. Slots 0, 3 and 7 pair null with an empty caption.
            // Slot 8 carries the "Help ?" caption, but its entry in the handler array is null, so
            // nothing in this array handles it.
            EvArr = new EventHandler[9];
            EvArr[0] = null;
            EvArr[1] = new EventHandler(this.setDefaultSizing_Click);
            EvArr[2] = new EventHandler(this.setSizeByZoom_Click);
            EvArr[3] = null;
            EvArr[4] = new EventHandler(this.AdjustOpacityCfg_Click);
            EvArr[5] = new EventHandler(this.CompositeCollage_Click);
            EvArr[6] = new EventHandler(this.setAsCanvas_Click);
            EvArr[7] = null;
            EvArr[8] = null;
            ButtonTextArr = new string[9];
            ButtonTextArr[0] = "";
            ButtonTextArr[1] = "Resize Image (specify size)";
            ButtonTextArr[2] = "Resize Image (WYSIWYG)";
            ButtonTextArr[3] = "";
            ButtonTextArr[4] = "Adjust image opacity";
            ButtonTextArr[5] = "Merge images";
            ButtonTextArr[6] = "Create canvas from image";
            ButtonTextArr[7] = "";
            ButtonTextArr[8] = "Help ?";
            Button LayersBtn = new Button();
            LayersBtn.Text = "Layers";
            LayersBtn.Image = PhotoView.Properties.Resources.layers;
            LayersBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            LayersBtn.ImageAlign = ContentAlignment.MiddleCenter;
            // Layers is the fifth and last panel added to StartupFoldout.
            StartupFoldout.AddPanel("Layers", LayersBtn, EvArr, ButtonTextArr);
            
            // InterpolationFoldout has a single panel. It holds the back item
            // (GoHomeFromInterpolation), an empty slot 1, three interpolation choices, and a Help
            // caption.
            EvArr = new EventHandler[6];
            EvArr[1] = null;
            // Slots 2–5 all bind InterpolationFoldoutItem_Clicked, so that method can tell the
            // items apart only through the sender or event arguments it receives. Slot 5, "Help
            // ?", is bound to it as well.
            EvArr[2] = new EventHandler(this.InterpolationFoldoutItem_Clicked);
            EvArr[3] = new EventHandler(this.InterpolationFoldoutItem_Clicked);
            EvArr[4] = new EventHandler(this.InterpolationFoldoutItem_Clicked);
            EvArr[5] = new EventHandler(this.InterpolationFoldoutItem_Clicked);
            EvArr[0] = new EventHandler(this.GoHomeFromInterpolation);
            ButtonTextArr = new string[6];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "HQ Bicubic  [sharper]";
            ButtonTextArr[3] = "HQ Bilinear [smoother]";
            ButtonTextArr[4] = "Nearest Neighbor";
            ButtonTextArr[5] = "Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            // This header has text only. With no image set, the TextImageRelation and ImageAlign
            // settings used on other headers are left out.
            Button InterpolationModeBtn = new Button();
            InterpolationModeBtn.Text = "Interpolation";
            InterpolationFoldout.AddPanel("Interpolation", InterpolationModeBtn, EvArr, ButtonTextArr);
            // The highlight font goes to the back item of InterpolationFoldout's only panel, index
            // 0.
            InterpolationFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);

            // Navigation panel of PrimaryFiltersFoldout. It repeats the Startup Filters entries
            // but leaves out SharpenSoften_Click, the group this foldout shows itself, and puts
            // GoHomeFromFilters at slot 0. Every filter foldout's navigation panel leaves out its
            // own group in the same way, so each has eight slots.
            EvArr = new EventHandler[8];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.Median_Click);
            EvArr[3] = new EventHandler(this.Deinterlace_Click);
            EvArr[4] = new EventHandler(this.DilateErode_Click);
            EvArr[5] = new EventHandler(this.Blend_Click);
            EvArr[6] = new EventHandler(this.Fx_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[8];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Median Filters";
            ButtonTextArr[3] = "Deinterlace Filters";
            ButtonTextArr[4] = "Dilate, Erode";
            ButtonTextArr[5] = "Blends";
            ButtonTextArr[6] = "FX";
            ButtonTextArr[7] = " Filter LAB";
            ButtonTextArr[0] = "<- Back to main menus";
            Button FiltersModeBtn = new Button();
            FiltersModeBtn.Text = "Filters";
            FiltersModeBtn.Image = PhotoView.Properties.Resources.FiltersPNG;
            FiltersModeBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            FiltersModeBtn.ImageAlign = ContentAlignment.MiddleCenter;
            PrimaryFiltersFoldout.AddPanel("Filters", FiltersModeBtn, EvArr, ButtonTextArr);
            // PrimaryFiltersFoldout's first panel gets the highlighted back item at index 0.
            PrimaryFiltersFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Primary filters panel, with thirteen slots. Sharpening handlers sit in slots 2–5 and
            // smoothing and noise handlers in slots 7–11. Slot 6 pairs null with an empty caption
            // between the two groups, and slot 12 holds the Help caption with a null handler.
            EvArr = new EventHandler[13];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.SmartSharpen_Click);
            EvArr[3] = new EventHandler(this.UnSharp_Click);
            EvArr[4] = new EventHandler(this.ChineeseBoxSharp_Click);
            EvArr[5] = new EventHandler(this.SharpLite_Click);
            EvArr[6] = null;
            EvArr[7] = new EventHandler(this.Repair_Click);
            EvArr[8] = new EventHandler(this.GaussianBlur_Click);
            EvArr[9] = new EventHandler(this.Smooth_Click);
            // DeinterlaceVariable3x3_Click appears here as "Deinterlace 3x3" and again in
            // DeinterlaceFoldout as "Variable 3x3", so both items run the same method.
            EvArr[10] = new EventHandler(this.DeinterlaceVariable3x3_Click);
            EvArr[11] = new EventHandler(this.Mean_Click);
            EvArr[12] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[13];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Enhance edges(3 Passes)";
            ButtonTextArr[3] = "Sharpen (Guassian)";
            ButtonTextArr[4] = "Chineese Box Sharpen";
            ButtonTextArr[5] = "Sharpen a touch";
            ButtonTextArr[6] = "";
            ButtonTextArr[7] = "Dissolve noise";
            ButtonTextArr[8] = "Blur (Gaussian)";
            ButtonTextArr[9] = "Smooth";
            ButtonTextArr[10] = "Deinterlace 3x3";
            ButtonTextArr[11] = "Average";
            ButtonTextArr[12] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button PrimaryFiltersModeBtn = new Button();
            PrimaryFiltersModeBtn.Text = "Primary Filters";
            // The panel caption "PrimaryFilters" and the header text "Primary Filters" are passed
            // separately, so one can change without the other.
            PrimaryFiltersFoldout.AddPanel("PrimaryFilters", PrimaryFiltersModeBtn, EvArr, ButtonTextArr);
            // Index 1 matches this being the second panel added to PrimaryFiltersFoldout.
            PrimaryFiltersFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);

            
            // Navigation panel of MedianFoldout. It lists every filter group except Median_Click,
            // with GoHomeFromFilters at slot 0.
            EvArr = new EventHandler[8];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.SharpenSoften_Click);
            EvArr[3] = new EventHandler(this.Deinterlace_Click);
            EvArr[4] = new EventHandler(this.DilateErode_Click);
            EvArr[5] = new EventHandler(this.Blend_Click);
            EvArr[6] = new EventHandler(this.Fx_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[8];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Primary Filters";
            ButtonTextArr[3] = "Deinterlace Filters";
            ButtonTextArr[4] = "Dilate, Erode";
            ButtonTextArr[5] = "Blends";
            ButtonTextArr[6] = "FX";
            ButtonTextArr[7] = " Filter LAB";
            ButtonTextArr[0] = "<- Back to main menus";
            Button OtherFiltersModeBtn1 = new Button();
            OtherFiltersModeBtn1.Text = "Filters";
            OtherFiltersModeBtn1.Image = PhotoView.Properties.Resources.FiltersPNG;
            OtherFiltersModeBtn1.TextImageRelation = TextImageRelation.ImageBeforeText;
            OtherFiltersModeBtn1.ImageAlign = ContentAlignment.MiddleCenter;
            MedianFoldout.AddPanel("Filters", OtherFiltersModeBtn1, EvArr, ButtonTextArr);
            MedianFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Median panel, with five slots: MedianRegular_Click and Conservative_Click in slots
            // 2–3, and a Help caption with a null handler at slot 4.
            EvArr = new EventHandler[5];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.MedianRegular_Click);
            EvArr[3] = new EventHandler(this.Conservative_Click);
            EvArr[4] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[5];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Median";
            ButtonTextArr[3] = "Conservative smoothing";
            ButtonTextArr[4] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button MedianFiltersModeBtn = new Button();
            MedianFiltersModeBtn.Text = "Median";
            MedianFoldout.AddPanel("Median", MedianFiltersModeBtn, EvArr, ButtonTextArr);
            MedianFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // Navigation panel of DeinterlaceFoldout. It lists every filter group except
            // Deinterlace_Click.
            EvArr = new EventHandler[8];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.SharpenSoften_Click);
            EvArr[3] = new EventHandler(this.Median_Click);
            EvArr[4] = new EventHandler(this.DilateErode_Click);
            EvArr[5] = new EventHandler(this.Blend_Click);
            EvArr[6] = new EventHandler(this.Fx_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[8];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Primary Filters";
            ButtonTextArr[3] = "Median";
            ButtonTextArr[4] = "Dilate, Erode";
            ButtonTextArr[5] = "Blends";
            ButtonTextArr[6] = "FX";
            ButtonTextArr[7] = " Filter LAB";
            ButtonTextArr[0] = "<- Back to main menus";
            Button OtherFiltersModeBtn2 = new Button();
            OtherFiltersModeBtn2.Text = "Filters";
            OtherFiltersModeBtn2.Image = PhotoView.Properties.Resources.FiltersPNG;
            OtherFiltersModeBtn2.TextImageRelation = TextImageRelation.ImageBeforeText;
            OtherFiltersModeBtn2.ImageAlign = ContentAlignment.MiddleCenter;
            DeinterlaceFoldout.AddPanel("Filters", OtherFiltersModeBtn2, EvArr, ButtonTextArr);
            DeinterlaceFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Deinterlace panel, with nine slots. Six deinterlace handlers occupy slots 2–7, and
            // slot 8 holds the Help caption with a null handler.
            EvArr = new EventHandler[9];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.DeinterlaceStd_Click);
            EvArr[3] = new EventHandler(this.Deinterlace3x3Fixed2_Click);
            EvArr[4] = new EventHandler(this.Deinterlace5x5_Click);
            EvArr[5] = new EventHandler(this.Deinterlace5x5Light_Click);
            EvArr[6] = new EventHandler(this.DeinterlaceVariable3x3_Click);
            EvArr[7] = new EventHandler(this.DeinterlaceVariableLight3x3_Click);
            EvArr[8] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[9];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Deinterlace 3x3";
            ButtonTextArr[3] = "Deinterlace 3x3 (B)";
            ButtonTextArr[4] = "Deinterlace 5x5";
            ButtonTextArr[5] = "Lighter 5x5";
            ButtonTextArr[6] = "Variable 3x3";
            ButtonTextArr[7] = "Lighter variable 3x3";
            ButtonTextArr[8] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button DeinterlaceFiltersModeBtn = new Button();
            DeinterlaceFiltersModeBtn.Text = "Deinterlace";
            DeinterlaceFoldout.AddPanel("Deinterlace", DeinterlaceFiltersModeBtn, EvArr, ButtonTextArr);
            DeinterlaceFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // Navigation panel of DilateErodeFoldout, without DilateErode_Click. The numbers on
            // the local OtherFiltersModeBtn names only keep them distinct within this method and
            // do not follow the order in which they are created.
            EvArr = new EventHandler[8];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.SharpenSoften_Click);
            EvArr[3] = new EventHandler(this.Median_Click);
            EvArr[4] = new EventHandler(this.Deinterlace_Click);
            EvArr[5] = new EventHandler(this.Blend_Click);
            EvArr[6] = new EventHandler(this.Fx_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[8];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Primary Filters";
            ButtonTextArr[3] = "Median";
            ButtonTextArr[4] = "Deinterlace Filters";
            ButtonTextArr[5] = "Blends";
            ButtonTextArr[6] = "FX";
            ButtonTextArr[7] = " Filter LAB";
            ButtonTextArr[0] = "<- Back to main menus";
            Button OtherFiltersModeBtn4 = new Button();
            OtherFiltersModeBtn4.Text = "Filters";
            OtherFiltersModeBtn4.Image = PhotoView.Properties.Resources.FiltersPNG;
            OtherFiltersModeBtn4.TextImageRelation = TextImageRelation.ImageBeforeText;
            OtherFiltersModeBtn4.ImageAlign = ContentAlignment.MiddleCenter;
            DilateErodeFoldout.AddPanel("Filters", OtherFiltersModeBtn4, EvArr, ButtonTextArr);
            DilateErodeFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Dilate/Erode panel, with five slots: Dilate_Click and Erode_Click in slots 2–3, and
            // Help at slot 4.
            EvArr = new EventHandler[5];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.Dilate_Click);
            EvArr[3] = new EventHandler(this.Erode_Click);
            EvArr[4] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[5];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Dilate (Spread Whiteness)";
            ButtonTextArr[3] = "Erode (Spread Darkness)";
            ButtonTextArr[4] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button DilateErodeFiltersModeBtn = new Button();
            DilateErodeFiltersModeBtn.Text = "Dilate, Erode";
            DilateErodeFoldout.AddPanel("DilateErode", DilateErodeFiltersModeBtn, EvArr, ButtonTextArr);
            DilateErodeFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // Navigation panel of BlendFoldout, without Blend_Click.
            EvArr = new EventHandler[8];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.SharpenSoften_Click);
            EvArr[3] = new EventHandler(this.Median_Click);
            EvArr[4] = new EventHandler(this.Deinterlace_Click);
            EvArr[5] = new EventHandler(this.DilateErode_Click);
            EvArr[6] = new EventHandler(this.Fx_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[8];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Primary Filters";
            ButtonTextArr[3] = "Median";
            ButtonTextArr[4] = "Deinterlace Filters";
            ButtonTextArr[5] = "Dilate, Erode";
            ButtonTextArr[6] = "FX";
            ButtonTextArr[7] = " Filter LAB";
            ButtonTextArr[0] = "<- Back to main menus";
            Button OtherFiltersModeBtn3 = new Button();
            OtherFiltersModeBtn3.Text = "Filters";
            OtherFiltersModeBtn3.Image = PhotoView.Properties.Resources.FiltersPNG;
            OtherFiltersModeBtn3.TextImageRelation = TextImageRelation.ImageBeforeText;
            OtherFiltersModeBtn3.ImageAlign = ContentAlignment.MiddleCenter;
            BlendFoldout.AddPanel("Filters", OtherFiltersModeBtn3, EvArr, ButtonTextArr);
            BlendFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Blend panel, with nine slots. The six handlers in slots 2–7 differ by the second
            // image named in their captions: original, last edit, clipboard, another tab, a chosen
            // file, or a named buffer.
            EvArr = new EventHandler[9];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.CompositeWithOriginal_Click);
            EvArr[3] = new EventHandler(this.CompositeWithLastEdit_Click);
            EvArr[4] = new EventHandler(this.CompositeWithClipBoardImage_Click);
            EvArr[5] = new EventHandler(this.CompositeWithAnotherTabImage_Click);
            EvArr[6] = new EventHandler(this.CompositeWithPickFile_Click);
            EvArr[7] = new EventHandler(this.CompositeWithBuffer_Click);
            EvArr[8] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[9];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "To original image";
            ButtonTextArr[3] = "To last edit";
            ButtonTextArr[4] = "To clipboard image";
            ButtonTextArr[5] = "To image in another tab...";
            ButtonTextArr[6] = "To specified file...";
            ButtonTextArr[7] = "To named buffer...";
            ButtonTextArr[8] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button BlendFiltersModeBtn = new Button();
            BlendFiltersModeBtn.Text = "Blend Images";
            BlendFoldout.AddPanel("Blend", BlendFiltersModeBtn, EvArr, ButtonTextArr);
            BlendFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // Navigation panel of FxFoldout, without Fx_Click. It is the last of the six filter
            // navigation panels.
            EvArr = new EventHandler[8];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.SharpenSoften_Click);
            EvArr[3] = new EventHandler(this.Median_Click);
            EvArr[4] = new EventHandler(this.Deinterlace_Click);
            EvArr[5] = new EventHandler(this.DilateErode_Click);
            EvArr[6] = new EventHandler(this.Blend_Click);
            EvArr[7] = new EventHandler(this.BigBoard_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[8];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Primary Filters";
            ButtonTextArr[3] = "Median";
            ButtonTextArr[4] = "Deinterlace Filters";
            ButtonTextArr[5] = "Dilate, Erode";
            ButtonTextArr[6] = "Blends";
            ButtonTextArr[7] = " Filter LAB";
            ButtonTextArr[0] = "<- Back to main menus";
            Button OtherFiltersModeBtn6 = new Button();
            OtherFiltersModeBtn6.Text = "Filters";
            OtherFiltersModeBtn6.Image = PhotoView.Properties.Resources.FiltersPNG;
            OtherFiltersModeBtn6.TextImageRelation = TextImageRelation.ImageBeforeText;
            OtherFiltersModeBtn6.ImageAlign = ContentAlignment.MiddleCenter;
            FxFoldout.AddPanel("Filters", OtherFiltersModeBtn6, EvArr, ButtonTextArr);
            FxFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);

            // Fx panel, with five slots: OilPaint_Click and Jitter_Click in slots 2–3, and Help at
            // slot 4.
            EvArr = new EventHandler[5];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.OilPaint_Click);
            EvArr[3] = new EventHandler(this.Jitter_Click);
            EvArr[4] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromFilters);
            ButtonTextArr = new string[5];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Oil Painting";
            ButtonTextArr[3] = "Jitter";
            ButtonTextArr[4] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button FxModeBtn = new Button();
            FxModeBtn.Text = "Fx";
            FxFoldout.AddPanel("Fx", FxModeBtn, EvArr, ButtonTextArr);
            FxFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // The script foldouts follow the filter pattern with three groups instead of six. Each
            // navigation panel has four slots: the back item bound to GoHomeFromScripts, an empty
            // slot, and links to the other two script groups.
            EvArr = new EventHandler[4];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.AddlSurfaceScripts_Click);
            EvArr[3] = new EventHandler(this.BruteForceScripts_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromScripts);
            ButtonTextArr = new string[4];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Scripts II";
            ButtonTextArr[3] = "Brute force/Long cycle";
            ButtonTextArr[0] = "<- Back to main menus";
            Button MostUsedScriptsBtn = new Button();
            MostUsedScriptsBtn.Text = "Scripts";
            MostUsedScriptsBtn.Image = PhotoView.Properties.Resources.wizzardLg;
            MostUsedScriptsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            MostUsedScriptsBtn.ImageAlign = ContentAlignment.MiddleCenter;
            MostUsedScriptsFoldout.AddPanel("Scripts-Finishing", MostUsedScriptsBtn, EvArr, ButtonTextArr);
            MostUsedScriptsFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);
            
            // Finishing scripts panel, with eleven slots. Five script handlers sit in slots 2–6, a
            // null spacer at slot 7, two noise-reduction handlers at slots 8–9, and a Help caption
            // with a null handler at slot 10.
            EvArr = new EventHandler[11];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.ResurfaceCleanSharpen_Click);
            EvArr[3] = new EventHandler(this.BlurSharp_Click);
            EvArr[4] = new EventHandler(this.CorrectColor_Click);
            EvArr[5] = new EventHandler(this.SofterSurfaceOptimizer_Click);
            EvArr[6] = new EventHandler(this.SharpCycle_Click);
            EvArr[7] = null;
            EvArr[8] = new EventHandler(this.VerySubtleNR_Click);
            EvArr[9] = new EventHandler(this.UltraSubtleNR_Click);
            EvArr[10] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromScripts);
            ButtonTextArr = new string[11];
            ButtonTextArr[0] = "";
            ButtonTextArr[2] = "HQ image finisher";
            ButtonTextArr[3] = "Clarify / Soften";
            ButtonTextArr[4] = "Enhance / Correct Color";
            ButtonTextArr[5] = "Noise redux, enhance";
            ButtonTextArr[6] = "Sharpen";
            ButtonTextArr[7] = "";
            ButtonTextArr[8] = "Noise redux, light";
            ButtonTextArr[9] = "Noise redux, ultra light";
            ButtonTextArr[10] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button MostUsedScriptsBtn2 = new Button();
            MostUsedScriptsBtn2.Text = "Scripts-Finishing";
            // Both panels of MostUsedScriptsFoldout use the caption "Scripts-Finishing". The
            // highlight index 1 pairs with this second AddPanel call, not with the caption.
            MostUsedScriptsFoldout.AddPanel("Scripts-Finishing", MostUsedScriptsBtn2, EvArr, ButtonTextArr);
            MostUsedScriptsFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // Navigation panel of AddlSurfaceScriptsFoldout. It links to MostUsedScripts_Click and
            // BruteForceScripts_Click, leaving out its own group.
            EvArr = new EventHandler[4];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.MostUsedScripts_Click);
            EvArr[3] = new EventHandler(this.BruteForceScripts_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromScripts);
            ButtonTextArr = new string[4];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Scripts-Finishing";
            ButtonTextArr[3] = "Brute Force/Long Cycle";
            ButtonTextArr[0] = "<- Back to main menus";
            Button AddlSurfaceScriptsBtn = new Button();
            AddlSurfaceScriptsBtn.Text = "Scripts";
            AddlSurfaceScriptsBtn.Image = PhotoView.Properties.Resources.wizzardLg;
            AddlSurfaceScriptsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            AddlSurfaceScriptsBtn.ImageAlign = ContentAlignment.MiddleCenter;
            AddlSurfaceScriptsFoldout.AddPanel("Scripts", AddlSurfaceScriptsBtn, EvArr, ButtonTextArr);
            AddlSurfaceScriptsFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Scripts II panel, with seven slots: four script handlers in slots 2–5 and a Help
            // caption with a null handler at slot 6.
            EvArr = new EventHandler[7];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.NukeSharp_Click);
            EvArr[3] = new EventHandler(this.SoftFocus_Click);
            EvArr[4] = new EventHandler(this.OilPaintScript_Click);
            EvArr[5] = new EventHandler(this.IntensiveRepair_Click);
            EvArr[6] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromScripts);
            ButtonTextArr = new string[7];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Nuclear sharpen";
            ButtonTextArr[3] = "Soft focus";
            ButtonTextArr[4] = "Oil Paint (Script)";
            ButtonTextArr[5] = "Intensive cleanse";
            ButtonTextArr[6] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button AddlSurfaceScriptsBtn2 = new Button();
            AddlSurfaceScriptsBtn2.Text = "Scripts II";
            AddlSurfaceScriptsFoldout.AddPanel("Scripts II", AddlSurfaceScriptsBtn2, EvArr, ButtonTextArr);
            AddlSurfaceScriptsFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);


            // Navigation panel of BruteForceScriptsFoldout. It links to the two other script
            // groups and leaves out BruteForceScripts_Click.
            EvArr = new EventHandler[4];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.MostUsedScripts_Click);
            EvArr[3] = new EventHandler(this.AddlSurfaceScripts_Click);
            EvArr[0] = new EventHandler(this.GoHomeFromScripts);
            ButtonTextArr = new string[4];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Scripts-Finishing";
            ButtonTextArr[3] = "Scripts II";
            ButtonTextArr[0] = "<- Back to main menus";
            Button BruteForceScriptsBtn = new Button();
            BruteForceScriptsBtn.Text = "Scripts";
            BruteForceScriptsBtn.Image = PhotoView.Properties.Resources.wizzardLg;
            BruteForceScriptsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            BruteForceScriptsBtn.ImageAlign = ContentAlignment.MiddleCenter;
            BruteForceScriptsFoldout.AddPanel("Scripts", BruteForceScriptsBtn, EvArr, ButtonTextArr);
            BruteForceScriptsFoldout.SetMenuItemFont(0, 0, gDefHighlightItemFont);


            // Brute-force panel, with six slots: RepairScript_Click, Trellis_Click and
            // Touchup_Click in slots 2–4, and Help at slot 5.
            EvArr = new EventHandler[6];
            EvArr[1] = null;
            EvArr[2] = new EventHandler(this.RepairScript_Click);
            EvArr[3] = new EventHandler(this.Trellis_Click);
            EvArr[4] = new EventHandler(this.Touchup_Click);
            EvArr[5] = null;
            EvArr[0] = new EventHandler(this.GoHomeFromScripts);
            ButtonTextArr = new string[6];
            ButtonTextArr[1] = "";
            ButtonTextArr[2] = "Repair Script";
            ButtonTextArr[3] = "Trellis";
            ButtonTextArr[4] = "Gentle touch-up";
            ButtonTextArr[5] = "-  Help ?";
            ButtonTextArr[0] = "<- Back to main menus";
            Button BruteForceScriptsBtn2 = new Button();
            BruteForceScriptsBtn2.Text = "Brute Force";
            // This is the final AddPanel call. After the next line, each of the twelve foldout
            // fields refers to a menu that has received all of its panels.
            BruteForceScriptsFoldout.AddPanel("Brute Force", BruteForceScriptsBtn2, EvArr, ButtonTextArr);
            BruteForceScriptsFoldout.SetMenuItemFont(1, 0, gDefHighlightItemFont);
        }
        #endregion
    }
}
