/*
 * Holds a model string and an Inclusive flag, also a string, which Component.mModel copies field
 * by field.
 */
namespace AutomaticUpdate
{	
	public class Model
	{
		private string inclusive;
		private string model;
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
		public string sModel
		{
			set
			{
				model = value;
			}
			get
			{
				return model;
			}
		}
		public Model()
		{
		}
	}
}
