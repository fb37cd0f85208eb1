/*
 * Windows Mobile login form that checks credentials through UserService and keeps them in the
 * registry. On load it fills both fields from the registry and, if a username is stored, fetches
 * the user again to show pro status. Login fetches the user and, on success, saves the username,
 * the encrypted password and a pro flag, then disables itself. Clear blanks both fields and the
 * stored values and re-enables Login, while Back only closes the form. A wait cursor is shown
 * around service calls and reset in finally blocks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fentetra.WinMobile.Util;
using Fentetra.Service;

namespace Fentetra.WinMobile
{
	public class Login : Form
	{
		private System.ComponentModel.IContainer components = null;
		private MainMenu mainMenu1;
		private TextBox textBoxUsername;
		private Label labelUsername;
		private Label labelPassword;
		private TextBox textBoxPassword;
		private Button buttonLogin;
		private Label labelProAccount;
		private MenuItem menuItemBack;
		private MenuItem menuItemClear;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls in a 240 by 268 client area with DPI scaling, and wires the menu,
		/// button and Load handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.menuItemClear = new System.Windows.Forms.MenuItem();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.labelUsername = new System.Windows.Forms.Label();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.buttonLogin = new System.Windows.Forms.Button();
			this.labelProAccount = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemBack);
			this.mainMenu1.MenuItems.Add(this.menuItemClear);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);
			// 
			// menuItemClear
			// 
			this.menuItemClear.Text = "Clear";
			this.menuItemClear.Click += new System.EventHandler(this.menuItemClear_Click);
			// 
			// textBoxUsername
			// 
			this.textBoxUsername.Location = new System.Drawing.Point(9, 36);
			this.textBoxUsername.Name = "textBoxUsername";
			this.textBoxUsername.Size = new System.Drawing.Size(214, 21);
			this.textBoxUsername.TabIndex = 0;
			// 
			// labelUsername
			// 
			this.labelUsername.Location = new System.Drawing.Point(9, 12);
			this.labelUsername.Name = "labelUsername";
			this.labelUsername.Size = new System.Drawing.Size(213, 21);
			this.labelUsername.Text = "Username:";
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(9, 64);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(213, 24);
			this.labelPassword.Text = "Password:";
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(9, 91);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(212, 21);
			this.textBoxPassword.TabIndex = 3;
			// 
			// buttonLogin
			// 
			this.buttonLogin.Location = new System.Drawing.Point(9, 133);
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.Size = new System.Drawing.Size(211, 28);
			this.buttonLogin.TabIndex = 4;
			this.buttonLogin.Text = "Login";
			this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
			// 
			// labelProAccount
			// 
			this.labelProAccount.Location = new System.Drawing.Point(9, 171);
			this.labelProAccount.Name = "labelProAccount";
			this.labelProAccount.Size = new System.Drawing.Size(210, 23);
			this.labelProAccount.Text = "Pro Account: ";
			// 
			// Login
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelProAccount);
			this.Controls.Add(this.buttonLogin);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.labelUsername);
			this.Controls.Add(this.textBoxUsername);
			this.Menu = this.mainMenu1;
			this.Name = "Login";
			this.Text = "Login";
			this.Load += new System.EventHandler(this.Login_Load);
			this.ResumeLayout(false);
		}

		public Login()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Credentials are stored only after GetUser returns without throwing, so a failed login
        /// leaves the saved values untouched.
        /// </summary>
        private void buttonLogin_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // If this throws, none of the lines below run, so the pro label keeps its previous
                // text and an error box is shown instead.
                Domain.User user = UserService.GetUser(textBoxUsername.Text, textBoxPassword.Text);
                labelProAccount.Text = "Pro Account: " + user.pro;
	
                RegistryUtil.SaveValue(RegistryKeys.Username, textBoxUsername.Text);
                // The password goes through the encrypted store, the username as plain text.
                RegistryUtil.SaveEncryptedValue(RegistryKeys.Password, textBoxPassword.Text);
                // The pro flag is stored as an int, 1 for true and 0 for false.
                RegistryUtil.SaveValue(RegistryKeys.ProAccount, user.pro ? 1 : 0);
                // Disabled after a successful login. Clear is the only place that enables it
                // again.
                buttonLogin.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
            finally 
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default; 
            }
        }

		private void Login_Load(object sender, EventArgs e)
		{
            // A missing registry key is ignored, leaving the fields empty. Any other failure,
            // including a rejected stored login, shows an error.
            try
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            	textBoxUsername.Text = RegistryUtil.GetStringValue(RegistryKeys.Username);
            	// Read from the encrypted store, the counterpart of SaveEncryptedValue in
            	// buttonLogin_Click.
            	textBoxPassword.Text = RegistryUtil.GetEncryptedValue(RegistryKeys.Password);

                // Revalidates the stored credentials on every open so the pro label reflects the
                // current account state. After Clear the stored username is empty: nothing to check.
                if (textBoxUsername.Text.Length > 0)
                {
                    Domain.User user = UserService.GetUser(textBoxUsername.Text, textBoxPassword.Text);
                    labelProAccount.Text = "Pro Account: " + user.pro;
                }
            }catch (RegistryKeyNotFoundException) {}
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
            }
            finally 
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default; 
            }
		}

        private void menuItemBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void menuItemClear_Click(object sender, EventArgs e)
        {
            textBoxUsername.Text = string.Empty;
            textBoxPassword.Text = string.Empty;
            // Stored values are overwritten with empty strings and 0 rather than removed.
            RegistryUtil.SaveValue(RegistryKeys.Username, string.Empty);
            RegistryUtil.SaveEncryptedValue(RegistryKeys.Password, string.Empty);
            RegistryUtil.SaveValue(RegistryKeys.ProAccount, 0);
            // Set directly to the text a stored flag of 0 stands for, without calling the service.
            labelProAccount.Text = "Pro Account: False";
            buttonLogin.Enabled = true;
        }
	}
}
