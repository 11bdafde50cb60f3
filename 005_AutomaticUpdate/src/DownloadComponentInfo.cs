/*
 * Records one component to be downloaded: the same descriptive strings as Component, plus a Status
 * and a Save_Path, each stored unchanged. Unlike Component, it has no region, OS or model filters.
 * FileSize and Priority are strings, so callers needing numbers have to parse them.
 */
using System;

namespace AutomaticUpdate
{
	public class DownloadComponentInfo
	{
		private string componentid;
		private string filename;
		private string version;
		private string filesize;
		private string downloadaction;
		private string installaction;
		private string exceptionaction;
		private string priority;
		private string errorurl;
		private string status;
		private string save_path;
		/// <summary>
		/// Starts as an empty untyped ArrayList rather than null; nothing here limits what it holds
		/// or rejects duplicates.
		/// </summary>
		public System.Collections.ArrayList DownloadList = new System.Collections.ArrayList();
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
			public string FileName
			{
				set
				{
					filename = value;
				}
				get
				{
					return filename;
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
			public string DownloadAction
			{
				set
				{
					downloadaction = value;
				}
				get
				{
					return downloadaction;
				}
			}
			public string InstallAction
			{
				set
				{
					installaction = value;
				}
				get
				{

					return installaction;

				}
			}
			public string ExceptionAction
			{
				set
				{
					exceptionaction = value;
				}
				get
				{
					return exceptionaction;
				}
			}
			public string Priority
			{
				set
				{
					priority = value;
				}
				get
				{
					return priority;
				}
			}
			public string ErrorUrl
			{
				set
				{
					errorurl = value;
				}
				get
				{
					return errorurl;
				}
			}
			/// <summary>
			/// Free text; no set of allowed values is enforced here.
			/// </summary>
			public string Status
			{
				set
				{
					status = value;
				}
				get
				{
					return status;
				}
			}
			/// <summary>
			/// Stored as given, with no check that the path exists or is well formed.
			/// </summary>
			public string Save_Path
			{
				set
				{
					save_path = value;
				}
				get
				{
					return save_path;
				}
			}
		public DownloadComponentInfo()
		{
		}
	}
}
