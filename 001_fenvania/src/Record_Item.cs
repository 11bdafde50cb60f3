using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace fenvania
{
	/// <summary>
	/// One downloaded item. All fields start as empty strings, never null.
	/// </summary>
	public class Record_Item
	{
    public string title = "";
    public string creator = "";
    public string publisher = "";
    public string identifier = "";
    public string localPath = "";

    public Record_Item()
        {
    }
    }
}
