/*
 * Implements the ETS device-configuration add-in entry point. The host constructs it, then calls
 * Initialize with a context whose configuration documents and project it keeps, and later calls
 * GetDcaUi for the control that edits the chosen devices. Configuration and user configuration are
 * XML documents whose root element is named after AppId. When the host supplies none, they are
 * created on first read, and the user document carries an AppTitle node that sets Title. The
 * project, the current device and the last constructed instance are static, so all instances share
 * them. Before an operation other than a download, each affected device is written to; the
 * sidebar, toolbar and generic UI members return null or do nothing.
 */
using System.AddIn;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.ViewModel;
using DaliGatewayConfiguration.Views;
using System;
using EtsObjects = Knx.Ets.Sdk.Project;

namespace DaliGatewayConfiguration
{
    /// <summary>
    /// 请勿更改此文件中的类名称，因为该类为 KNX ETS 工具的插件类。
    /// </summary>
    [AddIn(DcaConfiguration.Title, Publisher = DcaConfiguration.Publisher, Version = DcaConfiguration.Version)]
    public class DcaAppMain : IDeviceConfigurationAddIn, IDeviceConfigurationLifeCycleEvent
    {
        /// <summary>
        /// Default configuration: replaced by the host's document in Initialize or
        /// ShowConfigurationDialog, and otherwise built lazily by the Configuration getter.
        /// </summary>
        private XmlDocument _configuration;
        /// <summary>
        /// User configuration, replaced by Initialize or ShowConfigurationDialog; when still null,
        /// the UserConfiguration getter builds one that already holds an AppTitle node.
        /// </summary>
        private XmlDocument _userConfiguration;
        /// <summary>
        /// Static, so GetDcaUi and every instance share the project stored by the latest
        /// Initialize; it is null before that runs.
        /// </summary>
        private static Project _project;
        /// <summary>
        /// Static device written only by SetNowDevice and read back through the instance property
        /// NowDevice.
        /// </summary>
        private static Device _nowDevice;
        /// <summary>
        /// Holds the most recently constructed instance and is exposed as Instance; it is null
        /// until the first construction.
        /// </summary>
        private static DcaAppMain _instance;
        private IInitializationContext iInitializationContext;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public DcaAppMain()
        {
            _instance = this;
            // Title starts as the configured default; SetTitle may replace it with the AppTitle
            // text stored in the user configuration.
            Title = DcaConfiguration.Title;
        }

        public static void SetNowDevice(Device device)
        {
            _nowDevice = device;
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }


        /// <summary>
        /// 获取本应用程序插件的 ID。
        /// </summary>
        public static string Id
        {
            get
            {
                return DcaConfiguration.AppId;
            }
        }

        public static string ProjectNotesId { get { return DcaConfiguration.ProjectNotesId; } }

        /// <summary>
        /// 获取本 DCA 的 ID。
        /// </summary>
        public string AppId
        {
            get
            {
                return Id;
            }
        }

        /// <summary>
        /// 获取插件 DCA 的默认配置。
        /// </summary>
        public XmlDocument Configuration
        {
            get
            {
                // On first read without a host-supplied document, this builds one holding only the
                // XML declaration and an empty AppId root.
                return _configuration ?? (_configuration = CreateDoc());
            }
        }

        /// <summary>
        /// 获取插件 DCA 的用户配置。
        /// </summary>
        public XmlDocument UserConfiguration
        {
            get
            {
                // A newly created user document gets an AppTitle child under its root holding the
                // current Title, so a later SetTitle reads that same value back instead of finding
                // no node.
                if (_userConfiguration == null)
                {
                    _userConfiguration = CreateDoc();
                    // The "//" + AppId query matches the root element CreateDoc has just created.
                    var node = _userConfiguration.SelectSingleNode(string.Format("//{0}", AppId));
                    if (node != null)
                    {
                        var titleNode = _userConfiguration.CreateElement(string.Empty, "AppTitle", string.Empty);
                        titleNode.InnerText = Title;
                        node.AppendChild(titleNode);
                    }
                }

                return _userConfiguration;
            }
        }

        /// <summary>
        /// 创建默认XML文档
        /// </summary>
        /// <returns>默认XML文档实例</returns>
        private XmlDocument CreateDoc()
        {
            var doc = new XmlDocument();
            var docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            // A new document has no DocumentElement, so this is null and InsertBefore appends the
            // declaration as the first child; the AppId root is then appended after it.
            var element = doc.DocumentElement;
            doc.InsertBefore(docNode, element);
            var root = doc.CreateElement(String.Empty, AppId, String.Empty);
            doc.AppendChild(root);

            return doc;
        }

        /// <summary>
        /// 应用程序标题
        /// </summary>
        private string Title { get; set; }

        /// <summary>
        /// 设置程序标题
        /// </summary>
        private void SetTitle()
        {
            // Looks for AppTitle directly under the AppId root; when it is missing, Title keeps
            // whatever value it already has.
            var node = UserConfiguration.SelectSingleNode(string.Format("//{0}/AppTitle", AppId));
            if (node != null)
            {
                Title = node.InnerText;
            }
        }

        /// <summary>
        /// 此方法应返回加载设备配置控件 DCA ui，DCA 显示的用户界面。
        /// </summary>
        /// <returns><see cref="System.Windows.FrameworkElement"/> 用于配置设备的用户界面控件。</returns>
        public FrameworkElement GetAddInUI()
        {
            return null;
        }

        /// <summary>
        /// 侧边栏特性
        /// </summary>
        /// <param name="selectedObjects">组对象集合</param>
        public void Ets4SelectionChanged(IEnumerable<DomObject> selectedObjects)
        {
            return;
        }

        public void ToolbarItemClick(string itemIdentifier)
        {
            return;
        }

        /// <summary>
        /// 获取初始化上下文
        /// </summary>
        public IInitializationContext IInitializationContext => this.iInitializationContext;

        /// <summary>
        /// 初始化程序集
        /// </summary>
        /// <param name="initializationContext">上下文实例</param>
        public void Initialize(IInitializationContext initializationContext)
        {
            // The host documents are stored before SetTitle runs, so the title comes from the
            // host's user configuration; if that document is null, the getter builds one from the
            // current Title.
            _configuration            = initializationContext.Configuration;
            _userConfiguration        = initializationContext.UserConfiguration;
            _project                  = initializationContext.Project;
            this.iInitializationContext = initializationContext;
            this.SetTitle();
            // Adds an empty data entry under ProjectNotesId; the Any check keeps repeated
            // Initialize calls on the same project from adding a second entry.
            if (!initializationContext.Project.AddinData.Any(d => d.Id == ProjectNotesId))
            {
                initializationContext.Project.AddinData.Add(ProjectNotesId, new byte[0]);
            }
        }

        /// <inheritdoc />
        public FrameworkElement GetSidebarControl(IEnumerable<object> selectedObjects)
        {
            return null;
        }

        /// <inheritdoc />
        public FrameworkElement GetSidebarProperties(IEnumerable<object> selectedObjects)
        {
            return null;
        }

        /// <summary>
        /// 更改应用程序属性信息
        /// </summary>
        /// <param name="configuration">配置文件</param>
        /// <param name="userConfiguration">用户配置文件</param>
        /// <returns>true/false</returns>
        public bool ShowConfigurationDialog(XmlDocument configuration, XmlDocument userConfiguration)
        {
            // Only stores the passed documents: no dialog is shown, and false is always returned.
            _configuration     = configuration;
            _userConfiguration = userConfiguration;
            return false;
        }

        private void EnforceWriteAccess(IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                // Assigns each device's Comment its own value, so every device goes through the
                // setter while its comment text stays the same.
                device.Comment = device.Comment;
            }
        }

        /// <summary>
        /// 显示设备参数 此处为Dca配置
        /// </summary>
        /// <returns></returns>
        public FrameworkElement GetDcaUi(IEnumerable<Device> devices)
        {
            // Title is passed as a delegate, so the model reads the value current at each call;
            // _project is the static field set by Initialize and is null if that has not run.
            return new DcaAppMainControl { DataContext = new DaliDcaModel(devices, () => Title, _project) };
        }

        public void OnProjectOpened(EtsObjects.Project openedProject)
        {
            
        }

        public void OnProjectClosing(EtsObjects.Project closingProject, bool changesSinceProjectOpened)
        {
            
        }

        public void OnDeviceAffectingOperationIsStarting(
            DcaLifeCycleEventReasons reason,
            IEnumerable<EtsObjects.Device> affectedDevices)
        {
            // DownloadDevice is the only reason that skips EnforceWriteAccess; ConfigureDevice and
            // every other reason run it.
            switch (reason)
            {
                case DcaLifeCycleEventReasons.ConfigureDevice:
                    this.EnforceWriteAccess(affectedDevices);
                    break;
                case DcaLifeCycleEventReasons.DownloadDevice:
                    break;
                default:
                    this.EnforceWriteAccess(affectedDevices);
                    break;
            }
        }

        public static DcaAppMain Instance => _instance;

        /// <summary>
        /// 获取当前ETS项目
        /// </summary>
        public EtsObjects.Project ActiveProject => _project;

        /// <summary>
        /// Returns the static field, so every instance sees the device last passed to SetNowDevice.
        /// </summary>
        public EtsObjects.Device NowDevice => _nowDevice;
    }
}
