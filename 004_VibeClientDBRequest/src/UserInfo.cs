namespace VibeClientDBRequest
{
	public class UserInfo
	{
		private string password;
		private string nickname;
		private string email;

		public string Password
		{
			get{return password;}
			set{password = value;}
		}

		public string NickName
		{
			get{return nickname;}
			set{nickname = value;}
		}

		public string Email
		{
			get{return email;}
			set{email = value;}
		}

	}
}
