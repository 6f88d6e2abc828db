namespace InsertablePanel
{
    partial class InsPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.FSCmdsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.FullScreenCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.exitFullScreenCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.FSCmdsMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.FSCmdsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FullScreenCmd,
            this.exitFullScreenCmd});
            this.FSCmdsMenu.Name = "contextMenuStrip1";
            this.FSCmdsMenu.Size = new System.Drawing.Size(132, 48);
            // 
            // FullScreenCmd
            // 
            this.FullScreenCmd.Name = "FullScreenCmd";
            this.FullScreenCmd.Size = new System.Drawing.Size(131, 22);
            this.FullScreenCmd.Text = "Full Screen";
            this.FullScreenCmd.Click += new System.EventHandler(this.FullScreenCmd_Click);
            // 
            // exitFullScreenCmd
            // 
            this.exitFullScreenCmd.Enabled = false;
            this.exitFullScreenCmd.Name = "exitFullScreenCmd";
            this.exitFullScreenCmd.Size = new System.Drawing.Size(131, 22);
            this.exitFullScreenCmd.Text = "Exit";
            this.exitFullScreenCmd.Visible = false;
            this.exitFullScreenCmd.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // InsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "InsPanel";
            this.Size = new System.Drawing.Size(379, 87);
            this.FSCmdsMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip FSCmdsMenu;
        private System.Windows.Forms.ToolStripMenuItem exitFullScreenCmd;
        private System.Windows.Forms.ToolStripMenuItem FullScreenCmd;

    }
}
