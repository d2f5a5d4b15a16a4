/*
 * Shows an 8×8 grid of device cards for the current channel and lets the user rearrange their Ecg
 * data by dragging one card onto another. CreateTemplateControls fills the shared
 * GlobalDataModel.DeviceSensorInfo bag with 64 blank cards, and every other handler reads or
 * replaces that same bag. A drag runs in order: left-button-down records the origin cell, opens a
 * floating copy of the card and dims the others; mouse-move clamps that copy inside the grid and
 * tracks the hovered cell; button-up or leave closes it and swaps the Ecg name, type and address
 * between the origin and target cards. Toolbar handlers rebuild the grid and request data from the
 * gateway or bus, save or load the cards as JSON, and push the card configuration and address maps
 * back to the channel.
 */
using DaliGatewayConfiguration.Business.DeviceManage;
using DaliGatewayConfiguration.Business.SystemManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// DeviceSensorList.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSensorList : Page
    {
        public static DeviceGroupList deviceGroupList;
        /// <summary>
        /// Both senders are created before InitializeComponent and reused by every toolbar handler
        /// for the page's lifetime.
        /// </summary>
        readonly ISendDeviceManage sendDeviceManage;
        readonly ISendSystemManage sendSystemManage;
        /// <summary>
        /// The card grid under the mouse while a drag is in progress; it is set on button-down and
        /// cleared on button-up, so null means no drag is running.
        /// </summary>
        UIElement draggedElement;

        public DeviceSensorList()
        {
            sendDeviceManage = new SendDeviceManage();
            sendSystemManage = new SendSystemManage();
            // InitializeComponent must run first because CreateTemplateControls binds
            // ItemsControlCard, which exists only after the XAML is loaded.
            this.InitializeComponent();
            //创建设备控件
            this.CreateTemplateControls();

            this.Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);
        }

        /// <summary>
        /// 创建设备控件
        /// </summary>
        private void CreateTemplateControls()
        {
            // Replaces the shared bag instead of clearing it, so anything still holding the old
            // bag keeps the old cards; CardListBindData then rebinds the view to the new one.
            GlobalDataModel.DeviceSensorInfo = new ConcurrentBag<DeviceInfoModel>();
            // Cards are numbered downwards from 63 while row and column also count down from 7,
            // which gives No = Row * 8 + Column; for example row 7, column 7 is No 63, row 6,
            // column 7 is No 55, and row 0, column 0 is No 0. EcgAddress starts as the same number
            // written as text.
            int no = 63;
            for (int i = 7; i >= 0; i--)
            {
                for (int j = 7; j >= 0; j--)
                {
                    DeviceInfoModel model = new DeviceInfoModel() { No = no, Column = j, Row = i, Channel = GlobalDataViewModel.Instance.ChannelValue, ColourType = DeviceTypeEnum.Nothing, EcgType = DeviceTypeEnum.Nothing, EcgAddress = no.ToString() };
                    GlobalDataModel.DeviceSensorInfo.Add(model);
                    no--;
                }
            }
            this.CardListBindData();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void CardListBindData()
        {
            //绑定数据
            this.ItemsControlCard.ItemsSource = GlobalDataModel.DeviceSensorInfo;
        }

        #region 鼠标移动 开始
        /// <summary>
        /// Floating copy of the dragged card; it is non-null only between button-down and
        /// button-up, and mouse-move does nothing without it.
        /// </summary>
        Popup tmpPopup = null;
        bool isDown = false;
        /// <summary>
        /// Opacity given to every card except the dragged one, and the hovered target while moving,
        /// during a drag.
        /// </summary>
        double moveOpacity = 0.3;//设备控件透明度
        /// <summary>
        /// Pointer position inside the pressed card, so the floating copy keeps the same grab point
        /// instead of jumping its corner to the cursor.
        /// </summary>
        Point downPosition = new Point(0, 0);
        /// <summary>
        /// Height and width of the pressed card, used to keep the whole floating copy inside the
        /// grid's bottom and right edges.
        /// </summary>
        double downY = 0, downX = 0;
        /// <summary>
        /// 更新行
        /// </summary>
        int upRow = 0;
        /// <summary>
        /// 更新列
        /// </summary>
        int upColumn = 0;
        /// <summary>
        /// 原行
        /// </summary>
        int downRow = 0;
        /// <summary>
        /// 原列
        /// </summary>
        int downColumn = 0;
        /// <summary>
        /// 找到递归控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="root"></param>
        /// <param name="action"></param>
        private static void FindVisualChildren<T>(DependencyObject root, Action<T> action) where T : FrameworkElement
        {
            // Depth-first walk: the action runs on each matching element and the walk then keeps
            // descending into it, so matches nested inside other matches are also visited.
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                var obj = VisualTreeHelper.GetChild(root, i);
                if (obj is T frameworkElement)
                {
                    action(frameworkElement);
                }
                FindVisualChildren(obj, action);
            }
        }

        /// <summary>
        /// 设置除当前设备外其他设备的透明度
        /// </summary>
        /// <param name="opacity"></param>
        private void SetOpacity(double opacity)
        {
            // Reads draggedElement, so it must be called only after button-down has set it; with
            // no drag in progress it does nothing.
            var cardGrid = draggedElement as Grid;
            if (draggedElement == null || cardGrid == null) return;
            DeviceInfoModel info = cardGrid.DataContext as DeviceInfoModel;
            ItemContainerGenerator icg = ItemsControlCard.ItemContainerGenerator;
            foreach (var item in ItemsControlCard.Items)
            {
                UIElement element = icg.ContainerFromItem(item) as UIElement;
                var deviceInfo = item as DeviceInfoModel;
                // Cards are matched by No rather than by reference, so the card carrying the
                // dragged grid's data stays fully opaque while all others take the given value;
                // button-up passes 1 to restore every card.
                if (deviceInfo.No != info?.No)
                {
                    element.Opacity = opacity;
                }
            }
        }

        /// <summary>
        /// 设置透明度，当前设备和目标位置的设备除外
        /// </summary>
        /// <param name="opacity"></param>
        private void SetOpacity(double opacity, int oldNo, int row, int column)
        {
            ItemContainerGenerator icg = ItemsControlCard.ItemContainerGenerator;
            foreach (var item in ItemsControlCard.Items)
            {
                UIElement element = icg.ContainerFromItem(item) as UIElement;
                var deviceInfo = item as DeviceInfoModel;
                //当前移动的设备及目标位置的设备保持不透明
                if (deviceInfo.No == oldNo || (deviceInfo.Row == row && deviceInfo.Column == column))
                {
                    element.Opacity = 1;
                }
                else
                {
                    element.Opacity = opacity;
                }
            }
        }

        private void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
            }
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            Grid cardGrid = border.Child as Grid;

            // e.Source is the card grid under the cursor; capturing the mouse on it keeps
            // delivering move and button-up events while the pointer is outside the card.
            draggedElement = (UIElement)e.Source;
            draggedElement.CaptureMouse();
            DeviceInfoModel info = cardGrid.DataContext as DeviceInfoModel;
            // Must follow the draggedElement assignment, because SetOpacity reads it to know which
            // card to keep opaque.
            SetOpacity(moveOpacity);

            // 为拖放操作创建一个代理Popup.    
            CreatePopup(draggedElement, e);
            isDown = true;
            downPosition = e.GetPosition(border);
            downY = border.ActualHeight;
            downX = border.ActualWidth;
            //记录设备原来的行列
            downRow = info.Row;
            downColumn = info.Column;
            //记录拖动控件的行列
            upRow = info.Row;
            upColumn = info.Column;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Element_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!isDown) return;
            if (tmpPopup == null) return;

            // The popup is placed using screen coordinates, so the grid's top-left corner and the
            // mouse position are both converted to screen space before clamping.
            Point cardsOrigin = ItemsControlCard.PointToScreen(new Point(0, 0));
            Point posOverControl = e.GetPosition(this);
            Point posOverWindow = this.PointToScreen(posOverControl);
            Border border = sender as Border;
            double width = ItemsControlCard.ActualWidth;
            double height = ItemsControlCard.ActualHeight;
            // Popup top is the cursor's screen Y minus the grab offset, limited to the span from
            // the grid's top to its bottom minus one card height; a value exactly equal to a limit
            // matches no branch and leaves the previous offset in place.
            double popupTop = posOverWindow.Y - downPosition.Y;
            double minTop = cardsOrigin.Y;
            double maxTop = cardsOrigin.Y + height - downY;
            if (minTop < popupTop && popupTop < maxTop)
            {
                tmpPopup.VerticalOffset = popupTop;
            }
            else if (popupTop > maxTop)
            {
                tmpPopup.VerticalOffset = maxTop;
            }
            else if (popupTop < minTop)
            {
                tmpPopup.VerticalOffset = minTop;
            }
            // The horizontal position follows the same rule: cursor X minus grab offset, kept
            // between the grid's left edge and its right edge minus one card width.
            double maxLeft = posOverWindow.X - downPosition.X;
            double minLeft = cardsOrigin.X;
            double maxRight = cardsOrigin.X + width - downX;
            if (minLeft < maxLeft && maxLeft < maxRight)
            {
                tmpPopup.HorizontalOffset = maxLeft;
            }
            else if (maxLeft > maxRight)
            {
                tmpPopup.HorizontalOffset = maxRight;
            }
            else if (maxLeft < minLeft)
            {
                tmpPopup.HorizontalOffset = minLeft;
            }
            // 查看鼠标位于哪里了
            this.MousePoint(posOverControl);
            // The sender's DataContext is the dragged card's model, since mouse capture keeps
            // routing moves to that card.
            DeviceInfoModel itemInfo = border.DataContext as DeviceInfoModel;
            //将设备统一设置为透明
            SetOpacity(moveOpacity, itemInfo.No, upRow, upColumn);
        }

        private void MousePoint(Point mousePoint)
        {
            //获取设备列表所在的Grid
            Grid grid = VisualTreeHelper.GetParent(ItemsControlCard) as Grid;
            var row1 = grid.RowDefinitions[0];// 第一行控件          
            var x = mousePoint.X;
            var y = mousePoint.Y - row1.ActualHeight;
            var width = ItemsControlCard.ActualWidth;
            var height = ItemsControlCard.ActualHeight;
            // Clamping to the card area means a pointer dragged outside it still maps to the
            // nearest edge cell.
            if (x < 0) { x = 0; }
            if (x > width) { x = width; }
            if (y < 0) { y = 0; }
            if (y > height) { y = height; }
            // Each cell is one eighth of the area. For example, with an 800×400 area and the
            // pointer at (250, 130) after the offset, cells are 100×50, giving 2.5 and 2.6, so
            // column 2 and row 2.
            var optionWidth = width / 8;
            var optionHeight = height / 8;
            Console.WriteLine($"鼠标:{x}  {y}");
            var a = x / optionWidth;
            var b = y / optionHeight;
            Console.WriteLine($"行列:{a}  {b}");
            // A pointer clamped exactly onto the right or bottom edge gives 8, which Math.Min
            // pulls back to the last index 7.
            upColumn = Math.Min((int)a, 7);
            upRow = Math.Min((int)b, 7);
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Element_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!isDown) return;
            // Leaving a card while the button is down ends the drag as if the button were
            // released; passing null for the event args is fine because the release handler does
            // not read them.
            Element_MouseLeftButtonUp(sender, null);
        }

        /// <summary>
        /// 鼠标放开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (draggedElement == null) return;
            // Popup, opacity and mouse capture are reset before any of the early returns below, so
            // every outcome, swap or not, ends the drag visually.
            isDown = false;

            if (tmpPopup != null)
            {
                tmpPopup.IsOpen = false;
                tmpPopup.Child = null;
                tmpPopup = null;
            }
            SetOpacity(1);

            draggedElement.ReleaseMouseCapture();
            draggedElement = null;
            Border border = sender as Border;
            DeviceInfoModel itemInfo = border.DataContext as DeviceInfoModel;
            //设备未启用，则不允许拖动
            if (!itemInfo.IsEnabled) return;

            //拖动的控件 
            DeviceInfoModel tempItemInfo = itemInfo.Clone();
            //判断行、列，对所在控件进行赋值
            if (upRow == downRow && upColumn == downColumn) return;
            //确认挪动的控件
            var targetInfo = GlobalDataModel.DeviceSensorInfo.FirstOrDefault(o => o.Row == upRow && o.Column == upColumn);

            // Cards with the same EcgName are treated as already matching, so no swap happens.
            if (targetInfo.EcgName == itemInfo.EcgName) return;
            //新控件数据
            itemInfo.EcgName = targetInfo.EcgName;
            itemInfo.EcgType = targetInfo.EcgType;
            itemInfo.EcgAddress = targetInfo.EcgAddress;
            itemInfo.ViewCardStatus();
            //方案数据
            targetInfo.EcgName = tempItemInfo.EcgName;
            targetInfo.EcgType = tempItemInfo.EcgType;
            targetInfo.EcgAddress = tempItemInfo.EcgAddress;
            targetInfo.ViewCardStatus();

        }

        /// <summary>
        /// 创建拖动控件的Popup
        /// </summary>
        /// <param name="dragElement"></param>
        /// <param name="e"></param>
        private void CreatePopup(Visual dragElement, MouseButtonEventArgs e)
        {
            tmpPopup = new Popup();
            Border popupBorder = new Border();
            // The right and bottom margin leaves room for the drop shadow; AllowsTransparency
            // below lets the popup show it and the card's transparent areas.
            popupBorder.Margin = new Thickness(0, 0, 8, 8);

            DropShadowEffect dse = new DropShadowEffect();
            dse.Opacity = 1;
            dse.Color = Color.FromArgb(100, 0, 0, 0);
            popupBorder.Effect = dse;
            Rectangle r = new Rectangle();
            r.Width = ((FrameworkElement)dragElement).ActualWidth;
            r.Height = ((FrameworkElement)dragElement).ActualHeight;
            // A VisualBrush paints the live appearance of the dragged card, so the floating copy
            // looks like it without cloning its controls.
            r.Fill = new VisualBrush(dragElement);
            popupBorder.Child = r;
            tmpPopup.Child = popupBorder;

            // 找到拖动控件在屏幕上的位置    
            Point p = dragElement.PointToScreen(new Point(0, 0));
            //调整位置进行相应的偏移    
            tmpPopup.AllowsTransparency = true;

            // The popup first opens exactly over the card's screen position; mouse-move then
            // shifts it from there.
            tmpPopup.HorizontalOffset = p.X;
            tmpPopup.VerticalOffset = p.Y;
            tmpPopup.IsOpen = true;
        }
        #endregion 鼠标移动 结束

        #region 作业列表事件
        private void SynchronismGateway_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the blank 64-card grid first, then requests the Ecg and group type tables,
            // the device list and the Ecg address map for the current channel.
            this.CreateTemplateControls();
            //同步网关
            //获取通道下所有灯具信息
            sendDeviceManage.EtsDatabaseEcgType();
            sendDeviceManage.EtsDatabaseGroupType();
            sendDeviceManage.DeviceList(GlobalDataViewModel.Instance.ChannelValue, "0");
            //获取通道下的地址映射表
            sendDeviceManage.GetEcgAddressMap(GlobalDataViewModel.Instance.ChannelValue);
        }

        private void SynchronismDaliBus_Click(object sender, RoutedEventArgs e)
        {
            // Unlike gateway sync, global data is cleared before the grid is rebuilt, and device
            // addresses are requested from the bus instead of the device list.
            GlobalDataModel.Clear();//清空数据
            this.CreateTemplateControls();
            //同步总线
            //获取通道下所有灯具信息
            sendDeviceManage.EtsDatabaseEcgType();
            sendDeviceManage.EtsDatabaseGroupType();
            sendDeviceManage.DeviceAddress(GlobalDataViewModel.Instance.ChannelValue);
            //获取通道下的地址映射表
            sendDeviceManage.GetEcgAddressMap(GlobalDataViewModel.Instance.ChannelValue);
        }

        //入网
        private void InitBus_Click(object sender, RoutedEventArgs e)
        {
            // Bus initialisation is sent only when the confirmation dialog returns true; closing
            // or cancelling it sends nothing.
            if (CustomMessageBox.Show($"{LangHelper.Lang("lang2024071602")}", LangHelper.Lang("lang2024051501"), LangHelper.Lang("lang2024051502")) == true)
            {
                sendDeviceManage.InitDeviceAddress(GlobalDataViewModel.Instance.ChannelValue, DeviceStaticType.DeviceInitBus);
            }
        }

        //设置地址
        private void InitNoAddress_Click(object sender, RoutedEventArgs e)
        {
            // Sent without a confirmation step, unlike InitBus_Click.
            sendDeviceManage.InitDeviceAddress(GlobalDataViewModel.Instance.ChannelValue, DeviceStaticType.DeviceInitNoAddress);
        }

        //导出
        private void DeviceInfoExport_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog save = new SaveFileDialog
            {
                Filter = $@"{LangHelper.Lang("lang2024042601")}(*.json)|*.json",
                Title = $@"{LangHelper.Lang("lang2024042602")}"
            };
            // Cancelling the dialog exits before anything is written; write or serialisation
            // errors are shown in an error box.
            if (save.ShowDialog() != true) return;
            try
            {
                var pathTitle = save.FileName;
                JavaScriptSerializer json = new JavaScriptSerializer();
                System.IO.File.WriteAllText(pathTitle, json.Serialize(GlobalDataModel.DeviceSensorInfo));
                MessageBoxHelper.Info($"{LangHelper.Lang("lang2024042603")}");
            }
            catch (Exception ex)
            {
                MessageBoxHelper.Error(ex.Message);
            }
        }

        //导入
        private void DeviceInfoImport_Click(object sender, RoutedEventArgs e)
        {
            var file = new OpenFileDialog();
            file.Filter = $@"{LangHelper.Lang("lang2024042601")}(*.json)|*.json";
            string path;
            if (file.ShowDialog() != true) return;
            path = file.FileName;
            //导入
            try
            {
                string json = System.IO.File.ReadAllText(path);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                List<DeviceInfoModel> allInfos = serializer.Deserialize<List<DeviceInfoModel>>(json);
                // The new bag is assigned only after deserialisation succeeds, so a bad file
                // leaves the current cards untouched. ItemsSource must be set again because the
                // view still points at the previous bag instance.
                GlobalDataModel.DeviceSensorInfo = new ConcurrentBag<DeviceInfoModel>(allInfos);
                ItemsControlCard.ItemsSource = GlobalDataModel.DeviceSensorInfo;
                MessageBoxHelper.Info($"{LangHelper.Lang("lang2024050501")}");
            }
            catch (Exception ex)
            {
                MessageBoxHelper.Error(ex.Message);
            }
        }

        /// <summary>
        /// 发送设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendConfig_Click(object sender, RoutedEventArgs e)
        {
            string deviceAddresses = "";
            string ecgAddresses = "";
            // ToList snapshots the bag, so the order cards are sent in follows the bag's
            // enumeration, which ConcurrentBag does not guarantee to match insertion order.
            foreach (var item in GlobalDataModel.DeviceSensorInfo.ToList())
            {
                sendDeviceManage.SetDeviceConfig(item, true);

                // Both lists are built as "|a|b|..." with a leading separator; device addresses
                // include only cards that have one, while every card contributes an Ecg address.
                if (!string.IsNullOrEmpty(item.DeviceAddress)) deviceAddresses = deviceAddresses + "|" + item.DeviceAddress;
                //没有配置灯具地址，则使用设备编号
                string ecgAddress = string.IsNullOrEmpty(item.EcgAddress) ? item.No.ToString() : item.EcgAddress;

                ecgAddresses += "|" + ecgAddress;
            }

            //当出现地址冲突的情况
            var hasClash = ecgAddresses.Split('|')
                .GroupBy(x => x)
                .Any(g => g.Count() > 1);
            if (hasClash)
            {
                ecgAddresses = "";
                for (int i = 0; i < DcaConfiguration.EcgNumber; i++)
                {
                    ecgAddresses = ecgAddresses + "|" + i;
                }
            }

            //灯具地址映射表
            sendDeviceManage.EcgAddressMap(GlobalDataViewModel.Instance.ChannelValue, ecgAddresses);
            //设备地址列表配置
            sendDeviceManage.DeviceAddressListConfig(GlobalDataViewModel.Instance.ChannelValue, deviceAddresses);

        }

        /// <summary>
        /// 右键查看详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Detail_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("这是个弹窗");
        }
        #endregion
    }
}
