/*
 * Records one installed update: when it was installed, which component it was, and its version and
 * size as strings.
 */
using System;

namespace AutomaticUpdate
{
	public class UpdateArchiveInfo
	{
		/// <summary>
		/// This field has no initializer, so InstallDate reads as DateTime.MinValue until it is
		/// set, never null.
		/// </summary>
		DateTime installdate;
		private string componentid;
		private string version;
		private string filesize;
			public DateTime InstallDate
			{
				set
				{
					installdate = value;
				}
				get
				{
					return(installdate);
				}
			}
			public string ComponentID
			{
				set
				{
					componentid = value;
				}
				get
				{
					return componentid;
				}
			}
			public string Version
			{
				set
				{
					version = value;
				}
				get
				{
					return version;
				}
			}
			public string FileSize
			{
				set
				{
					filesize = value;
				}
				get
				{
					return filesize;
				}
			}
		public UpdateArchiveInfo()
		{
		}
	}
}
