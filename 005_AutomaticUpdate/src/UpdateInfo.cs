/*
 * Holds update-level values as unparsed strings alongside a ComponentList. UpdateRequired is a
 * string, so any yes/no test depends on its exact text.
 */
namespace AutomaticUpdate
{
	public class UpdateInfo
	{
		private string updaterequired;
		private string manifestversion;
		private string publishdate;
		/// <summary>
		/// Starts as an empty untyped ArrayList rather than null; entries must be cast when read.
		/// </summary>
		public System.Collections.ArrayList ComponentList = new System.Collections.ArrayList();
		

		public string UpdateRequired
		{
				set
				{
					updaterequired = value;
				}
				get
				{
					return(updaterequired);
				}
		}
		
		public string ManifestVersion
		{
				set
				{
					manifestversion = value;
				}
				get
				{
					return(manifestversion);
				}
		}

		public string PublishDate
		{
				set
				{
					publishdate = value;
				}
				get
				{
					return(publishdate);
				}
		}


		public UpdateInfo()
		{
		}

	}
}
