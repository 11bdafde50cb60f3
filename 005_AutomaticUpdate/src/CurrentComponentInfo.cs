/*
 * Holds a component's identifier, file name and version as strings, stored and returned exactly as
 * set, with no comparison logic.
 */
using System;

namespace AutomaticUpdate
{
	public class CurrentComponentInfo
	{
		private string componentid;
		private string filename;
		private string version;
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
		public CurrentComponentInfo()
		{
		}
	}
}
