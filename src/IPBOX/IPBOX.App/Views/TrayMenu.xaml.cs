using System.Windows;

namespace IPBOX.App.Views
{
    /// <summary>
    /// 트레이 아이콘의 오른쪽 클릭 메뉴 (TrayMenuModel)
    /// </summary>
    public partial class TrayMenu : Window
    {
        public TrayMenu()
        {
            InitializeComponent();
        }
    }
}
