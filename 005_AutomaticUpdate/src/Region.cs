/*
 * Holds a region string and a string Inclusive flag; Component.rRegion copies both values into the
 * instance that the component owns.
 */
namespace AutomaticUpdate
{
	public class Region
	{
		private string inclusive;
		private string region;
			public string Inclusive
			{
				set
				{
					inclusive = value;
				}
				get
				{
					return inclusive;
				}
			}
			public string sRegion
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
		public Region()
		{
		}
	}
}
