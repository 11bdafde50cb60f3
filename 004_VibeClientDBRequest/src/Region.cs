/*
 * Holds one region record with a code, a locale and a display name, filled from parsed region XML.
 */
namespace VibeClientDBRequest
{
	public class Region
	{
		private string regioncode;
		private string locale;
		private string name;

		public string RegionCode
		{
			get{return regioncode;}
			set{regioncode = value;}
		}

		public string Locale
		{
			get{return locale;}
			set{locale = value;}
		}

		public string Name
		{
			get{return name;}
			set{name = value;}
		}

	}
}
