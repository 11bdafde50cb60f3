using System.Windows.Controls;

namespace fenvania.MainPage
{
    /// <summary>
    /// An entry of the paid list; content_list only holds one (m_paidlist) and never shows it.
    /// </summary>
    public class PaidItem : UserControl
    {
    }
}
