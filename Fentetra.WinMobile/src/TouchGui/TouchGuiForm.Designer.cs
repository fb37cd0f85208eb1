namespace Fentetra.WinMobile.TouchGui
{
    partial class TouchGuiForm
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TouchGuiForm));
            this.actionLeftMenuItem = new System.Windows.Forms.MenuItem();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.actionRightMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItemAddFavourite = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveFavourite = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemForecast = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemHome = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveFromCache = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // actionLeftMenuItem
            // 
            this.actionLeftMenuItem.Text = "Back";
            this.actionLeftMenuItem.Click += new System.EventHandler(this.actionLeftMenuItem_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.actionLeftMenuItem);
            this.mainMenu.MenuItems.Add(this.actionRightMenuItem);
            // 
            // actionRightMenuItem
            // 
            this.actionRightMenuItem.MenuItems.Add(this.menuItemAddFavourite);
            this.actionRightMenuItem.MenuItems.Add(this.menuItemRemoveFavourite);
            this.actionRightMenuItem.MenuItems.Add(this.menuItem1);
            this.actionRightMenuItem.MenuItems.Add(this.menuItemForecast);
            this.actionRightMenuItem.MenuItems.Add(this.menuItem2);
            this.actionRightMenuItem.MenuItems.Add(this.menuItemRemoveFromCache);
            this.actionRightMenuItem.MenuItems.Add(this.menuItem4);
            this.actionRightMenuItem.MenuItems.Add(this.menuItemHome);
            this.actionRightMenuItem.Text = "Menu";
            this.actionRightMenuItem.Click += new System.EventHandler(this.actionRightMenuItem_Click);
            // 
            // menuItemAddFavourite
            // 
            this.menuItemAddFavourite.Text = "Add Favourite";
            this.menuItemAddFavourite.Click += new System.EventHandler(this.menuItemAddFavourite_Click);
            // 
            // menuItemRemoveFavourite
            // 
            this.menuItemRemoveFavourite.Text = "Remove Favourite";
            this.menuItemRemoveFavourite.Click += new System.EventHandler(this.menuItemRemoveFavourite_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menuItemForecast
            // 
            this.menuItemForecast.Text = "Forecast";
            this.menuItemForecast.Click += new System.EventHandler(this.menuItemForecast_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // menuItemHome
            // 
            this.menuItemHome.Text = "Home";
            this.menuItemHome.Click += new System.EventHandler(this.menuItemHome_Click);
            // 
            // menuItemRemoveFromCache
            // 
            this.menuItemRemoveFromCache.Text = "Remove from Cache";
            this.menuItemRemoveFromCache.Click += new System.EventHandler(this.menuItemRemoveFromCache_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // TouchGuiForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "TouchGuiForm";
            this.Text = "TouchUI Interface";
            this.Deactivate += new System.EventHandler(this.TouchGuiForm_Deactivate);
            this.Load += new System.EventHandler(this.TouchGuiForm_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TouchGuiForm_MouseUp);
            this.Activated += new System.EventHandler(this.TouchGuiForm_Activated);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TouchGuiForm_MouseDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TouchGuiForm_KeyUp);
            this.Resize += new System.EventHandler(this.TouchGuiForm_Resize);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TouchGuiForm_MouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TouchGuiForm_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem actionRightMenuItem;
        private System.Windows.Forms.MenuItem actionLeftMenuItem;
        private System.Windows.Forms.MenuItem menuItemAddFavourite;
        private System.Windows.Forms.MenuItem menuItemHome;
        private System.Windows.Forms.MenuItem menuItemForecast;
        private System.Windows.Forms.MenuItem menuItemRemoveFavourite;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemRemoveFromCache;
        private System.Windows.Forms.MenuItem menuItem4;
    }
}
