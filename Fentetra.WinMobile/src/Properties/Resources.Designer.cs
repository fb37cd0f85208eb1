using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace Fentetra.WinMobile.Properties
{
	internal class Resources
    {
		private static ResourceManager _resMgr;
		private static CultureInfo _resCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (Resources._resMgr == null)
				{
					var temp = new ResourceManager("Fentetra.WinMobile.Properties.Resources", typeof(Resources).Assembly);
					Resources._resMgr = temp;
				}
				return Resources._resMgr;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return Resources._resCulture;
			}
			set
			{
				Resources._resCulture = value;
			}
		}
    }
}
