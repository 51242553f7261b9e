/*
 * Shows an About dialog whose text and layout come from the static Options flags and strings. The
 * constructor builds the controls, fills each enabled section from Options, and shrinks the form
 * by the height of each disabled Comments or Legal panel. Hiding those top-docked panels lets the
 * remaining ones stack without gaps. The OK button is anchored bottom-right, so it moves up as the
 * form shrinks. Because it is both AcceptButton and CancelButton, Enter and Esc close the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelsaRen.Package
{
    #region [About]

    /// <summary>
    /// About window (for the About menu item)
    /// </summary>
    internal class About : Form
    {
        #region [Variables]

        /// <summary>
        /// OK button
        /// </summary>
        private Button buttonOK;
        /// <summary>
        /// Legal GroupBox
        /// </summary>
        private GroupBox gbxLegal;
        /// <summary>
        /// Legal Label
        /// </summary>
        private Label lblLegal;
        /// <summary>
        /// Main GroupBox
        /// </summary>
        private GroupBox gbxMain;
        /// <summary>
        /// Copyright Label
        /// </summary>
        private Label lblCopyright;
        /// <summary>
        /// Application Name Label
        /// </summary>
        private Label lblAppName;
        /// <summary>
        /// Author Label
        /// </summary>
        private Label lblAuthor;
        /// <summary>
        /// Comments Label
        /// </summary>
        private Label lblComments;
        /// <summary>
        /// Comments Text
        /// </summary>
        private TextBox txtComments;
        /// <summary>
        /// Main panel
        /// </summary>
        private Panel pnlMain;
        /// <summary>
        /// Comments panel
        /// </summary>
        private Panel pnlComments;
        /// <summary>
        /// Legal panel
        /// </summary>
        private Panel pnlLegal;

        /// <summary>
        /// Designer variable
        /// </summary>
        private Container components = null;

        #endregion

        /// <summary>
        /// Are attributes visible?
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                // True when at least one of the five sections is enabled. With all flags off, the
                // dialog would have nothing to show but an empty main box.
                return Options.IsAppName || Options.IsCopyright ||
                Options.IsAuthor || Options.IsComments || Options.IsLegal;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public About()
        {
            InitializeComponent();

            // The app-name label is never hidden, only blanked, so its row stays empty. The window
            // title uses AppName whether or not IsAppName is set.
            lblAppName.Text = (Options.IsAppName) ? Options.AppName : string.Empty;
            this.Text = string.Format("About {0}", Options.AppName);

            // When the flag is off, the label keeps its designer placeholder text; the Visible
            // assignments below hide it.
            if (Options.IsCopyright)
            {
                lblCopyright.Text = Options.Copyright;
            }

            if (Options.IsAuthor)
            {
                lblAuthor.Text = string.Format("Author: {0}", Options.Author);
            }

            // Comments and Legal are whole panels, so turning one off changes the form's height,
            // not just a label.
            if (Options.IsComments)
            {
                txtComments.Text = Options.Comments;
            }
            else
            {
                // The form shrinks by exactly the hidden panel.
                Height -= pnlComments.Height;
            }

            if (Options.IsLegal)
            {
                lblLegal.Text = Options.Legal;
            }
            else
            {
                // With both sections off, the 360-pixel client area becomes 148, leaving room
                // for pnlMain (116) and the OK button.
                Height -= pnlLegal.Height;
            }

            // Visibility is set after the height adjustments. Hidden top-docked panels drop out of
            // the docking stack, and the next panel moves up into the freed space.
            lblCopyright.Visible = Options.IsCopyright;
            lblAuthor.Visible = Options.IsAuthor;
            pnlComments.Visible = Options.IsComments;
            pnlLegal.Visible = Options.IsLegal;
        }

        #region [Code]

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base Form disposal also releases the child controls created in
            // InitializeComponent.
            base.Dispose(disposing);
        }


        #region [Designer]

        /// <summary>
        /// Init
        /// </summary>
        private void InitializeComponent()
        {
            buttonOK = new Button();
            gbxLegal = new GroupBox();
            lblLegal = new Label();
            gbxMain = new GroupBox();
            lblAuthor = new Label();
            lblCopyright = new Label();
            lblAppName = new Label();
            lblComments = new Label();
            txtComments = new TextBox();
            pnlMain = new Panel();
            pnlComments = new Panel();
            pnlLegal = new Panel();
            gbxLegal.SuspendLayout();
            gbxMain.SuspendLayout();
            pnlMain.SuspendLayout();
            pnlComments.SuspendLayout();
            pnlLegal.SuspendLayout();
            SuspendLayout();
            //
            // buttonOK
            //
            buttonOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonOK.DialogResult = DialogResult.Cancel;
            buttonOK.FlatStyle = FlatStyle.System;
            buttonOK.Location = new Point(368, 332);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(72, 21);
            buttonOK.TabIndex = 0;
            buttonOK.Text = "&OK";
            //
            // gbxLegal
            //
            gbxLegal.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            gbxLegal.Controls.Add(lblLegal);
            gbxLegal.FlatStyle = FlatStyle.System;
            gbxLegal.Location = new Point(8, 4);
            gbxLegal.Name = "gbxLegal";
            gbxLegal.Size = new Size(432, 92);
            gbxLegal.TabIndex = 5;
            gbxLegal.TabStop = false;
            //
            // lblLegal
            //
            lblLegal.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            lblLegal.FlatStyle = FlatStyle.System;
            lblLegal.Location = new Point(8, 17);
            lblLegal.Name = "lblLegal";
            lblLegal.Size = new Size(420, 67);
            lblLegal.TabIndex = 4;
            lblLegal.UseMnemonic = false;
            lblLegal.Text = "Warning: This program...";
            //
            // gbxMain
            //
            gbxMain.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            gbxMain.Controls.Add(lblAuthor);
            gbxMain.Controls.Add(lblCopyright);
            gbxMain.Controls.Add(lblAppName);
            gbxMain.FlatStyle = FlatStyle.System;
            gbxMain.Location = new Point(8, 0);
            gbxMain.Name = "gbxMain";
            gbxMain.Size = new Size(432, 108);
            gbxMain.TabIndex = 6;
            gbxMain.TabStop = false;
            //
            // lblAuthor
            //
            lblAuthor.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblAuthor.FlatStyle = FlatStyle.System;
            lblAuthor.Location = new Point(12, 49);
            lblAuthor.Name = "lblAuthor";
            lblAuthor.Size = new Size(416, 23);
            lblAuthor.TabIndex = 5;
            lblAuthor.UseMnemonic = false;
            lblAuthor.Text = "Author: [Author]";
            //
            // lblCopyright
            //
            lblCopyright.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblCopyright.FlatStyle = FlatStyle.System;
            lblCopyright.Location = new Point(12, 77);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.Size = new Size(416, 23);
            lblCopyright.TabIndex = 4;
            lblCopyright.UseMnemonic = false;
            lblCopyright.Text = "Copyright  [Current Year] [Company]";
            //
            // lblAppName
            //
            lblAppName.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            lblAppName.FlatStyle = FlatStyle.System;
            lblAppName.Location = new Point(12, 21);
            lblAppName.Name = "lblAppName";
            lblAppName.Size = new Size(416, 23);
            lblAppName.TabIndex = 3;
            lblAppName.UseMnemonic = false;
            lblAppName.Text = "[Application Name]";
            //
            // lblComments
            //
            lblComments.FlatStyle = FlatStyle.System;
            lblComments.Location = new Point(8, 4);
            lblComments.Name = "lblComments";
            lblComments.Size = new Size(80, 23);
            lblComments.TabIndex = 7;
            lblComments.UseMnemonic = false;
            lblComments.Text = "Comments:";
            //
            // txtComments
            //
            txtComments.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            txtComments.Location = new Point(8, 28);
            txtComments.Multiline = true;
            txtComments.Name = "txtComments";
            txtComments.ReadOnly = true;
            txtComments.Size = new Size(432, 80);
            txtComments.TabIndex = 8;
            txtComments.Text = "Comments...";
            //
            // pnlMain
            //
            pnlMain.Controls.Add(gbxMain);
            pnlMain.Dock = DockStyle.Top;
            pnlMain.Location = new Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new Size(446, 116);
            pnlMain.TabIndex = 9;
            //
            // pnlComments
            //
            pnlComments.Controls.Add(lblComments);
            pnlComments.Controls.Add(txtComments);
            pnlComments.Dock = DockStyle.Top;
            pnlComments.Location = new Point(0, 116);
            pnlComments.Name = "pnlComments";
            pnlComments.Size = new Size(446, 112);
            pnlComments.TabIndex = 10;
            //
            // pnlLegal
            //
            pnlLegal.Controls.Add(gbxLegal);
            pnlLegal.Dock = DockStyle.Top;
            pnlLegal.Location = new Point(0, 228);
            pnlLegal.Name = "pnlLegal";
            pnlLegal.Size = new Size(446, 100);
            pnlLegal.TabIndex = 11;
            //
            // About
            //
            AcceptButton = buttonOK;
            AutoScaleBaseSize = new Size(5, 14);
            CancelButton = buttonOK;
            ClientSize = new Size(446, 360);
            Controls.Add(pnlLegal);
            Controls.Add(pnlComments);
            Controls.Add(pnlMain);
            Controls.Add(buttonOK);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)0));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "About";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "About";
            gbxLegal.ResumeLayout(false);
            gbxMain.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            pnlComments.ResumeLayout(false);
            pnlLegal.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #endregion
    }
    #endregion
}
