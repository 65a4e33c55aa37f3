using Telsavex.Core.Services;
using IPBOX.App.Services;
using IPBOX.App.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IPBOX.App.Views.Fragments
{
    public partial class ControlPanel : UserControl
    {
        ControlPanelModel _vm;
        public ControlPanel()
        {
            InitializeComponent();
             
            _vm = new(new DialogService());
            DataContext = _vm;
        }

        /// <summary>
        /// 상단 바 전체에서 창 드래그 이동을 처리합니다.
        /// 버튼 클릭 이벤트와 충돌하지 않도록 마우스 버튼을 체크합니다.
        /// </summary>
        private void DragPoint(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down. This check also keeps clicks from
            // other buttons from starting a drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Window win = Window.GetWindow(this);
                win?.DragMove();
            }
        }
    }
}
