/*
 * Holds an OS string and a string Inclusive flag; Component.oOs copies both into its own instance.
 */
namespace AutomaticUpdate
{
	public class OS
	{
		private string inclusive;
		private string os;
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
		public string sOs
		{
			set
			{
				os = value;
			}
			get
			{
				return os;
			}
		}
		public OS()
		{
		}
	}
}
