namespace VibeClientDBRequest
{
	public class FriendInfo
	{
		private string friendid;
		private string nickname;
		private string memo;

		public string FriendID
		{
			get{return friendid;}
			set{friendid = value;}
		}

		public string NickName
		{
			get{return nickname;}
			set{nickname = value;}
		}

		public string Memo
		{
			get{return memo;}
			set{memo = value;}
		}

	}
}
