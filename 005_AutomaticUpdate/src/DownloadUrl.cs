/*
 * Pairs a region string with a URL string; both are kept as given, with no format check.
 */
namespace AutomaticUpdate
{	
	public class DownloadUrl
	{
		private string region;
		private string url;
			public string Region
			{
				set
				{
					region = value;
				}
				get
				{
					return region;
				}
			}
			public string Url
			{
				set
				{
					url = value;
				}
				get
				{
					return(url);
				}
			}
		public DownloadUrl()
		{
		}

	}
}
