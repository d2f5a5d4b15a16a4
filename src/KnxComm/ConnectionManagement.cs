/*
 * Holds one device-management session for the device currently selected in the application,
 * opening it from the active project and releasing it on request. Instance lazily creates one
 * shared object with double-checked locking. Connect first tears down any existing session, then
 * creates a new one, connects it and limits the APDU length. Disconnect and Dispose release the
 * session. Both paths update the global connect-status text and the IsConnected flag, and they log
 * failures and return false instead of throwing.
 */
using System;
using System.Linq;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Models.ViewModel;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.Project;

namespace DaliGatewayConfiguration.KnxComm
{
    /// <summary>
    /// Class to control the device management connection to the gateway.
    /// </summary>
    public class ConnectionManagement : IDisposable
    {
        /// <summary>
        /// Lock
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static volatile ConnectionManagement instance;

        /// <summary>
        /// if is connection less
        /// </summary>
        private bool isConnectionLess = false;

        /// <summary>
        /// Gets whether the gateway is connected or not.
        /// </summary>
        public bool IsConnected { get; set; } = false;

        /// <summary>
        /// The live session. It is null before the first successful Connect and after Disconnect;
        /// Connect replaces it and Disconnect disposes and clears it.
        /// </summary>
        private Knx.Ets.Sdk.Network.DeviceManagement Management;

        public Knx.Ets.Sdk.Network.DeviceManagement DeviceManagement => this.Management;

        public ConnectionManagement()
        {

        }

        /// <summary>
        ///  Singleton
        /// </summary>
        public static ConnectionManagement Instance
        {
            get
            {
                // The outer check skips the lock once the object exists. The volatile field lets
                // the inner check see a write made by another thread, so only one instance is
                // created.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
                            instance = new ConnectionManagement();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Connect to the gateway.
        /// </summary>
        /// <returns>If the gateway is connected service.</returns>
        public bool Connect()
        {
            try
            {
                LogUtil.Info("【Connect】开始连接");
                GlobalDataViewModel.Instance.ConnectStatus = LangHelper.Lang("lang2024071501");
                // The flag is cleared before any check, so an early return or an exception leaves
                // IsConnected false.
                IsConnected = false;

                Knx.Ets.Sdk.Project.Device device = (DcaAppMain.Instance ?? new DcaAppMain()).NowDevice;
                if (device == null)
                {
                    return false;
                }

                LogUtil.Info("【Connect】DCA设备不为空");
                
                // Any old session is disconnected and disposed before a new one is created, so two
                // sessions are never held at once.
                if (this.Management != null)
                {
                    Disconnect();
                }
                LogUtil.Info("【Connect】完成连接吊销");

                this.Management = DcaAppMain.Instance.ActiveProject.Root.CreateDeviceManagement(device, this.isConnectionLess);

                if (this.Management == null)
                {
                    return false;
                }
                LogUtil.Info("【Connect】设备管理实例不为空");


                this.Management.Connect();

                // The used APDU length is the smaller of the device's value and the session's
                // value. For example, a device reporting 55 and a session allowing 254 gives 55.
                ushort apduSize = (ushort)Math.Min(device.ReadMaxApduLength, this.Management.MaxApduLength);

                // A result of zero, from either side reporting 0, leaves the session's own setting
                // unchanged.
                if (apduSize > 0)
                {
                    this.Management.MaxUsedApduLength = apduSize;
                }

                LogUtil.Info("【Connect】连接成功");

                GlobalDataViewModel.Instance.ConnectStatus = LangHelper.Lang("lang2024071502");
                this.IsConnected = true;
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed. The status text keeps the key set at the
                // start, and IsConnected stays false.
                LogUtil.Error($"【Knx Connect Fail】{e}");
                return false;
            }
        }

        /// <summary>
        /// Disconnect from the gateway.
        /// </summary>
        /// <returns>True or False</returns>
        public bool Disconnect()
        {
            try
            {
                if (this.Management != null)
                {
                    // The session is disconnected before it is disposed and then set to null. A
                    // repeated call only resets the status text and the flag.
                    this.Management.Disconnect();
                    this.Management.Dispose();
                    this.Management = null;
                }

                GlobalDataViewModel.Instance.ConnectStatus = LangHelper.Lang("lang2024071501");
                IsConnected = false;
                return true;
            }
            catch (Exception e)
            {
                LogUtil.Error($"【Knx Disconnect Fail】{e}");
                return false;
            }
        }

        /// <summary>
        /// Dispose the class.
        /// </summary>
        public void Dispose()
        {
            // Dispose only disconnects. The shared instance itself remains usable, and a later
            // Connect opens a new session.
            this.Disconnect();
        }
    }
}
