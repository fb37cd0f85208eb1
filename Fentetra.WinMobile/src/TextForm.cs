/*
 * Shows the terms notice as a read-only scrolling text box, with Back and Accept on the form's
 * menu. Accept stores acceptance in the registry through RegistryUtil and then closes the form,
 * while Back closes it without storing anything.
 */
using System;
using System.Windows.Forms;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile
{
    /// <summary>
    /// Terms and conditions form, shown at start until they are accepted.
    /// </summary>
    public class TextForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private MenuItem menuItemBack;
        private MenuItem menuItemAccept;
        private TextBox textBoxTerms;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.menuItemAccept = new System.Windows.Forms.MenuItem();
            this.textBoxTerms = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemBack);
            this.mainMenu1.MenuItems.Add(this.menuItemAccept);
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
            // 
            // menuItemAccept
            // 
            this.menuItemAccept.Text = "Accept";
            this.menuItemAccept.Click += new System.EventHandler(this.menuItemAccept_Click);
            // 
            // textBoxTerms
            // 
            this.textBoxTerms.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxTerms.Multiline = true;
            this.textBoxTerms.Name = "textBoxTerms";
            this.textBoxTerms.ReadOnly = true;
            this.textBoxTerms.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxTerms.TabIndex = 0;
            this.textBoxTerms.Text = "Terms & Conditions\r\n\r\nBefore using Fentetra, please read the terms & conditions at www.fentetra.cz.\r\n\r\nChoose Accept to agree to them, or Back to read them first.";
            // 
            // TextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.textBoxTerms);
            this.Menu = this.mainMenu1;
            this.Name = "TextForm";
            this.Text = "Terms & Conditions";
            this.ResumeLayout(false);
        }

        public TextForm()
        {
            InitializeComponent();
        }

        private void menuItemBack_Click(object sender, EventArgs e)
        {
            // Nothing is saved, so the form shows again at the next start.
            this.Close();
        }

        private void menuItemAccept_Click(object sender, EventArgs e)
        {
            try
            {
                // Close comes after the write, so if saving throws, the form stays open, shows the
                // formatted exception and lets the user press Accept again.
                RegistryUtil.SaveValue(RegistryKeys.AcceptedTermsConditions, true);
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
        }
    }
}
