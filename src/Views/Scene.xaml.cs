/*
 * Code-behind for a WPF page that edits lighting scenes, per channel, for numbered groups and
 * ECGs. It exchanges scene settings with a gateway through ISendSceneManage and a static receive
 * callback. Two check-box trees, one of groups and one of ECGs, feed currentSceneList, the grid of
 * entries for the selected scene. allSceneList keeps the entries of the other scenes: changing
 * scenes stores the current entries there and loads the new scene's entries back. Replies from the
 * gateway are merged into both lists on the UI thread. Buttons send the current scene, every
 * address of the current scene (unused ones as disabled), or every stored scene.
 */
using DaliGatewayConfiguration.Business.SceneManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Views.Selector;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DaliGatewayConfiguration.Views
{
    /// <summary>
    /// Scene.xaml 的交互逻辑
    /// </summary>
    public partial class Scene : Page
    {
        /// <summary>
        /// Created in the constructor and used for every outgoing request: scene reads, scene
        /// control and scene configuration.
        /// </summary>
        private readonly ISendSceneManage sendSceneManage;
        /// <summary>
        /// Index of the selected scene as text, taken from SceneComb.SelectedIndex. New entries are
        /// stamped with it, and SelectCurrentModel filters by it.
        /// </summary>
        private string sceneId;
        /// <summary>
        /// Index of the selected KNX scene as text. New entries are stamped with it, and
        /// KnxSceneComb_SelectionChanged rewrites it on every current entry.
        /// </summary>
        private string knxSceneId;

        /// <summary>
        /// Holds one root node whose children are the groups. TreeView rebuilds it, and
        /// CheckedTreeItem only looks at element 0.
        /// </summary>
        public ObservableCollection<SceneTreeNodeModel> groupTrees = new ObservableCollection<SceneTreeNodeModel>();

        /// <summary>
        /// Holds one root node whose children are the ECGs. TreeView rebuilds it on every call.
        /// </summary>
        public ObservableCollection<SceneTreeNodeModel> ecgTrees = new ObservableCollection<SceneTreeNodeModel>();

        /// <summary>
        /// Entries of the selected scene shown in SceneListDataGrid; matched by channel, scene id,
        /// type and number. It is static, so it is shared by all instances, and each constructor
        /// replaces it with an empty collection.
        /// </summary>
        public static ObservableCollection<SceneManageViewModel> currentSceneList = new ObservableCollection<SceneManageViewModel>();

        /// <summary>
        /// Stores entries from all scenes, each carrying its own SceneId. It is filled when the
        /// scene changes, when gateway replies arrive and when all scenes are sent.
        /// </summary>
        private List<SceneManageViewModel> allSceneList = new List<SceneManageViewModel>();

        /// <summary>
        /// Placeholder for a value that does not apply, such as a colour on a dimmable-only device.
        /// It is compared against incoming and stored values to decide whether to use defaults.
        /// </summary>
        private string nothing = "N/A";

        /// <summary>
        /// Label prefix for ECG nodes. CheckBox_Checked also upper-cases it ("ECG") to recognise
        /// ECG nodes by their names.
        /// </summary>
        private string ecgName = "ecg";

        /// <summary>
        /// Type code for ECG entries. It is compared against the type strings of incoming gateway
        /// data and is sent back out as SceneManageModel.Type.
        /// </summary>
        private string ecgType = "0";

        private string groupName = "Group";

        /// <summary>
        /// Type code for group entries; every type other than ecgType is handled as a group.
        /// </summary>
        private string groupType = "1";

        public Scene()
        {
            InitializeComponent();

            // The language dictionary is merged so the XAML resources of this page resolve to the
            // selected language.
            Resources.MergedDictionaries.Add(GlobalDataViewModel.Instance.LanguageResources);

            sendSceneManage = new SendSceneManage();
            // The receive hook is a static delegate, so the most recently built page is the one
            // that gets gateway scene replies.
            ReceiveSceneManage.delegateGlobalScene = new ReceiveSceneManage.DelegateReceiveGlobalScene(ReceiveGlobalScene);

            currentSceneList = new ObservableCollection<SceneManageViewModel>();

            Dictionary<string, int> sceneDic = new Dictionary<string, int>();
            // Scene choices are labelled from 1 but valued from 0: with SceneNumber 16, the labels
            // end at 16 and the values at 15.
            for (int i = 0; i < DcaConfiguration.SceneNumber; i++)
            {
                sceneDic.Add($"{LangHelper.Lang("lang2023112509")}{i + 1}", i);
            }
            SceneComb.ItemsSource = sceneDic;
            SceneComb.SelectedIndex = 0;

            Dictionary<string, int> ecgDic = new Dictionary<string, int>();
            // The KNX scene list is sized by EcgNumber, not by a separate scene count.
            for (int i = 0; i < DcaConfiguration.EcgNumber; i++)
            {
                ecgDic.Add($"{LangHelper.Lang("lang2024010904")}{i + 1}", i);
            }
            KnxSceneComb.ItemsSource = ecgDic;
            KnxSceneComb.SelectedIndex = 0;

            sceneDic = new Dictionary<string, int>();
            // Gradient (fade) times 0 to 255 inclusive, keyed and valued by the same number. The
            // value is sent as text in GradientTime.
            for (int i = 0; i <= 255; i++)
            {
                sceneDic.Add($"{i}", i);
            }
            GradientTimeComb.ItemsSource = sceneDic;
            GradientTimeComb.SelectedIndex = 0;

            // Both ids start from index 0, because the combos were just set to their first item.
            sceneId = SceneComb.SelectedIndex.ToString();
            knxSceneId = KnxSceneComb.SelectedIndex.ToString();
        }

        /// <summary>
        /// The trees are built when the page loads rather than in the constructor, so the trees
        /// exist before any entries are re-checked.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView();
            LogUtil.Info("【场景页面显示执行次数】");
        }

        /// <summary>
        /// Rebuilds both trees from the ETS group and ECG lists for the current channel, then ticks
        /// the nodes that have entries in currentSceneList. It is called on load, on channel
        /// change, on scene change and before a read.
        /// </summary>
        private void TreeView()
        {
            groupTrees = new ObservableCollection<SceneTreeNodeModel>();

            // Root node with number "-1"; the check handlers ignore it, so ticking the root adds
            // no entry of its own.
            SceneTreeNodeModel groupNodeModel = new SceneTreeNodeModel(null, "", $"{groupName}", "-1", DeviceTypeEnum.Nothing,
                         "0", "", "");
            for (int g = 0; g < DcaConfiguration.GroupNumber; g++)
            {
                // A group configured in ETS for this channel gets its device type and a
                // description prefix, for example "<type description> Group3". AddSceneCacheList
                // later splits that label at the space.
                var group = GlobalDataModel.EtsGroupList.FirstOrDefault(f => f.Channel == GlobalDataViewModel.Instance.ChannelValue && f.GroupNo == g.ToString());
                if (group == null)
                {
                    // A group not found in ETS still gets a node, named only "Group" plus its
                    // 1-based number, with device type Nothing.
                    var model = new SceneTreeNodeModel(groupNodeModel, groupType, $"{groupName}{g + 1}", $"{g}", DeviceTypeEnum.Nothing, groupNodeModel.IsChecked == true, "0", "", "");
                    groupNodeModel.ChildNode.Add(model);
                }
                else
                {
                    var deviceType = group.Type.StringToEnum();
                    var model = new SceneTreeNodeModel(groupNodeModel, groupType, $"{deviceType.ToDescriptionString()} {groupName}{g + 1}", $"{g}", deviceType, groupNodeModel.IsChecked == true, "0", "", "");
                    groupNodeModel.ChildNode.Add(model);
                }
            }
            groupTrees.Add(groupNodeModel);
            GroupsTreeView.ItemsSource = groupTrees;

            ecgTrees = new ObservableCollection<SceneTreeNodeModel>();

            //ECG节点
            SceneTreeNodeModel ecgNodeModel = new SceneTreeNodeModel(null, ecgType, $"{ecgName.ToUpper()}", "-1", DeviceTypeEnum.Nothing,
                      "0", "", "");
            // Same as for groups: each ECG number gets a node, and ECGs found in ETS get a type
            // prefix.
            for (int e = 0; e < DcaConfiguration.EcgNumber; e++)
            {
                var ecg = GlobalDataModel.EtsEcgList.FirstOrDefault(f => f.Channel == GlobalDataViewModel.Instance.ChannelValue && f.Ecg == e.ToString());
                if (ecg != null)
                {
                    var deviceType = ecg.Type.StringToEnum();
                    var model = new SceneTreeNodeModel(ecgNodeModel, ecgType, $"{deviceType.ToDescriptionString()} {ecgName}{e + 1}", $"{e}", deviceType, ecgNodeModel.IsChecked == true, "0", "", "");
                    ecgNodeModel.ChildNode.Add(model);
                }
                else
                {
                    var model = new SceneTreeNodeModel(ecgNodeModel, ecgType, $"{ecgName}{e + 1}", $"{e}", DeviceTypeEnum.Nothing, ecgNodeModel.IsChecked == true, "0", "", "");
                    ecgNodeModel.ChildNode.Add(model);
                }
            }
            ecgTrees.Add(ecgNodeModel);
            EcgTreeView.ItemsSource = ecgTrees;

            SceneListDataGrid.ItemsSource = currentSceneList;

            // Nodes are re-ticked from the entries so the trees match the grid after a rebuild. An
            // entry whose node number does not exist in the tree is skipped in CheckedTreeItem.
            foreach (var model in currentSceneList)
            {
                CheckedTreeItem(model.Id, model.Type, "1", model.Brightness, model.ColourTemperature, model.Colour);
            }
        }


        /// <summary>
        /// Turns a ticked tree node into a scene entry for the current scene and channel.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox currentCheckBox = (CheckBox)sender;

            SceneTreeNodeModel model = currentCheckBox.DataContext as SceneTreeNodeModel;

            if (model.NodeNo == "-1")
            {
                return;
            }

            // The type is decided from the node label. A node "ecg3" upper-cases to "ECG3",
            // contains "ECG" and becomes ecgType "0"; "Group3" becomes groupType "1".
            var type = model.NodeName.ToUpper().Contains(ecgName.ToUpper()) ? ecgType : groupType;

            AddSceneCacheList(model, type);
        }

        /// <summary>
        /// Builds a SceneManageViewModel from a tree node with defaults suited to its device type,
        /// then adds it when no entry with the same channel, scene, type and number exists yet.
        /// </summary>
        private void AddSceneCacheList(SceneTreeNodeModel model, string type)
        {
            // NoName and Description come from splitting the label at spaces. "RGB ecg2" gives
            // NoName "ecg2" and Description "RGB", while a label without a space, "ecg2", fills
            // both with "ecg2".
            var scene = new SceneManageViewModel
            {
                Id = model.NodeNo,
                Channel = GlobalDataViewModel.Instance.ChannelValue,
                NoName = model.NodeName.Split(' ').Length > 1 ? model.NodeName.Split(' ')[1] : model.NodeName,
                Type = type,
                DeviceType = model.DeviceType,
                Brightness = string.IsNullOrEmpty(model.Brightness) ? "0%" : model.Brightness,
                Description = model.NodeName.Split(' ').Length > 1 ? model.NodeName.Split(' ')[0] : model.NodeName,
                KeepColour = false,
                KeepBrightness = false,
                KeepColourTemperature = false,
                SceneId = sceneId,
                KnxSceneId = knxSceneId
            };
            // Colour and colour temperature start as "N/A". Only the device types below overwrite
            // them, so dimmable-only and untyped devices keep "N/A" in both.
            scene.Colour = nothing;
            scene.ColourTemperature = nothing;
            if (model.DeviceType == DeviceTypeEnum.CTEM)
            {
                // Colour-temperature devices without a value start at the configured minimum
                // colour temperature.
                scene.ColourTemperature = string.IsNullOrEmpty(model.ColourTemperature) ? $"{DcaConfiguration.MinColourTemperatureValue}" : model.ColourTemperature;
                scene.Colour = nothing;
            }
            if (model.DeviceType == DeviceTypeEnum.RGB || model.DeviceType == DeviceTypeEnum.RGBW)
            {
                scene.ColourTemperature = nothing;
                scene.Colour = string.IsNullOrEmpty(model.Colour) ? $"R:0;G:0;B:0" : model.Colour;
            }
            if (model.DeviceType == DeviceTypeEnum.XY)
            {
                scene.ColourTemperature = nothing;
                scene.Colour = string.IsNullOrEmpty(model.Colour) ? $"X:0;Y:0" : model.Colour;
            }

            //删除并添加设备
            var setting = SelectCurrentModel(type, scene.Id);
            if (setting != null)
            {
                setting = scene;
            }
            else
            {
                currentSceneList.Add(scene);
            }
        }

        /// <summary>
        /// Finds the entry of the current scene, on the current channel, with the given type and
        /// number, or null. The check handlers, the reply handler and SceneConfig_Click all use it
        /// for matching.
        /// </summary>
        private SceneManageViewModel SelectCurrentModel(string type, string id)
        {
            return currentSceneList.FirstOrDefault(w => w.Channel == GlobalDataViewModel.Instance.ChannelValue &&
                                                        w.SceneId == sceneId &&
                                                        w.Type == type &&
                                                        w.Id == id);

        }
        /// <summary>
        /// Removing the entry from both lists keeps a later scene switch from bringing it back out
        /// of allSceneList.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox currentCheckBox = (CheckBox)sender;

            SceneTreeNodeModel model = currentCheckBox.DataContext as SceneTreeNodeModel;

            if (model.NodeNo == "-1")
            {
                return;
            }

            var val = SelectCurrentModel(model.Type, model.NodeNo);
            currentSceneList.Remove(val);
            allSceneList.Remove(val);
        }

        public void SelectionChanged()
        {
            TreeView();
        }

        /// <summary>
        /// Switching scenes saves, then loads. Stored entries of the old scene, on every channel,
        /// are replaced by the current list, the list is cleared and the ids move to the new
        /// selection. The trees are rebuilt and the new scene's stored entries are added and
        /// ticked. ReceiveGlobalScene also calls it with nulls to re-sync the same scene.
        /// </summary>
        private void SceneComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // At this point sceneId still holds the scene being left, so only that scene's stored
            // entries are replaced.
            allSceneList.RemoveAll(r => r.SceneId == sceneId);

            foreach (var item in currentSceneList)
            {
                allSceneList.Add(item);
            }

            currentSceneList.Clear();

            sceneId = SceneComb.SelectedIndex.ToString();
            knxSceneId = KnxSceneComb.SelectedIndex.ToString();

            // currentSceneList is empty here, so TreeView ticks nothing, and the loop below does
            // the ticking for the loaded entries.
            TreeView();

            var val = allSceneList.Where(w => w.SceneId == sceneId);

            foreach (var item in val)
            {
                currentSceneList.Add(item);
                CheckedTreeItem(item.Id, item.Type, "1", item.Brightness, item.ColourTemperature, item.Colour);
            }
        }

        /// <summary>
        /// Finds the tree node with number nub under the root of the given type and copies the
        /// entry's values onto it: the tick state ("1" means ticked) and brightness, colour
        /// temperature and colour normalised for the node's device type. It returns quietly if the
        /// tree is empty or has no such node.
        /// </summary>
        private void CheckedTreeItem(string nub, string type, string enb, string bt, string ct, string colour)
        {
            SceneTreeNodeModel data = new SceneTreeNodeModel();
            if (type == groupType)
            {
                if (groupTrees.Count == 0)
                {
                    return;
                }
                data = groupTrees[0]?.ChildNode.FirstOrDefault(f => f.NodeNo == nub);
            }
            else
            {
                if (ecgTrees.Count == 0)
                {
                    return;
                }
                data = ecgTrees[0]?.ChildNode.FirstOrDefault(f => f.NodeNo == nub);
            }
            if (data == null)
            {
                return;
            }
            data.IsChecked = enb == "1";
            // Brightness is normalised to end in a single "%": "45" and "45%" both become "45%",
            // and empty becomes "0%".
            data.Brightness = string.IsNullOrEmpty(bt) ? "0%" : bt.Split('%')[0] + "%";
            if (data.DeviceType == DeviceTypeEnum.RGB)
            {
                data.ColourTemperature = nothing;
                // "N/A" colours get zero defaults in the shape of the device type. Any other value
                // is passed through CommonMethod.ColourParameterView for display.
                data.Colour = (colour == nothing) ? $"R:0;G:0;B:0" : CommonMethod.ColourParameterView(colour);
            }
            else if (data.DeviceType == DeviceTypeEnum.RGBW)
            {
                data.ColourTemperature = nothing;
                data.Colour = (colour == nothing) ? $"R:0;G:0;B:0;W:0" : CommonMethod.ColourParameterView(colour);
            }
            else if (data.DeviceType == DeviceTypeEnum.XY)
            {
                data.ColourTemperature = nothing;
                data.Colour = (colour == nothing) ? $"X:0;Y:0" : CommonMethod.ColourParameterView(colour);
            }
            else if (data.DeviceType == DeviceTypeEnum.CTEM)
            {
                // The colour-temperature value is copied as it is, with no format conversion; only
                // "N/A" is replaced by the configured minimum.
                data.ColourTemperature = (ct == nothing) ? $"{DcaConfiguration.MinColourTemperatureValue}" : ct;
                data.Colour = nothing;
            }
            else
            {
                data.ColourTemperature = nothing;
                data.Colour = nothing;
            }
        }

        /// <summary>
        /// Discards what is held for the current scene on this channel, both the grid list and the
        /// stored entries, before asking the gateway. The replies then rebuild the list through
        /// ReceiveGlobalScene.
        /// </summary>
        private void ReadSceneConfig_Click(object sender, RoutedEventArgs e)
        {
            currentSceneList.Clear();
            TreeView();
            allSceneList.RemoveAll(w => w.Channel == GlobalDataViewModel.Instance.ChannelValue &&
                                        w.SceneId == sceneId);
            // SelectedValue is the 0-based scene index from the dictionary, sent as text.
            sendSceneManage.AskSceneConfig(GlobalDataViewModel.Instance.ChannelValue, SceneComb.SelectedValue?.ToString());
        }

        /// <summary>
        /// Callback for one scene entry reported by the gateway. Disabled entries are dropped. The
        /// device type is inferred from which values are present, an entry is built like
        /// AddSceneCacheList does, and it is merged into both lists on the UI thread. The combos
        /// are then moved to the reported scene, KNX scene and gradient time, and the matching tree
        /// node is ticked.
        /// </summary>
        private void ReceiveGlobalScene(string scsno, string ksno, string chal, string nub, string type, string enb, string bt, string ct, string colour, string ft)
        {
            if (enb == "0")
            {
                return;
            }
            var name = "";
            if (type == ecgType)
            {
                name = ecgName;
            }
            else
            {
                name = groupName;
            }
            // The checks run in order and later ones win: a colour beats a colour temperature,
            // which beats a brightness. With no usable value the type stays Nothing.
            var deviceType = DeviceTypeEnum.Nothing;
            if (!string.IsNullOrEmpty(bt) && bt != nothing)
            {
                deviceType = DeviceTypeEnum.LAM;
            }
            if (!string.IsNullOrEmpty(ct) && ct != nothing)
            {
                deviceType = DeviceTypeEnum.CTEM;
            }
            if (!string.IsNullOrEmpty(colour) && colour != nothing)
            {
                // The number of '|'-separated parts picks the colour type: more than 4 parts is
                // RGBW, exactly 4 is RGB, and 3 or fewer is XY. For example "a|b|c|d|e" has 5
                // parts and gives RGBW.
                var colors = colour.Split('|');
                if (colors.Length > 4)
                {
                    deviceType = DeviceTypeEnum.RGBW;
                }
                else if (colors.Length > 3)
                {
                    deviceType = DeviceTypeEnum.RGB;
                }
                else
                {
                    deviceType = DeviceTypeEnum.XY;
                }
            }
            // NoName uses the 1-based number: nub "4" of an ECG gives "ecg5". int.Parse throws if
            // nub is not a number.
            var sceneDevice = new SceneManageViewModel
            {
                Id = nub,
                Channel = GlobalDataViewModel.Instance.ChannelValue,
                NoName = $"{name}{int.Parse(nub) + 1}",
                Type = type,
                DeviceType = deviceType,
                Brightness = string.IsNullOrEmpty(bt) ? "0%" : bt,
                Description = deviceType.ToDescriptionString(),
                KeepColour = false,
                KeepBrightness = false,
                KeepColourTemperature = false,
                SceneId = sceneId,
                KnxSceneId = knxSceneId
            };
            sceneDevice.Colour = nothing;
            sceneDevice.ColourTemperature = nothing;
            if (deviceType == DeviceTypeEnum.CTEM)
            {
                sceneDevice.ColourTemperature = string.IsNullOrEmpty(ct) ? $"{DcaConfiguration.MinColourTemperatureValue}" : ct;
                sceneDevice.Colour = nothing;
            }
            else if (deviceType == DeviceTypeEnum.RGB)
            {
                sceneDevice.ColourTemperature = nothing;
                sceneDevice.Colour = string.IsNullOrEmpty(colour) ? $"R:0;G:0;B:0" : CommonMethod.ColourParameterView(colour);
            }
            else if (deviceType == DeviceTypeEnum.RGBW)
            {
                sceneDevice.ColourTemperature = nothing;
                sceneDevice.Colour = string.IsNullOrEmpty(colour) ? $"R:0;G:0;B:0;W:0" : CommonMethod.ColourParameterView(colour);
            }
            else if (deviceType == DeviceTypeEnum.XY)
            {
                sceneDevice.ColourTemperature = nothing;
                sceneDevice.Colour = string.IsNullOrEmpty(colour) ? $"X:0;Y:0" : CommonMethod.ColourParameterView(colour);
            }

            // The lists are bound to the grid, so they are changed through the application
            // Dispatcher. Invoke blocks until the UI thread has run this block.
            Application.Current.Dispatcher.Invoke(new Action((() =>
            {
                //删除并添加设备
                var setting = SelectCurrentModel(type, sceneDevice.Id);
                // An existing entry has its displayed fields updated in place, so the grid keeps
                // the same row object.
                if (setting != null)
                {
                    setting.NoName = sceneDevice.NoName;
                    setting.Description = sceneDevice.Description;
                    setting.Brightness = sceneDevice.Brightness;
                    setting.ColourTemperature = sceneDevice.ColourTemperature;
                    setting.Colour = sceneDevice.Colour;
                }
                else
                {
                    currentSceneList.Add(sceneDevice);
                }
                //删除并添加设备
                var item = allSceneList.FirstOrDefault(w => w.Channel == GlobalDataViewModel.Instance.ChannelValue
                                                  && w.SceneId == sceneId
                                                  && w.Type == type
                                                  && w.Id == sceneDevice.Id);
                if (item != null)
                {
                    item = sceneDevice;
                }
                else
                {
                    allSceneList.Add(sceneDevice);
                }
                // Calling the scene-change handler directly stores the current list into
                // allSceneList, reloads the same scene and re-ticks the tree.
                SceneComb_SelectionChanged(null, null);
                GradientTimeComb.SelectedValue = ft;
                // Selecting the reported scene can itself raise SceneComb_SelectionChanged when
                // the value differs from the current one.
                SceneComb.SelectedValue = scsno;
                KnxSceneComb.SelectedValue = ksno;
            })));
            CheckedTreeItem(nub, type, enb, bt, ct, colour);
        }

        /// <summary>
        /// Sends every entry of the current scene as a live control command, one request per entry,
        /// using the combos' current scene, KNX scene and gradient time.
        /// </summary>
        private void SceneControl_Click(object sender, RoutedEventArgs e)
        {
            foreach (var scene in currentSceneList)
            {
                var model = CreateSceneManageModel(scene);
                sendSceneManage.SceneControl(model);
            }
        }

        /// <summary>
        /// Maps a grid entry to the outgoing SceneManageModel. The scene and KNX scene come from
        /// the combos' selected indexes and the gradient time from its selected value, with
        /// IsEnable 1. Kept values are flagged 1 and their fields are left unset. Units are
        /// stripped: "45%" becomes "45" and "3000K" becomes "3000".
        /// </summary>
        private SceneManageModel CreateSceneManageModel(SceneManageViewModel scene)
        {
            var model = new SceneManageModel();
            model.Scsno = SceneComb.SelectedIndex.ToString();
            model.Ksno = KnxSceneComb.SelectedIndex.ToString();
            model.Channel = GlobalDataViewModel.Instance.ChannelValue;
            // GradientTimeComb.SelectedValue must not be null; the constructor selects index 0 so
            // that it has a value.
            model.GradientTime = GradientTimeComb.SelectedValue.ToString();
            model.Number = scene.Id;
            model.IsEnable = 1;
            model.Type = scene.Type;
            model.KeepBrightness = scene.KeepBrightness ? 1 : 0;
            model.KeepColourTemperature = scene.KeepColourTemperature ? 1 : 0;
            model.KeepColour = scene.KeepColour ? 1 : 0;
            if (!scene.KeepBrightness)
            {
                model.Brightness = string.IsNullOrEmpty(scene.Brightness) ? "" : scene.Brightness.Split('%')[0];
            }
            if (scene.DeviceType == DeviceTypeEnum.CTEM && !scene.KeepColourTemperature)
            {
                model.ColourTemperature = string.IsNullOrEmpty(scene.ColourTemperature) ? "" : scene.ColourTemperature.Split('K')[0];
            }
            else if (scene.DeviceType == DeviceTypeEnum.RGB && !string.IsNullOrEmpty(scene.Colour) && scene.KeepColour == false)
            {
                model.Colour = scene.Colour;
                // Each colour part is expected to look like "label:value", and the text after the
                // first colon is taken, so a part "R:10" gives "10". A part without a colon throws
                // here.
                model.ColourR = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[0].Split(':')[1];
                model.ColourG = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[1].Split(':')[1];
                model.ColourB = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[2].Split(':')[1];
            }
            else if (scene.DeviceType == DeviceTypeEnum.RGBW && !string.IsNullOrEmpty(scene.Colour) && scene.KeepColour == false)
            {
                model.Colour = scene.Colour;
                model.ColourR = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[0].Split(':')[1];
                model.ColourG = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[1].Split(':')[1];
                model.ColourB = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[2].Split(':')[1];
                model.ColourW = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[3].Split(':')[1];
            }
            else if (scene.DeviceType == DeviceTypeEnum.XY && !string.IsNullOrEmpty(scene.Colour) && scene.KeepColour == false)
            {
                model.Colour = scene.Colour;
                model.ColourX = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[0].Split(':')[1];
                model.ColourY = string.IsNullOrEmpty(scene.Colour) ? "" : scene.Colour.DataFrameSplit()[1].Split(':')[1];
            }

            return model;
        }

        /// <summary>
        /// Writes the configuration of the current scene for every ECG number, then for every group
        /// number. Addresses without an entry are sent with IsEnable 0, so the gateway receives a
        /// full set for the scene.
        /// </summary>
        private void SceneConfig_Click(object sender, RoutedEventArgs e)
        {

            //ecg场景
            for (int i = 0; i < DcaConfiguration.EcgNumber; i++)
            {
                var model = SelectCurrentModel(ecgType, i.ToString());
                if (model != null)
                {
                    var sceneParm = CreateSceneManageModel(model);
                    sendSceneManage.SceneConfig(sceneParm);
                }
                else
                {
                    // Disabled records carry only the identifying fields and no light values.
                    var sceneParm = new SceneManageModel
                    {
                        Scsno = sceneId,
                        Ksno = knxSceneId,
                        GradientTime = GradientTimeComb.SelectedValue.ToString(),
                        Channel = GlobalDataViewModel.Instance.ChannelValue,
                        Number = i.ToString(),
                        IsEnable = 0,
                        Type = ecgType
                    };
                    sendSceneManage.SceneConfig(sceneParm);
                }
            }

            //Group场景
            for (int i = 0; i < DcaConfiguration.GroupNumber; i++)
            {
                var model = SelectCurrentModel(groupType, i.ToString());
                if (model != null)
                {
                    var sceneParm = CreateSceneManageModel(model);
                    sendSceneManage.SceneConfig(sceneParm);
                }
                else
                {
                    var sceneParm = new SceneManageModel
                    {
                        Scsno = sceneId,
                        Ksno = knxSceneId,
                        GradientTime = GradientTimeComb.SelectedValue.ToString(),
                        Channel = GlobalDataViewModel.Instance.ChannelValue,
                        Number = i.ToString(),
                        IsEnable = 0,
                        Type = groupType
                    };
                    sendSceneManage.SceneConfig(sceneParm);
                }
            }
        }

        /// <summary>
        /// Merges the current list into allSceneList and sends every stored entry, across all
        /// scenes and channels.
        /// </summary>
        private void SceneAllConfig_Click(object sender, RoutedEventArgs e)
        {
            allSceneList.RemoveAll(r => r.SceneId == sceneId);
            allSceneList.AddRange(currentSceneList);
            foreach (var scene in allSceneList)
            {
                var model = CreateSceneManageModel(scene);
                // The ids written by CreateSceneManageModel from the combos are replaced by the
                // entry's own scene, KNX scene and channel. The gradient time is still the one
                // selected now.
                model.Scsno = scene.SceneId;
                model.Ksno = scene.KnxSceneId;
                model.Channel = scene.Channel;
                sendSceneManage.SceneConfig(model);
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

        }
        /// <summary>
        /// The cell's TabIndex tells which column was double-clicked: 2 is brightness, 3 is colour
        /// temperature, 4 is colour. Each opens a fixed-size modal window whose callback writes the
        /// chosen value back onto the row.
        /// </summary>
        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            var typeAttribute = cell.DataContext;
            var data = (SceneManageViewModel)typeAttribute;

            var chal = GlobalDataViewModel.Instance.ChannelValue;
            if (cell.TabIndex == 2)
            {
                //亮度值
                var model = new ShowDialogModel() {IsVisibility = Visibility.Collapsed,Chl = chal, Adr = data.Id, LastTimeBrightnessVal = data.Brightness.Split('%')[0] };
                var brightnessSet = new Brightness(model);
                var win = new Window
                {
                    Content = brightnessSet,
                    Width = 350,
                    Height = 250,
                    WindowStyle = WindowStyle.SingleBorderWindow,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = ""
                };
                brightnessSet.brightnessChanged += (val) =>
                {
                    data.Brightness = val + "%";
                };
                win.ShowDialog();
            }
            if (cell.TabIndex == 3)
            {
                //色温
                if (data.ColourTemperature == nothing)
                {
                    return;
                }
                var model = new ShowDialogModel() { IsVisibility = Visibility.Collapsed, Chl = chal, Adr = data.Id, DeviceType = data.DeviceType, LastTimeColorTemperatureVal = data.ColourTemperature.Split('K')[0] };
                var info = GlobalDataModel.DeviceInfoList.FirstOrDefault(f => f.Channel == chal && f.DeviceAddress == data.Id);
                // The allowed range comes from the device info of this channel and address when a
                // minimum is recorded there; otherwise it comes from the configured defaults.
                // MaxColourTemperature is parsed too, so it has to be a number as well.
                if (info != null && !string.IsNullOrEmpty(info.MinColourTemperature))
                {
                    model.MinColorTemperatureVal = int.Parse(info.MinColourTemperature);
                    model.MaxColorTemperatureVal = int.Parse(info.MaxColourTemperature);
                }
                else
                {
                    model.MinColorTemperatureVal = DcaConfiguration.MinColourTemperatureValue;
                    model.MaxColorTemperatureVal = DcaConfiguration.MaxColourTemperatureValue;
                }
                var colorTemperatureSet = new ColourTemperature(model);
                var win = new Window
                {
                    Content = colorTemperatureSet,
                    Width = 350,
                    Height = 200,
                    WindowStyle = WindowStyle.SingleBorderWindow,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = "",
                    Tag = $"{chal},{data.Id}"
                };
                colorTemperatureSet.colorTemperatureChanged = (v, color) =>
                {
                    // Stored with a "K" suffix, which CreateSceneManageModel strips again before
                    // sending.
                    data.ColourTemperature = v + "K";
                    data.ColourTemperatureBackground = color.ToString();
                };
                win.ShowDialog();
            }
            if (cell.TabIndex == 4)
            {
                //颜色
                if (data.Colour == nothing)
                {
                    return;
                }
                var model = new ShowDialogModel() { IsVisibility = Visibility.Collapsed, Chl = chal, Adr = data.Id, DeviceType = data.DeviceType, LastTimeColourVal = CommonMethod.ColourRGBW(data.Colour) };
                var win = new Window
                {
                    Width = 350,
                    Height = 300,
                    WindowStyle = WindowStyle.SingleBorderWindow,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = "",
                    Tag = $"{chal},{data.Id}"
                };
                // The RGB picker opens for RGB and RGBW devices or when the colour has more than 2
                // parts. The XY picker opens otherwise when the colour has exactly 2 parts or the
                // device is XY.
                if (!(data.Colour.DataFrameSplit().Length <= 2 && data.DeviceType != DeviceTypeEnum.RGB) || data.DeviceType == DeviceTypeEnum.RGBW)
                {
                    var colorPickerRgb = new ColorPickerRgb(model);
                    colorPickerRgb.colorValueChanged += (colour) =>
                    {
                        if (data.DeviceType == DeviceTypeEnum.RGB)
                        {
                            // RGB devices get an RGB-formatted colour back; all other devices
                            // handled by this picker get the RGBW form.
                            data.Colour = CommonMethod.ColourRGB(colour);
                        }
                        else
                        {
                            data.Colour = CommonMethod.ColourRGBW(colour);
                        }
                    };
                    win.Content = colorPickerRgb;
                }
                else if (data.Colour.DataFrameSplit().Length == 2 || data.DeviceType == DeviceTypeEnum.XY)
                {
                    var colorPickerXy = new ColorPickerXY(model);
                    colorPickerXy.colorValueChanged += (color) =>
                    {
                        data.Colour = $"X:{color.ColorX};Y:{color.ColorY}";
                    };
                    win.Content = colorPickerXy;
                }
                win.ShowDialog();
            }
        }

        private void DataGridCell_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void CheckBox_Checked_Keep(object sender, RoutedEventArgs e)
        {

        }

        private void GradientTimeComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// A new KNX scene applies right away to every entry of the current scene, so the entries
        /// carry it into allSceneList when scenes change.
        /// </summary>
        private void KnxSceneComb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            knxSceneId = KnxSceneComb.SelectedIndex.ToString();
            foreach (var item in currentSceneList)
            {
                item.KnxSceneId = knxSceneId;
            }
        }
    }
}
