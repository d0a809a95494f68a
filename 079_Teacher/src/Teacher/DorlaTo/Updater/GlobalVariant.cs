/*
 * Holds two paths shared by the update flow in one lazily created instance. UpdateAppPath holds
 * first the downloaded zip and then update.exe, and MbUpdatePath holds the MBupdate root.
 */
namespace Teacher.DorlaTo.Updater
{
	public class GlobalVariant
	{
		public static GlobalVariant Instance
		{
			get
			{
				if (_instance == null)
					_instance = new GlobalVariant();

				return _instance;
			}
		}

		private static GlobalVariant _instance = null;
		private string _appPath = string.Empty;
		private string _mbUpdatePath;

		private GlobalVariant()
		{
		}

		public string UpdateAppPath
		{
			get { return _appPath; }
			set { _appPath = value; }
		}

		public string MbUpdatePath
		{
			get { return _mbUpdatePath; }
			set { _mbUpdatePath = value; }
		}
	}
}
