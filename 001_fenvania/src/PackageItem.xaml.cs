using System.Windows.Controls;
using System.Windows.Input;

namespace fenvania
{
    /// <summary>
    /// One package row of the Purchase window: the package description and its price. A click
    /// raises SelectedEvent with the row; Purchase then shows rb_sel on this row only.
    /// </summary>
    public partial class PackageItem : UserControl
    {
        public CommonPackageItem m_item;

        public event SelectedDelegate SelectedEvent;

        public PackageItem(CommonPackageItem item)
        {
            InitializeComponent();
            m_item = item;
            tb_desc.Text = m_item.strPackageDesc;
            tb_price.Text = m_item.strPrice + " " + m_item.strCurrency;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SelectedEvent != null)
            {
                SelectedEvent(this);
            }
        }
    }
}
