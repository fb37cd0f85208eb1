namespace Fentetra.WinMobile
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemListSpots = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemFavouriteSpots = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemLogin = new System.Windows.Forms.MenuItem();
            this.menuItemSettings = new System.Windows.Forms.MenuItem();
            this.menuItemSettingsDetail = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItemClearCache = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemCheckForUpdate = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.labelFeedback = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemListSpots);
            this.menuItemMenu.MenuItems.Add(this.menuItem3);
            this.menuItemMenu.MenuItems.Add(this.menuItemFavouriteSpots);
            this.menuItemMenu.MenuItems.Add(this.menuItem2);
            this.menuItemMenu.MenuItems.Add(this.menuItemLogin);
            this.menuItemMenu.MenuItems.Add(this.menuItemSettings);
            this.menuItemMenu.MenuItems.Add(this.menuItem1);
            this.menuItemMenu.MenuItems.Add(this.menuItemAbout);
            this.menuItemMenu.Text = "Menu";
            // 
            // menuItemListSpots
            // 
            this.menuItemListSpots.Text = "List Spots";
            this.menuItemListSpots.Click += new System.EventHandler(this.menuItemListSpots_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // menuItemFavouriteSpots
            // 
            this.menuItemFavouriteSpots.Text = "Favourite Spots";
            this.menuItemFavouriteSpots.Click += new System.EventHandler(this.menuItemFavouriteSpots_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // menuItemLogin
            // 
            this.menuItemLogin.Text = "Login";
            this.menuItemLogin.Click += new System.EventHandler(this.menuItemLogin_Click);
            // 
            // menuItemSettings
            // 
            this.menuItemSettings.MenuItems.Add(this.menuItemSettingsDetail);
            this.menuItemSettings.MenuItems.Add(this.menuItem6);
            this.menuItemSettings.MenuItems.Add(this.menuItemClearCache);
            this.menuItemSettings.MenuItems.Add(this.menuItem5);
            this.menuItemSettings.MenuItems.Add(this.menuItemCheckForUpdate);
            this.menuItemSettings.MenuItems.Add(this.menuItem4);
            this.menuItemSettings.Text = "Settings";
            // 
            // menuItemSettingsDetail
            // 
            this.menuItemSettingsDetail.Text = "Options";
            this.menuItemSettingsDetail.Click += new System.EventHandler(this.menuItemSettingsDetail_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "-";
            // 
            // menuItemClearCache
            // 
            this.menuItemClearCache.Text = "Clear Cache";
            this.menuItemClearCache.Click += new System.EventHandler(this.menuItemClearCache_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "-";
            // 
            // menuItemCheckForUpdate
            // 
            this.menuItemCheckForUpdate.Text = "Check for Update";
            this.menuItemCheckForUpdate.Click += new System.EventHandler(this.menuItemCheckForUpdate_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemExit);
            this.mainMenu1.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // labelFeedback
            // 
            this.labelFeedback.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelFeedback.Location = new System.Drawing.Point(0, 0);
            this.labelFeedback.Name = "labelFeedback";
            this.labelFeedback.Size = new System.Drawing.Size(480, 53);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(480, 536);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Controls.Add(this.labelFeedback);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "Fentetra";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.GotFocus += new System.EventHandler(this.MainForm_GotFocus);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemListSpots;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelFeedback;
        private System.Windows.Forms.MenuItem menuItemLogin;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemFavouriteSpots;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemSettings;
        private System.Windows.Forms.MenuItem menuItemClearCache;
        private System.Windows.Forms.MenuItem menuItemCheckForUpdate;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemSettingsDetail;
        private System.Windows.Forms.MenuItem menuItem6;
    }
}
