/*
 * Turns each client action into a small hand-built XML document and POSTs it to the configured
 * host with SendRequest. It then reads the XML reply into plain data objects or a bool status. The
 * host and every endpoint path are static strings shared by all calls. The static constructor
 * loads the host from a value under the current user's registry, writing a default value there
 * first if none exists. Any network or parse failure is caught and becomes null, false or an empty
 * list, so callers see no exceptions from the request paths.
 */
using System;
using System.Collections;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using System.IO;
using Microsoft.Win32;


namespace VibeClientDBRequest
{
	/// <summary>
	/// Holds the endpoint set one provider serves for a main category; GetContentUrl builds these
	/// from "spurl" elements.
	/// </summary>
	public class SPUrl 
	{
		private string spid;
		private string spname;
		private string maincategoryid;
		private string maincategoryname;
		private string contentUrl;
		private string featureUrl;
		private string detailUrl;
		private string recommendUrl;
		private string packageUrl;
		private string subcategoryUrl;
		private bool enable;		



		/// <summary>
		/// Every string starts empty and Enable starts false, so a field whose element is absent in
		/// the reply reads as "" rather than null.
		/// </summary>
		public SPUrl()
		{
			spid = "";
			spname = "";
			maincategoryid = "";
			maincategoryname = "";			
			contentUrl = "";
			featureUrl = "";
			detailUrl = "";
			recommendUrl = "";
			packageUrl = "";
			subcategoryUrl = "";
			enable = false;
		}

		public string SPID
		{
			get{return spid;}
			set{spid = value;}
		}

		public string SPName
		{
			get{return spname;}
			set{spname = value;}
		}
		
		public string MainCategoryID
		{
			get{return maincategoryid;}
			set{maincategoryid = value;}
		}

		public string MainCategoryName
		{
			get{return maincategoryname;}
			set{maincategoryname = value;}
		}
		
		public string ContentUrl
		{
			get{return contentUrl;}
			set{contentUrl = value;}			
		}

		public string FeatureUrl
		{
			get{return featureUrl;}
			set{featureUrl = value;}			
		}

		public string DetailUrl
		{
			get{return detailUrl;}
			set{detailUrl = value;}			
		}

		public string RecommendUrl
		{
			get{return recommendUrl;}
			set{recommendUrl = value;}			
		}

		public string PackageUrl
		{
			get{return packageUrl;}
			set{packageUrl = value;}			
		}

		public string SubcategoryUrl
		{
			get{return subcategoryUrl;}
			set{subcategoryUrl = value;}			
		}

		/// <summary>
		/// Only the parsers here set this true, and only when the "enable" text is exactly "1".
		/// </summary>
		public bool Enable
		{
			get{return enable;}
			set{enable = value;}
		}

	}//class

	/// <summary>
	/// Holds one provider entry parsed by GetAllSPInfo from an "sp" element.
	/// </summary>
	public class SPInfo
	{
		private string spname;
		private string displayname;
		private string spid;
		private string apiversion;
		
		/// <summary>
		/// Strings start empty so that fields the reply leaves out read as "".
		/// </summary>
		public SPInfo()
		{
			spname = "";
			displayname = "";
			spid = "";
			apiversion = "";
		}

		public string SPName
		{
			get{return spname;}
			set{spname = value;}
		}

		public string DisplayName
		{
			get{return displayname;}
			set{displayname = value;}
		}

		public string SPID
		{
			get{return spid;}
			set{spid = value;}
		}

		public string APIVersion
		{
			get{return apiversion;}
			set{apiversion = value;}
		}

	}//class

	/// <summary>
	/// Static request facade; every public method builds hosturl plus a path, sends XML and parses
	/// the reply.
	/// </summary>
	public class VibeRequest
	{
		/// <summary>
		/// The static constructor overwrites this initial value with the registry value before any
		/// member can run.
		/// </summary>
		private static string hosturl = "http://10.66.2.233"; //远程主机位置
		/// <summary>
		/// Each path is appended directly to hosturl, so the host value should carry no trailing
		/// slash or the URL gets a doubled one.
		/// </summary>
		private static string getMyFavoriteUrl = "/client/getmyfavorite/";
		private static string addToMyFavoriteUrl = "/client/addtomyfavorite/";
		private static string delFromMyFavoriteUrl = "/client/delfrommyfavorite/";
		private static string addUserUrl = "/client/adduser/";
		private static string updateUserInfoUrl = "/client/updateuserinfo/";
		private static string checkUserUrl = "/client/checkvaliduser/";
		private static string addFriendUrl = "/client/addfriend/";
		private static string delFriendUrl = "/client/delfriend/";
		private static string FriendAppoveUrl = "/client/friendapprove/";
		private static string FriendNickNameUrl = "/client/friendnickname/";
		private static string FriendMemoUrl = "/client/friendmemo/";
		private static string getUserInfoUrl = "/client/getuserinfo/";
		private static string getFriendListUrl = "/client/getfriendlist/";
		private static string getContentUrl = "/client/getcontenturl/";
		private static string getRegionUrl = "/client/getregion/";
		private static string getAllSPUrl = "/client/getallsp/";
		private static string getCMSUrl = "/client/getcmsurl/";

		/// <summary>
		/// CreateSubKey also opens an existing subkey, so this is harmless when the key is already
		/// there; the returned handle is not kept.
		/// </summary>
		private static void createRegKey(String strItem)
		{
			RegistryKey root = Registry.CurrentUser;
			RegistryKey myRegKey = root.CreateSubKey(strItem);
		}

		/// <summary>
		/// Lists the value names under the current-user subkey and reports whether one equals
		/// strkey; the subkey must already exist, which is why callers create it first.
		/// </summary>
		private static bool IsRegeditKeyExist(String strItem,String strkey)
		{
			string [] KeyNames;	
			RegistryKey root = Registry.CurrentUser;
			RegistryKey myRegKey = root.OpenSubKey(strItem);

			KeyNames = myRegKey.GetValueNames();

			// The match uses ordinal, case-sensitive string equality, so "Host" would not match a
			// stored "host".
			foreach(string name in KeyNames)
			{
				if(name == strkey)
				{
					root.Close();
					return true;
				}
			}
			root.Close();
			return false;
		}

		/// <summary>
		/// Reads a value that the caller has already confirmed exists and returns it as a string.
		/// </summary>
		private static string getItemValue(String strItem,String strkey)
		{
			string v;
			v = "";
			RegistryKey root = Registry.CurrentUser;
			RegistryKey myRegKey = root.OpenSubKey(strItem);

			// ToString works for string values; other registry types come back as their .NET
			// string form.
			v = myRegKey.GetValue(strkey).ToString();	
			myRegKey.Close();
			return v;
		}

		/// <summary>
		/// Writes a string value and reports success; any exception, such as a missing subkey or
		/// denied write access, gives false.
		/// </summary>
		private static bool SetKeyValue(String strItem,String strkey,String strValue)
		{
			try
			{
				RegistryKey root = Registry.CurrentUser;
				// The second argument opens the key writable, which SetValue needs.
				RegistryKey myRegKey = root.OpenSubKey(strItem,true);

				myRegKey.SetValue(strkey,strValue);
				return true;
			}
			catch(Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the stored host value, or on first run stores the default and returns that, so
		/// later runs read the same value back.
		/// </summary>
		private static string strGetHostFromReg(string strHostItem,string strHost)
		{
			string strHostValue = "http://s01.mediaportal.example";			
			// Creating the subkey first makes sure IsRegeditKeyExist can open it on a fresh
			// profile.
			createRegKey(strHostItem);			
			if(IsRegeditKeyExist(strHostItem,strHost))
			{
				strHostValue = getItemValue(strHostItem,strHost);
			}
			else
			{
				// The result of the write is ignored; the default is returned even if it could not
				// be saved.
				SetKeyValue(strHostItem,strHost,strHostValue);
				return strHostValue;
			}

			return strHostValue;
		}

		/// <summary>
		/// Runs once before the first use of the class, so every request sees the registry host
		/// unless SetHost later replaces it.
		/// </summary>
		static VibeRequest()
		{
			string strHostItem = "software\\BRIVERIA\\Vibe";
			string strHost = "host";			
			
			hosturl = strGetHostFromReg(strHostItem,strHost);

		}

		/// <summary>
		/// Replaces the shared host for all later requests in the process; it is not written back
		/// to the registry.
		/// </summary>
		public static void SetHost(string url)
		{
			VibeRequest.hosturl = url;
		}

		public static string GetHost()
		{
			return VibeRequest.hosturl;
		}

		/// <summary>
		/// Null becomes an empty string, and SecurityElement.Escape replaces the characters &lt;,
		/// &gt;, ", ' and &amp; with entities, so values can go into element text or quoted
		/// attributes.
		/// </summary>
		private static string EscapeXml(object value)
		{
			return value == null ? "" : SecurityElement.Escape(value.ToString());
		}

		//发送Request请求,返回值为响应的xml字符串

		public static string SendRequest(string url,string xml)
		{
			// POSTs the UTF-8 bytes of xml as text/xml and returns the whole response body. Any
			// failure, including HTTP error statuses that make GetResponse throw, gives null.
			// Every other request method goes through here.
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "POST";
				byte[] bs = Encoding.UTF8.GetBytes(xml);
				request.ContentType = "text/xml";
				// The length is the byte count after UTF-8 encoding, not the character count; for
				// "é" it is 2.
				request.ContentLength = bs.Length;
				Stream st1 = request.GetRequestStream();
				st1.Write(bs, 0, bs.Length);
				st1.Close();

				// The request body must be fully written and its stream closed before the response
				// is requested.
				HttpWebResponse response =(HttpWebResponse)request.GetResponse();
				Stream st = response.GetResponseStream();
				// The reply is decoded with Encoding.Default, the system's default code page, not
				// the UTF-8 used for the request.
				StreamReader reader = new StreamReader(st, Encoding.Default);
				string strResult = reader.ReadToEnd();
				st.Close();
				reader.Close();
				return strResult;
			}
			catch(Exception )
			{
				// Callers pass this null to LoadXml, which throws, so their own catch turns it
				// into their failure value.
				return null;
			}
		}

		//返回值为ArrayList（FavContentData）
		public static ArrayList GetFavoriteArrayList(XmlElement ele)
		{
			// Builds one FavContentData per "Content" element anywhere under ele. The main
			// category comes from that element's parent, and each other field comes from a known
			// child element. A missing required attribute throws, and the exception reaches the
			// caller.
			ArrayList content_array = new ArrayList();
			// GetElementsByTagName searches all descendants, so Content elements under any
			// category element are collected in document order.
			XmlNodeList content_node = ele.GetElementsByTagName("Content");
			for(int i = 0;i<content_node.Count;i++)
			{
				FavContentData data = new FavContentData();
				XmlNode i_node = content_node.Item(i);
				// The category id and name live on the Content element's parent, so each Content
				// must sit inside an element that has "id" and "name" attributes.
				XmlNode pa_node = i_node.ParentNode;
				XmlAttributeCollection pa_attr = pa_node.Attributes;
				data.MainCategoryID = pa_attr["id"].Value;
				data.MainCategoryName = pa_attr["name"].Value;
				XmlAttributeCollection attr_coll = i_node.Attributes;
				// The "Name" attribute is required; if it is missing, the indexer returns null and
				// .Value throws.
				data.Name = attr_coll["Name"].Value;
				XmlNodeList childNode1 = i_node.ChildNodes;
				// Unknown child elements are skipped. A repeated scalar child overwrites the
				// earlier one, so the last one wins.
				for(int j =0;j<childNode1.Count;j++)
				{
					XmlNode J_node = childNode1.Item(j);
					string J_NodeName = J_node.Name;
					switch(J_NodeName)
					{
						case "subcategory":
							XmlAttributeCollection subcategory_coll = J_node.Attributes;
							data.SubcategoryID = subcategory_coll["id"].Value;
							data.SubcategoryName = J_node.InnerText;
							break;
						case "favoriteid":
							data.FavoriteID = J_node.InnerText;
							break;
						case "SPID":
							data.SPID = J_node.InnerText;
							break;
						case "SPContentID":
							data.SPContentID = J_node.InnerText;
							break;
						case "CoverPicURI":
							data.CoverPicURI = J_node.InnerText;
							break;
						case "PlayerType":
							data.PlayerType = J_node.InnerText;
							break;
						case "IsFree":
							data.IsFree = J_node.InnerText;
							break;
						case "Paid":
							data.Paid = J_node.InnerText;
							break;
						case "Tag1":
							data.Tag1 = J_node.InnerText;
							break;
						case "Tag2":
							data.Tag2 = J_node.InnerText;
							break;
						case "osset":
							data.osset = J_node.InnerText;
							break;
						case "PreviewURI":
							XmlAttributeCollection PreviewMime_coll = J_node.Attributes;
							// Preview, premium and download elements each need a MIMEType
							// attribute; the element text is passed as the URL.
							data.setPreviewUri(PreviewMime_coll["MIMEType"].Value,J_node.InnerText);
							break;
						case "PremiumURI":
							XmlAttributeCollection PremiumMime_coll = J_node.Attributes;
							data.setPremiumUri(PremiumMime_coll["MIMEType"].Value,J_node.InnerText);
							break;
						case "DownloadURI":
							XmlAttributeCollection DownloadMime_coll = J_node.Attributes;
							data.setDownloadUri(DownloadMime_coll["MIMEType"].Value,J_node.InnerText);
							break;
						case "Attr":
							XmlAttributeCollection Attr_coll = J_node.Attributes;
							XmlNodeList attr_child = J_node.ChildNodes;
							string attr_value = "";
							string attr_key = "";
							// Collects the attrname and attrvalue texts; either stays "" when its
							// element is absent.
							for(int k =0;k<attr_child.Count;k++)
							{
								XmlNode K_node = attr_child[k];
								switch(K_node.Name)
								{
									case "attrname":
										attr_value = K_node.InnerText;
										break;
									case "attrvalue":
										attr_key = K_node.InnerText;
										break;
								}
							}
							// Passes Index, then the attrname text, then the attrvalue text, so
							// one call is made per Attr element.
							data.AddAttribute(Attr_coll["Index"].Value,attr_value,attr_key);
							break;
					}
					

				}//2

				content_array.Add(data);

			}
			return content_array;
		}


		//返回值为ArrayList（FavContentData）
		private static ArrayList SendFavoriteRequest(string url,string xml)
		{
			// Unlike the other readers, this never returns null: on a failed request or parse it
			// returns an empty list.
			ArrayList content_array = new ArrayList();

			string strResult = SendRequest(url,xml);
			try
			{
				XmlDocument doc = new XmlDocument();
				// Clearing the resolver stops the parser from fetching external DTDs or entities
				// named in the reply.
				doc.XmlResolver = null;
				doc.LoadXml(strResult);
				XmlElement ele = doc.DocumentElement;

				content_array = GetFavoriteArrayList(ele);
			}
			catch(Exception)
			{
				// content_array is still the empty list created above here, because the assignment
				// from GetFavoriteArrayList never completed, so partial results are dropped.
				return content_array;
			}
			return content_array;
		}

		//查看收藏夹，参数：登陆用户loginid,窗口名maincategory("VideoMusic","RingtoneMusic","PictureMusic","WebsiteMusic"等)
		public static ArrayList GetMyFavorite(string loginid,string maincategory)
		{
			ArrayList content_array = new ArrayList();
			// The host is read at call time, so a SetHost before this call takes effect.
			string url = hosturl + getMyFavoriteUrl;
			string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><getmyfavoriterequest><loginid>" + EscapeXml(loginid) + "</loginid><maincategory>" + EscapeXml(maincategory) + "</maincategory></getmyfavoriterequest>";
			content_array = SendFavoriteRequest(url,xml);
			return content_array;
		}


		//返回响应请求的状态	
		private static bool GetRequestStatus(string xmlresponse)
		{
			// Treats the root element's whole text as an integer status code, where 0 means
			// success. For example, a root holding "0" gives true and one holding "3" gives false.
			// A null or malformed reply gives false.
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(xmlresponse);
				XmlElement ele = doc.DocumentElement;
				string sResult = ele.InnerText;
				// int.Parse allows surrounding whitespace but throws on anything non-numeric,
				// which the catch turns into false.
				int iStatus = int.Parse(sResult);
				if(0 == iStatus)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception)
			{
				return false;
			}
		}

		//添加到收藏夹，参数：登陆用户loginid, 要添加内容类 FavContentData，返回状态：true成功，false失败
		public static bool AddToMyFavorite(string loginid,FavContentData content)
		{
			// Serialises the whole content record into an addtomyfavoriterequest, with the same
			// element names that GetFavoriteArrayList reads back, and reports the server status.
			string url = hosturl + addToMyFavoriteUrl;
			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<addtomyfavoriterequest>";
			xml = xml + "<favoriteid>" + EscapeXml(content.FavoriteID) + "</favoriteid>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<maincategory>" + EscapeXml(content.MainCategoryID) + "</maincategory>";
			xml = xml + "<subcategory>" + EscapeXml(content.SubcategoryID) + "</subcategory>";
			// The Name attribute value is escaped, so a quote inside it cannot end the attribute
			// early.
			xml = xml + "<Content Name=\"" + EscapeXml(content.Name) + "\">";
			xml = xml + "<SPID>" + EscapeXml(content.SPID) + "</SPID>";
			xml = xml + "<SPContentID>" + EscapeXml(content.SPContentID) + "</SPContentID>";
			xml = xml + "<CoverPicURI>" + EscapeXml(content.CoverPicURI) + "</CoverPicURI>";
			xml = xml + "<PlayerType>" + EscapeXml(content.PlayerType) + "</PlayerType>";
			// getPreviewUri is called twice, once for the MIME type and once for the URL; both
			// must return a non-null object or this throws out of the method.
			xml = xml + "<PreviewURI MIMEType=\""+EscapeXml(content.getPreviewUri().MIMEType)+"\">" + EscapeXml(content.getPreviewUri().URL) + "</PreviewURI>";
			xml = xml + "<PremiumURI MIMEType=\"" + EscapeXml(content.getPremiumUri().MIMEType) + "\">" + EscapeXml(content.getPremiumUri().URL) + "</PremiumURI>";
			xml = xml + "<DownloadURI MIMEType=\"" + EscapeXml(content.getDownloadUri().MIMEType) + "\">" + EscapeXml(content.getDownloadUri().URL) + "</DownloadURI>";
			xml = xml + "<IsFree>" + EscapeXml(content.IsFree) + "</IsFree>";
			xml = xml + "<Paid>" + EscapeXml(content.Paid) + "</Paid>";
			xml = xml + "<Tag1>" + EscapeXml(content.Tag1) + "</Tag1>";
			xml = xml + "<Tag2>" + EscapeXml(content.Tag2) + "</Tag2>";
			
			ArrayList attr = content.getAttributes();

			// Writes one Attr element per AttrItem in list order; every item in the list must be
			// an AttrItem or the cast throws.
			for(int i = 0;i<attr.Count;i++)
			{
				xml = xml + "<Attr Index=\"" + EscapeXml(((AttrItem)attr[i]).Index) + "\">";
				xml = xml + "<attrname>" + EscapeXml(((AttrItem)attr[i]).AttrName) + "</attrname>";
				xml = xml + "<attrvalue>" + EscapeXml(((AttrItem)attr[i]).AttrValue) + "</attrvalue>";
				xml = xml + "</Attr>";
			}
			
			
			// osset is written after the Attr elements and just before Content closes.
			xml = xml + "<osset>" + EscapeXml(content.osset) + "</osset>";
			
			xml = xml + "</Content>";
			xml = xml + "</addtomyfavoriterequest>";		

			string response = SendRequest(url,xml);
			// A failed send gives a null response, which GetRequestStatus reports as false.
			return GetRequestStatus(response);
		}

		//从收藏夹中删除，参数：favoriteid: 收藏夹ID，从查看收藏夹返回值FavContentData中得到，返回状态：true成功，false失败
		public static bool DelFromMyFavorite(string favoriteid)
		{
			// The favoriteid comes from a FavContentData returned by GetMyFavorite.
			string url = hosturl + delFromMyFavoriteUrl;

			string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><delfrommyfavoriterequest><favoriteid>" + EscapeXml(favoriteid) + "</favoriteid></delfrommyfavoriterequest>";
			
			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//添加用户，参数：登陆id，email地址，昵称
		public static bool AddOneUser(string loginid,string email,string nickname)
		{
			// Sends loginid, email and nickname in that order; null arguments are sent as empty
			// elements.
			string url = hosturl + addUserUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<adduserrequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<email>" + EscapeXml(email) + "</email>";
			xml = xml + "<nickname>" + EscapeXml(nickname) + "</nickname>";
			xml = xml + "</adduserrequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//更新用户，参数：登陆id，email地址，昵称
		public static bool UpdateUserInfo(string loginid,string email,string nickname)
		{
			// Same body as AddOneUser under a different root element and endpoint.
			string url = hosturl + updateUserInfoUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<updateuserinforequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<email>" + EscapeXml(email) + "</email>";
			xml = xml + "<nickname>" + EscapeXml(nickname) + "</nickname>";
			xml = xml + "</updateuserinforequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//检查用户是否有效，参数：登陆id
		public static bool CheckValidUser(string loginid)
		{
			// True only when the server replies with status 0; an unreachable server also reads as
			// false.
			string url = hosturl + checkUserUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<checkvalidrequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "</checkvalidrequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//添加好友，参数：本人登陆id,加的好友的id
		public static bool AddFriend(string loginid,string friendid)
		{
			// Status is parsed by GetRequestStatus, so any non-zero code and any failure both give
			// false.
			string url = hosturl + addFriendUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<addfriendrequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<friendid>" + EscapeXml(friendid) + "</friendid>";
			xml = xml + "</addfriendrequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//删除好友，参数：本人登陆id,删除的好友的id
		public static bool DelFriend(string loginid,string friendid)
		{
			// Mirrors AddFriend with the delete endpoint and root element.
			string url = hosturl + delFriendUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<delfriendrequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<friendid>" + EscapeXml(friendid) + "</friendid>";
			xml = xml + "</delfriendrequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//通过或拒绝添加好友，参数：本人登陆id,加的好友的id,通过approve=true 或拒绝approve=false
		public static bool FriendApprove(string loginid,string friendid,string approve)
		{
			// approve is sent as the caller's raw string after escaping; no conversion to a fixed
			// form is done here.
			string url = hosturl + FriendAppoveUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<friendapproverequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<friendid>" + EscapeXml(friendid) + "</friendid>";
			xml = xml + "<approve>" + EscapeXml(approve) + "</approve>";
			xml = xml + "</friendapproverequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//修改好友昵称，参数：本人登陆id，好友的id,好友昵称
		public static bool FriendNickName(string loginid,string friendid,string nickname)
		{
			// Sends the nickname for friendid under loginid's list and returns the status.
			string url = hosturl + FriendNickNameUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<friendnicknamerequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<friendid>" + EscapeXml(friendid) + "</friendid>";
			xml = xml + "<nickname>" + EscapeXml(nickname) + "</nickname>";
			xml = xml + "</friendnicknamerequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//修改好友意见，参数：本人登陆id，好友的id,好友意见
		public static bool FriendMemo(string loginid,string friendid,string memo)
		{
			// Same shape as FriendNickName with a memo element instead.
			string url = hosturl + FriendMemoUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<friendmemorequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "<friendid>" + EscapeXml(friendid) + "</friendid>";
			xml = xml + "<memo>" + EscapeXml(memo) + "</memo>";
			xml = xml + "</friendmemorequest>";		

			string response = SendRequest(url,xml);
			return GetRequestStatus(response);
		}

		//查看个人信息，参数：本人登陆id，返回值UserInfo
		public static UserInfo GetUserInfo(string loginid)
		{
			// Reads password, nickname and email from the direct children of the reply root. Other
			// children are ignored, and any failure returns null rather than an empty UserInfo.
			UserInfo info = new UserInfo();
			string url = hosturl + getUserInfoUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<getuserinforequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "</getuserinforequest>";
		
			string response = SendRequest(url,xml);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response);
				XmlElement ele = doc.DocumentElement;

				// Only direct children are read here, unlike the descendant searches used for
				// lists.
				XmlNodeList daughter = ele.ChildNodes;
				for(int i =0;i<daughter.Count;i++)
				{
					XmlNode d_node = daughter.Item(i);
					string name = d_node.Name;
					switch(name)
					{
						case "password":
							info.Password = d_node.InnerText;
							break;
						case "nickname":
							info.NickName = d_node.InnerText;
							break;
						case "email":
							info.Email = d_node.InnerText;
							break;

					}
				}
				// If a field's element is missing, that field keeps whatever UserInfo's
				// constructor set.
				return info;
			}
			catch(Exception)
			{
				return null;
			}
		}

		//查看朋友列表，参数：本人登陆id，返回值ArrayList(FriendInfo)
		public static ArrayList GetFriendList(string loginid)
		{
			// Returns one FriendInfo per "friend" element with id, nickname and memo, an empty
			// list when there are none, or null on any failure.
			ArrayList friend_list = new ArrayList();
			string url = hosturl + getFriendListUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<friendlistrequest>";
			xml = xml + "<loginid>" + EscapeXml(loginid) + "</loginid>";
			xml = xml + "</friendlistrequest>";
		
			string response = SendRequest(url,xml);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response);
				XmlElement ele = doc.DocumentElement;

				// A reply with no friend elements gives an empty list, not null.
				XmlNodeList friend_node = ele.GetElementsByTagName("friend");
				for(int i =0;i<friend_node.Count;i++)
				{
					FriendInfo info = new FriendInfo();
					XmlNode i_node = friend_node.Item(i);
					XmlNodeList daughter = i_node.ChildNodes;
					for(int j =0;j<daughter.Count;j++)
					{
						XmlNode j_node = daughter.Item(j);
						string name = j_node.Name;
						switch(name)
						{
							case "id":
								info.FriendID = j_node.InnerText;
								break;
							case "nickname":
								info.NickName = j_node.InnerText;
								break;
							case "memo":
								info.Memo = j_node.InnerText;
								break;
						}
					}
					friend_list.Add(info);
				}
				return friend_list;
			}
			catch(Exception)
			{
				// null here covers both an unreachable server and an unparsable reply.
				return null;
			}

		}


		//获取SPI URL，参数：地区代码，返回ArrayList(SPUrl)列表
		public static ArrayList GetContentUrl(string region)
		{
			// Requests provider endpoints for a region and maps each "spurl" element's children
			// onto a new SPUrl. Fields without a matching child stay "".
			ArrayList spurl_list = new ArrayList();
			string url = hosturl + getContentUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<getcontenturlrequest>";
			xml = xml + "<region>" + EscapeXml(region) + "</region>";
			xml = xml + "</getcontenturlrequest>";
		
			string response = SendRequest(url,xml);

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response);
				XmlElement ele = doc.DocumentElement;

				// Descendant search, so spurl elements can sit at any depth in the reply.
				XmlNodeList spurl_node = ele.GetElementsByTagName("spurl");
				for(int i =0;i<spurl_node.Count;i++)
				{
					SPUrl sp = new SPUrl();
					XmlNode i_node = spurl_node.Item(i);
					XmlNodeList daughter = i_node.ChildNodes;
					for(int j =0;j<daughter.Count;j++)
					{
						XmlNode j_node = daughter.Item(j);
						switch(j_node.Name)
						{
							case "contenturl":
								sp.ContentUrl = j_node.InnerText;
								break;
							case "featureurl":
								sp.FeatureUrl = j_node.InnerText;
								break;
							case "detailurl":
								sp.DetailUrl = j_node.InnerText;
								break;
							case "recommendurl":
								sp.RecommendUrl = j_node.InnerText;
								break;
							case "packageurl":
								sp.PackageUrl = j_node.InnerText;
								break;
							case "subcategoryurl":
								sp.SubcategoryUrl = j_node.InnerText;
								break;
							case "spid":
								sp.SPID = j_node.InnerText;
								break;
							case "maincategoryid":
								sp.MainCategoryID = j_node.InnerText;
								break;
							case "maincategory":
								sp.MainCategoryName = j_node.InnerText;
								break;
							// Only the exact text "1" enables; "true", " 1" or an empty element
							// all leave Enable false.
							case "enable":
								if(j_node.InnerText.Equals("1"))
								{
									sp.Enable = true;
								}
								else
								{
									sp.Enable = false;
								}
								break;
						}//switch
					}//2
					// Each spurl element adds one entry, even when none of its children matched a
					// known name.
					spurl_list.Add(sp);
				}//1

				return spurl_list;
			}
			catch(Exception)
			{
				// Any failure, including a null response, returns null instead of a partial list.
				return null;
			}

		}

		//获取SPI URL，参数：地区代码，SPI类别名,返回ArrayList(SPUrl)列表
		public static ArrayList GetContentUrl(string region,string maincategory)
		{
			// Same parsing as the one-argument overload; it only adds a maincategory element to
			// the request so the server can narrow the list.
			ArrayList spurl_list = new ArrayList();
			string url = hosturl + getContentUrl;

			string xml = "";
			xml = xml + "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			xml = xml + "<getcontenturlrequest>";
			xml = xml + "<region>" + EscapeXml(region) + "</region>";
			// Escaped like region, so a null category is sent as an empty element.
			xml = xml + "<maincategory>" + EscapeXml(maincategory) + "</maincategory>";
			xml = xml + "</getcontenturlrequest>";
		
			string response = SendRequest(url,xml);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response);
				XmlElement ele = doc.DocumentElement;

				// The reply is parsed exactly as in the region-only overload.
				XmlNodeList spurl_node = ele.GetElementsByTagName("spurl");
				for(int i =0;i<spurl_node.Count;i++)
				{
					SPUrl sp = new SPUrl();
					XmlNode i_node = spurl_node.Item(i);
					XmlNodeList daughter = i_node.ChildNodes;
					for(int j =0;j<daughter.Count;j++)
					{
						XmlNode j_node = daughter.Item(j);
						switch(j_node.Name)
						{
							case "contenturl":
								sp.ContentUrl = j_node.InnerText;
								break;
							case "featureurl":
								sp.FeatureUrl = j_node.InnerText;
								break;
							case "detailurl":
								sp.DetailUrl = j_node.InnerText;
								break;
							case "recommendurl":
								sp.RecommendUrl = j_node.InnerText;
								break;
							case "packageurl":
								sp.PackageUrl = j_node.InnerText;
								break;
							case "subcategoryurl":
								sp.SubcategoryUrl = j_node.InnerText;
								break;
							case "spid":
								sp.SPID = j_node.InnerText;
								break;
							case "maincategoryid":
								sp.MainCategoryID = j_node.InnerText;
								break;
							case "maincategory":
								sp.MainCategoryName = j_node.InnerText;
								break;
							case "enable":
								if(j_node.InnerText.Equals("1"))
								{
									sp.Enable = true;
								}
								else
								{
									sp.Enable = false;
								}
								break;
						}//switch
					}//2
					spurl_list.Add(sp);
				}//1
				// Entries come back in document order.
				return spurl_list;
			}
			catch(Exception)
			{
				return null;
			}

		}

		//用来获取地区代码列表
		private static string GetLocaleRegionsXml(string strTestItem,string strTest)
		{
			// Returns the stored path, or "" when the value is absent. The subkey already exists
			// because the static constructor created it under the same path.
			string strXmlPath = "";
			// The value must exist before getItemValue is called, since that method does not check
			// for it.
			if(IsRegeditKeyExist(strTestItem,strTest))
			{
				strXmlPath = getItemValue(strTestItem,strTest);
			}

			return strXmlPath;
		}

		public static bool IsLocale()
		{
			// True when the registry names a local regions file that exists on disk, which means
			// GetAllRegions will read that file instead of the server.
			string strHostItem = "software\\BRIVERIA\\Vibe";
			string strXmlKey = "asusregionxml";			
			
			string strLocalFile = GetLocaleRegionsXml(strHostItem,strXmlKey);
	
			// With no stored value the path is "", and File.Exists returns false for it.
			if(File.Exists(strLocalFile) == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static ArrayList GetAllRegions()
		{
			// Loads region data from the registry-named local file when it exists, otherwise from
			// the server. It then builds one Region per "region" element, or returns null on any
			// failure.
			string strHostItem = "software\\BRIVERIA\\Vibe";
			string strXmlKey = "asusregionxml";			
			
			string strLocalFile = GetLocaleRegionsXml(strHostItem,strXmlKey);


			ArrayList region_list = new ArrayList();
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				
				// The same check as IsLocale, so both agree on which source is used.
				if(File.Exists(strLocalFile) == true)
				{
					doc.Load(strLocalFile);
				}
				else
				{
					string url = hosturl + getRegionUrl;
				
					// The server request has an empty body, so only the endpoint selects what
					// comes back.
					string response = SendRequest(url,"");
					doc.LoadXml(response);
				}


				XmlElement ele = doc.DocumentElement;
				
				
				// Every region element at any depth counts; its code, locale and name children
				// fill the record.
				XmlNodeList region_node = ele.GetElementsByTagName("region");
				for(int i =0;i<region_node.Count;i++)
				{
					Region r = new Region();
					XmlNode i_node = region_node.Item(i);
					XmlNodeList daughter = i_node.ChildNodes;
					for(int j =0;j<daughter.Count;j++)
					{
						XmlNode j_node = daughter.Item(j);
						switch(j_node.Name)
						{
							case "code":
								r.RegionCode = j_node.InnerText;
								break;
							case "locale":
								r.Locale = j_node.InnerText;
								break;
							case "name":
								r.Name = j_node.InnerText;
								break;
						}//switch
					}//2
					region_list.Add(r);
				}//1

				// Region fields with no matching child stay null, since Region sets no defaults.
				return region_list;
			}
			catch(Exception)
			{
				return null;
			}
		}

		//获取所有SP， 用于控制界面
		public static ArrayList GetAllSPInfo()
		{
			// POSTs an empty body and returns one SPInfo per "sp" element, or null when the
			// request or parse fails.
			ArrayList sp_list = new ArrayList();

			string url = hosturl + getAllSPUrl;
				
			// A null response makes LoadXml throw below, which yields null.
			string response = SendRequest(url,"");
			
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response);

				XmlElement ele = doc.DocumentElement;
				
				
				// Each sp element's spname, displayname, spid and apiversion children fill the
				// record; other children are ignored.
				XmlNodeList region_node = ele.GetElementsByTagName("sp");
				for(int i =0;i<region_node.Count;i++)
				{
					SPInfo info = new SPInfo();
					XmlNode i_node = region_node.Item(i);
					XmlNodeList daughter = i_node.ChildNodes;
					for(int j =0;j<daughter.Count;j++)
					{
						XmlNode j_node = daughter.Item(j);
						switch(j_node.Name)
						{
							case "spname":
								info.SPName = j_node.InnerText;
								break;
							case "displayname":
								info.DisplayName = j_node.InnerText;
								break;
							case "spid":
								info.SPID = j_node.InnerText;
								break;
							case "apiversion":
								info.APIVersion = j_node.InnerText;
								break;
						}//switch
					}//2
					sp_list.Add(info);
				}//1

				return sp_list;
			}
			catch(Exception)
			{
				return null;
			}

		}

		//获取Ecareme url， value=ecareme sp content url
		//返回值SPUrl
		public static SPUrl GetEcaremeUrl()
		{
			// Builds one fixed SPUrl from the first element of each URL tag in the reply. All six
			// tags must be present, or the result is null.
			SPUrl sp = new SPUrl();

			string url = hosturl + getCMSUrl;
				
			string response = SendRequest(url,"");
			
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response);

				XmlElement ele = doc.DocumentElement;

				// When a tag is absent, the [0] indexer returns null and reading InnerText throws
				// into the catch, so null is returned.
				XmlNode content = ele.GetElementsByTagName("contenturl")[0];
				sp.ContentUrl = content.InnerText;

				XmlNode feature = ele.GetElementsByTagName("featureurl")[0];
				sp.FeatureUrl = feature.InnerText;
				
				XmlNode detail = ele.GetElementsByTagName("detailurl")[0];
				sp.DetailUrl = detail.InnerText;
						
				XmlNode recommend = ele.GetElementsByTagName("recommendurl")[0];
				sp.RecommendUrl = recommend.InnerText;

				XmlNode package = ele.GetElementsByTagName("packageurl")[0];
				sp.PackageUrl = package.InnerText;

				XmlNode subcategory = ele.GetElementsByTagName("subcategoryurl")[0];
				sp.SubcategoryUrl = subcategory.InnerText;
				// These identity fields are fixed here rather than read from the reply, and the
				// entry is always enabled.
				sp.SPID = "CMS";
				sp.SPName = "Ecareme";
				sp.Enable = true;
						
				return sp;
			}
			catch(Exception)
			{
				return null;
			}
		}//获取Ecareme

	}//class
}
