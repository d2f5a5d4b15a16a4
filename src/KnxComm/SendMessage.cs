/*
 * Sends text commands to a gateway over KNX by passing framed chunks to ReadFunctionProperty with
 * the fixed arguments 0x0B and 0xD0, and polls the same call for replies. StartSend must run
 * first: it stores the shared connectionManagement, connects, and starts the single loop that
 * takes GlobalDataModel.SendQueue entries (added by EnqueueSendQueue) and hands each to
 * KnxSendRead, which splits replies on '*' into RecQueue. Frames carry a session-id byte and a
 * control byte; replies start with a status byte. When idle, the loop and StartHeartBeat send
 * heartbeat polls. KnxUpgrade streams firmware as hex text through SendUpgradeSegmentKnx,
 * SendUpgradeKnx and SendMcuData, which share the retry counter in upgradeModel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DaliGatewayConfiguration.Business.SystemManage;
using DaliGatewayConfiguration.Business.UpgradationManage;
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using DaliGatewayConfiguration.Models.Model;
using DaliGatewayConfiguration.Models.ViewModel;
using static DaliGatewayConfiguration.Views.Upgrade;

namespace DaliGatewayConfiguration.KnxComm
{
    /// <summary>
    /// All state is static, so an instance only serves as the receiver for KnxSendRead and
    /// KnxHeartBeatSendRead; the loops share one lazily created instance.
    /// </summary>
    public class SendMessage
    {

        // 求余报文长度
        private static int knxConnectLen = 40;

        /// <summary>
        /// Retry ceiling for both KnxSendRead (per-message RepeateCount) and the upgrade path
        /// (upgradeModel.UpgradeRepeateCount).
        /// </summary>
        private static readonly int sendRepeate = 3;
        private static SendMessage sendMessage;

        /// <summary>
        /// Set only by StartSend; until then every send, heartbeat and upgrade path returns early
        /// or skips the device call.
        /// </summary>
        private static ConnectionManagement connectionManagement;

        /// <summary>
        /// Non-null once StartSend has run, which keeps a second call from starting another send
        /// loop.
        /// </summary>
        private static Task taskInfo;

        private static readonly object lockObject = new object();
        private static ISendSystemManage sendSystemManage;

        /// <summary>
        /// When connected, idle passes whose wall-clock second is a multiple of this value skip the
        /// heartbeat, e.g. seconds 0, 10, 20.
        /// </summary>
        private static int pollInterval = 10;
        /// <summary>
        /// Counts upgrade frames for log lines only; KnxUpgrade resets it.
        /// </summary>
        private static int upgradeCount = 0;

        public SendMessage()
        {
            // Each construction replaces the shared static sendSystemManage.
            sendSystemManage = new SendSystemManage();
        }

        /// <summary>
        /// Endless background poll that sends a heartbeat every 1.5 s; the try encloses the whole
        /// loop, so once an exception is logged the task ends. Heartbeats do nothing until
        /// StartSend has set a connected connectionManagement.
        /// </summary>
        public static void StartHeartBeat()
        {
            Task.Run(async () =>
            {
                try
                {
                    while (true)
                    {
                        if (sendMessage == null)
                            sendMessage = new SendMessage();
                        sendMessage?.KnxHeartBeatSendRead();
                        await Task.Delay(1500);
                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error($"【心跳错误】{e}");
                }
            });
        }

        /// <summary>
        /// A repeated call only logs and returns, so a single send loop exists; its try sits inside
        /// while(true), so an exception is logged and the next pass continues.
        /// </summary>
        public static void StartSend()
        {
            LogUtil.Info($"【发送线程启动】{taskInfo?.Id}");

            if (taskInfo != null) { return; }
            connectionManagement =  ConnectionManagement.Instance;
            taskInfo = Task.Run(async () =>
            {
                // 启动时先默认连接
                connectionManagement.Connect();
                // Marks the link usable right after connecting; queued messages are sent only
                // while EtsStatus is Success.
                GlobalDataViewModel.Instance.EtsStatus = ReceiveAckEnum.Success;
                new SendSystemManage().ChannelType();
                while (true)
                {
                    try
                    {
                        if (sendMessage == null)
                            sendMessage = new SendMessage();
                        // 队列大于0 &&  Ets连接正常
                        if (GlobalDataModel.SendQueue.Count > 0 && GlobalDataViewModel.Instance.EtsStatus ==  ReceiveAckEnum.Success)
                        {
                            // Published before dequeuing, so the shown count includes the message
                            // about to be sent.
                            GlobalDataViewModel.Instance.SendQueueCount =  GlobalDataModel.SendQueue.Count;
                            lock (lockObject)
                            {
                                // The message goes straight to KnxSendRead, which retries by
                                // itself and blocks this loop until a reply, timeout or stop.
                                GlobalDataModel.SendQueue.TryDequeue(out KnxMessageModel<string> msg);
                                sendMessage?.KnxSendRead(msg);
                            }
                        }
                        else
                        {
                            // Idle branch: hides the loading view, shows an empty queue and drops
                            // any stop request raised while nothing was in flight.
                            GlobalDataViewModel.Instance.LoadingView = Visibility.Collapsed;
                            GlobalDataViewModel.Instance.SendQueueCount = 0;
                            if (GlobalDataModel.StopCode)
                            {
                                GlobalDataModel.StopCode = false;
                            }
                            await Task.Delay(1000);

                            // While IsUpgrade is set the idle loop sends nothing, leaving the
                            // property to upgrade frames.
                            if (!GlobalDataModel.IsUpgrade)
                            {
                                // 队列为空 &&  Ets连接正常
                                if (DateTime.Now.Second % pollInterval == 0 && connectionManagement?.IsConnected== true)

                                {
                                    var chval = GlobalDataViewModel.Instance.ChannelValue ?? "0";
                                }
                                else
                                {
                                    // Reached when the second is not a multiple of pollInterval or
                                    // the link is down; the heartbeat itself returns early when
                                    // not connected.
                                    sendMessage?.KnxHeartBeatSendRead();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Logged and swallowed so the loop keeps draining the queue.
                        LogUtil.Error($"【发送错误】{e}");
                    }
                }
            });

            LogUtil.Info($"【发送线程启动ID】{taskInfo?.Id}");
        }


        /// <summary>
        /// 发送KNX指令并接收结果（连续读取测试(MeterBus)）【每次报文为：会话ID + 数据内容】
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool KnxSendRead(KnxMessageModel<string> msg)
        {


            // Sends one command and collects its reply. Empty Data or no connection warns the
            // user, discards the whole send queue and returns false. Otherwise the text goes out
            // in framed chunks, then the property is polled until the reply holds this command's
            // cmd/fun with pst=2 and the device reports no more data; each '*'-terminated segment
            // is queued to RecQueue. Exceptions cause up to sendRepeate full resends.
            try
            {
                if (string.IsNullOrEmpty(msg.Data))
                {
                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024042002"));
                    GlobalDataModel.SendQueue = new ConcurrentQueue<KnxMessageModel<string>>();
                    return false;
                }

                LogUtil.Info($"【指令>>>发送{msg.SessionId}】{msg.Data}");

                if (connectionManagement == null || !connectionManagement.IsConnected)
                {
                    LogUtil.Info($"【连接状态】connect={connectionManagement} -> IsConnected={connectionManagement?.IsConnected}");
                    MessageBoxHelper.Warn(LangHelper.Lang("lang2024042003"));
                    GlobalDataModel.SendQueue = new ConcurrentQueue<KnxMessageModel<string>>();
                    return false;
                }

                var bytes = Encoding.ASCII.GetBytes(msg.Data);
                // Chunk size is the device's MaxApduLength capped at knxConnectLen (40).
                int len = connectionManagement.DeviceManagement.MaxApduLength > knxConnectLen ?
                    knxConnectLen : connectionManagement.DeviceManagement.MaxApduLength;
                var sendBytes = new byte[len];
                // Ceiling division: 95 bytes with len 40 give num 3, chunks of 40, 40 and 15
                // bytes, sent with two header bytes as frames of 42, 42 and 17 bytes.
                int num = bytes.Length % len == 0 ? bytes.Length / len : bytes.Length / len + 1;
                msg.SendCount = num;
                var recFlag = false;
                var receiveOK = false;
                var hasMore = true;
                byte source = 0;
                var allBytes = new List<byte>();
                var allStatus = new List<byte>();
                for (int b = 0; b < num; b++)
                {
                    // Each frame restarts the clock the poll loop uses for its timeout.
                    msg.SendTimeStamp = DateTime.Now.Ticks;
                    msg.Schedule++;
                    var start = b * len;
                    var end = Math.Min(start + len, bytes.Length);
                    var knxBytes = new byte[end - start + 2];
                    Array.Copy(bytes, start, knxBytes, 2, knxBytes.Length - 2);
                    sendBytes = new byte[len];

                    // The session id is cut to one byte; reply source bytes are compared with it
                    // below.
                    knxBytes[0] = (byte)msg.SessionId;
                    byte controlByte = 0;
                    // Command frame flags: 1 marks the first chunk, 2 the last, 3 and 4 are always
                    // set.
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 1, b == 0);
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 2, b + 1 == num);
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 3, true);
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 4, true);
                    knxBytes[1] = controlByte;

                    // Returns the reply's source byte and fills sendBytes with a status byte
                    // followed by payload.
                    source = connectionManagement.DeviceManagement.ReadFunctionProperty(0x0B, 0xD0, knxBytes, ref sendBytes);

                    allStatus.Add(source);
                    allStatus.AddRange(sendBytes);
                    byte statusByte = sendBytes[0];

                    // Status flag 1 (recFlag) comes from the first reply byte; the remaining bytes
                    // are appended to allBytes.
                    recFlag = ByteHelper.GetBitValue(statusByte, 1);
                    byte[] msgs = new byte[sendBytes.Length - 1];
                    Array.Copy(sendBytes, 1, msgs, 0, msgs.Length);

                    allBytes.AddRange(msgs);

                    // Only replies from this session with flag 1 are checked; the whole
                    // accumulated text is rescanned, so a match split across frames is still
                    // found.
                    if (source == knxBytes[0] && recFlag)
                    {
                        var message = Encoding.ASCII.GetString(allBytes.ToArray()).Replace("\0", "");
                        var split = message.Split('*');
                        foreach (var item in split)
                        {
                            // E.g. Cmd "3" and Fun "5" need one segment holding both "cmd=3;fun=5"
                            // and "pst=2".
                            bool hasCmd = item.Contains($"cmd={msg.Cmd};fun={msg.Fun}");
                            bool hasPst = item.Contains($"pst=2");
                            if (hasCmd && hasPst)
                            {
                                receiveOK = true;
                            }
                        }
                    }

                    Thread.Sleep(50);
                }

                // hasMore starts true, so at least one poll runs; the loop ends only when recFlag
                // and receiveOK are set and the device clears flag 2, or on stop or timeout.
                while ((!recFlag || !receiveOK) | hasMore)
                {
                    // A stop request empties the queue and clears the flag, then falls through to
                    // parse what was collected and return true.
                    if (GlobalDataModel.StopCode)
                    {
                        GlobalDataModel.SendQueue = new ConcurrentQueue<KnxMessageModel<string>>();
                        GlobalDataModel.StopCode = false;
                        break;
                    }

                    // Poll frame: session id plus a control byte with only flag 2 set, the same
                    // shape as a heartbeat.
                    var knxBytes = new byte[2];
                    knxBytes[0] = (byte)msg.SessionId;
                    byte controlByte = 0;

                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 1, false);
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 2, true);
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 3, false);
                    controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 4, false);
                    knxBytes[1] = controlByte;

                    // A fresh len-sized buffer per reply, so no stale bytes reach allBytes.
                    sendBytes = new byte[len];
                    source = connectionManagement.DeviceManagement.ReadFunctionProperty(0x0B, 0xD0, knxBytes, ref sendBytes);

                    allStatus.Add(source);
                    allStatus.AddRange(sendBytes);
                    byte statusByte = sendBytes[0];
                    // Status flag 2 means more data waits; only then are the timestamp refreshed
                    // and recFlag re-read, so a reply without it keeps the previous recFlag.
                    hasMore = ByteHelper.GetBitValue(statusByte, 2);
                    if (hasMore)
                    {
                        //记录最后一次从设备接收到心跳包的时间戳
                        msg.SendTimeStamp = DateTime.Now.Ticks;
                        recFlag = ByteHelper.GetBitValue(statusByte, 1);
                    }

                    byte[] msgs = new byte[sendBytes.Length - 1];
                    Array.Copy(sendBytes, 1, msgs, 0, msgs.Length);

                    allBytes.AddRange(msgs);
                    if (source == knxBytes[0] && recFlag)
                    {
                        var message = Encoding.ASCII.GetString(allBytes.ToArray()).Replace("\0", "");
                        var split = message.Split('*');
                        foreach (var item in split)
                        {
                            bool hasCmd = item.Contains($"cmd={msg.Cmd};fun={msg.Fun}");
                            bool hasPst = item.Contains($"pst=2");
                            if (hasCmd && hasPst)
                            {
                                receiveOK = true;
                            }
                        }
                    }

                    // Seconds since the last frame sent or last "more data" reply, compared with
                    // msg.TimeOut.
                    bool isTimeout = TimeSpan.FromTicks(DateTime.Now.Ticks - msg.SendTimeStamp).TotalSeconds > msg.TimeOut;
                    if (isTimeout)
                    {
                        LogUtil.Info($"【接收<=>超时{msg.SessionId}】超时时间: {msg.TimeOut}秒");
                        // Timing out on a StopOperate command itself also clears StopCode.
                        if (msg.Data.Contains($"cmd={(int)CmdEnum.System};fun={(int)SystemManageFunEnum.StopOperate}"))
                        {
                            GlobalDataModel.StopCode = false;
                        }        
                        return false;
                    }

                    Thread.Sleep(50);
                }

                // Each non-empty '*'-separated segment, with its '*' restored, becomes a Complete
                // Receive message carrying the original session, cmd, fun and unique id.
                var message1 = Encoding.ASCII.GetString(allBytes.ToArray()).Replace("\0", "");
                var split1 = message1.Split('*');
                foreach (var item in split1)
                {
                    if (string.IsNullOrEmpty(item))
                    {
                        continue;
                    }
                    var lastItem = item + "*";
                    LogUtil.Info($"【数据<<<接收{msg.SessionId}】{lastItem}");
                    var ckmsg = new KnxMessageModel<byte[]>()
                    {
                        SessionId = msg.SessionId,
                        Cmd = msg.Cmd,
                        Fun = msg.Fun,
                        UniqueId = msg.UniqueId,
                        Status = KnxSendStatusEnum.Complete,
                        Data = Encoding.ASCII.GetBytes(lastItem),
                        Type = KnxCommTypeEnum.Receive,
                    };
                    GlobalDataModel.RecQueue.Enqueue(ckmsg);

                }

                return true;


            }
            catch (Exception e)
            {
                // A retry resends the whole message from the first chunk; RepeateCount lives on
                // msg, so starting from 0 the waits are 1 s, 2 s, 3 s and the fourth failure
                // returns false.
                if (msg.RepeateCount < sendRepeate)
                {
                    msg.RepeateCount++;
                    // 线程休眠 n 秒（n=重发次数）
                    Thread.Sleep(1000 * msg.RepeateCount);
                    LogUtil.Error($"【第{msg.RepeateCount}重发送数据】{msg.Data}");
                    return KnxSendRead(msg);
                }

                LogUtil.Error($"【发送错误】{e}");
                return false;
            }
            finally
            {
                // Runs for every call, including each recursive retry, so one message can log
                // several end lines.
                LogUtil.Info($"---------------------业务{msg.SessionId}结束---------------------");
            }
        }


        /// <summary>
        /// KNX 心跳包
        /// </summary>
        private void KnxHeartBeatSendRead()
        {
            // Sends a session-0 poll (only control flag 2) into a knxConnectLen buffer and logs
            // the payload after the status byte; it does nothing without a live connection and
            // only logs exceptions.
            try
            {
                if (connectionManagement == null || !connectionManagement.IsConnected)
                {
                    return;
                }

                var knxBytes = new byte[2];
                knxBytes[0] = 0;
                byte controlByte = 0;
                // 表示数据段长度
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 1, false);
                // 表示业务是否结束标志（通信机:0表示业务未结束有数据发送到KNX,1表示业务已经结束并数据已经发送完毕；心跳的功能也需要这样做：单机:0表示业务未结束有数据发送,1表示业务已经结束并数据已经发送完毕
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 2, true);
                // 表示被查询的KNX-SCENE地址 0：本机KNX-SCENE 1：被连接KNX-SCENE
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 3, false);
                // 表示上位机是否还有数据发送 0：无 1：有
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 4, false);
                knxBytes[1] = controlByte;

                var readBytes = new byte[knxConnectLen];
                connectionManagement.DeviceManagement.ReadFunctionProperty(0x0B, 0xD0, knxBytes, ref readBytes);

                if (readBytes.Length > 1)
                {
                    byte[] msgs = new byte[readBytes.Length - 1];
                    Array.Copy(readBytes, 1, msgs, 0, msgs.Length);
                    string cn = Encoding.ASCII.GetString(msgs);
                    LogUtil.Info($"【接收<<<心跳】{cn} {readBytes.Length}");
                }
            }
            catch (Exception e)
            {
                LogUtil.Error($"【心跳异常】{e}");
            }
        }




        /// <summary>
        /// Splits firBytes into 512-byte blocks, which must hold at least totalLen bytes, and sends
        /// each block as hex text. The transfer stops on StopUpgrade, when a block gets no
        /// 'slaveack' reply, or when the shared retry counter reaches sendRepeate; exceptions are
        /// only logged.
        /// </summary>
        public static void KnxUpgrade(string deviceId, byte[] firBytes , long totalLen)
        {
            try
            {
                // 计算报文数
                upgradeCount = 0;
                if (connectionManagement == null || !connectionManagement.IsConnected)
                {
                    LogUtil.Info($"【连接状态】connect={connectionManagement} -> IsConnected={connectionManagement?.IsConnected}  DeviceManagement={connectionManagement?.DeviceManagement}");
                    return;
                }
                int blockSize = 512;
                // E.g. totalLen 1300 gives blockNum 3: blocks of 512, 512 and 276 bytes.
                var blockNum = totalLen % blockSize == 0 ? totalLen / blockSize : totalLen / blockSize + 1;
                LogUtil.Info($"【升级分包】totalLen={totalLen}  blockNum={blockNum} ");
                for (int i = 0; i < blockNum; i++)
                {
                    long dataLen = blockSize;
                    byte[] chunkBytes;
                    // 处理最后一个分片可能不足512字节的情况 (mcu->knx )

                    if (i == blockNum - 1)
                    {
                        dataLen = totalLen - ((blockNum - 1) * blockSize);
                        chunkBytes = new byte[dataLen];
                        Array.Copy(firBytes, i * blockSize, chunkBytes, 0, dataLen);
                    }
                    else
                    {
                        chunkBytes = new byte[dataLen];
                        Array.Copy(firBytes, i * blockSize, chunkBytes, 0, dataLen);
                    }

                    // 算去掉sid cntl中文的重复报文长度
                    int knxDataLen = 250;
                    // Each block uses a fresh session id.
                    var sid = GlobalDataModel.GetSessionId;
                    // Template with empty fl and fd, used only to measure the fixed header length.
                    var msg = $"{sid};cmd={(int)CmdEnum.Update};fun={(int)UpgradationManageFunEnum.FirmwareData};pst=0;deviceid={deviceId},fn={blockNum},fg=0,fl=,fd=;";
                    byte[] bytes = Encoding.ASCII.GetBytes(msg);
                    // Hex characters per segment: 250 minus the header and three more, rounded
                    // down to even so a byte's two hex digits are never split; an 80-character
                    // header gives 167, then 166.
                    var calculatedLen = knxDataLen - bytes.Length - 2 - 1;
                    if (calculatedLen % 2 != 0)
                    {
                        calculatedLen--;
                    }

                    // Checked before each block, so a stop takes effect between blocks.
                    if (GlobalDataModel.StopUpgrade)
                    {
                        break;
                    }
                    var receiveMsgs = SendUpgradeSegmentKnx(calculatedLen, sid, i, deviceId, chunkBytes);
                    bool hasACK = false;
                    // Each reply containing 'slaveack' goes to ReceiveUpdateFirmwareAck; a
                    // non-SUCCESS code stops scanning the remaining replies.
                    foreach (var sendMsg in receiveMsgs)
                    {
                        if (sendMsg.Contains("slaveack"))
                        {
                            hasACK = true;
                            var ackCode = ReceiveUpgradeManage.ReceiveUpdateFirmwareAck(sendMsg);
                            if (ackCode != UpgradeAckEnum.SUCCESS)
                            {
                                break;
                            }
                            LogUtil.Info("【升级<<<接收】" + sendMsg);
                        }
                    }
                    if (!hasACK)
                    {
                        LogUtil.Error($"【升级异常】没有接收到slaveack应答，跳出传输固件循环");
                        break;
                    }
                    // Reached when SendUpgradeKnx used up its retries on a frame.
                    if (upgradeModel.UpgradeRepeateCount >= sendRepeate)
                    {
                        LogUtil.Error($"【升级异常】跳出传输固件循环");
                        break;
                    }

                }

            }
            catch (Exception e)
            {
                LogUtil.Error($"【升级异常】{e}");
            }
        }

        /// <summary>
        /// Two uppercase hex digits per byte, e.g. {0x0A, 0xFF} gives "0AFF", twice the byte count.
        /// </summary>
        public static string ByteArrayToHex(byte[] bytes)
        {
            var hex = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                hex.AppendFormat("{0:X2}", b);
            }
            return hex.ToString();
        }


        ///  发送升级数据段
        /// <param name="dataLen"></param>
        /// <param name="blockNumber"></param>
        /// <returns></returns>
        private static List<string> SendUpgradeSegmentKnx(int dataLen, int sid, int blockNumber, string deviceId, byte[] chunkBytes)
        {
            // Sends one firmware block as hex text in segments of at most dataLen characters, each
            // wrapped as '#' + message + CRC8 + '*', then drains pending replies. Returns each
            // segment's reply text plus every drained reply, the last of which is empty.
            var byteStr = ByteArrayToHex(chunkBytes);


            var sendBytesLen = byteStr.Length;
            // 数据块是否需要分包
            var sendNum = sendBytesLen % dataLen == 0 ? sendBytesLen / dataLen : sendBytesLen / dataLen + 1;

            List<string> receiveMsgs = new List<string>();
            for (int i = 0; i < sendNum; i++)
            {
                // Flags run Start, Send..., End; a single segment is marked End because the
                // last-segment test runs after the first-segment one.
                DataBlockFlag flag = DataBlockFlag.Send;
                if (i == 0)
                {
                    flag = DataBlockFlag.Start;
                }
                if (i == (sendNum - 1) || sendNum == 1)
                {
                    flag = DataBlockFlag.End;
                }

                int segmentLen = dataLen;
                string firDatas;
                if (i == sendNum - 1)
                {
                    segmentLen = sendBytesLen - (sendNum - 1) * dataLen;
                    firDatas = byteStr.Substring(i * dataLen, segmentLen);
                }
                else
                {
                    firDatas = byteStr.Substring(i * dataLen, segmentLen);
                }

                // fl=数据长度  fg=标志位 0:发送 1:最后一包 2: 开始报文
                var msg =
                    $"{sid};cmd={(int)CmdEnum.Update};fun={(int)UpgradationManageFunEnum.FirmwareData};pst=0;deviceid={deviceId},fn={blockNumber},fg={(byte)flag},fl={segmentLen},fd={firDatas};";

                // 报文数据校验
                string result = "#" + msg + Crc8Helper.ComputeChecksum(Encoding.ASCII.GetBytes(msg)) + "*";

                // 发送升级数据段数据
                var responseMsg = SendUpgradeKnx(Encoding.ASCII.GetBytes(result), sid);

                // Used-up retries leave the loop before this segment's reply and length are
                // recorded.
                if (upgradeModel.UpgradeRepeateCount >= sendRepeate)
                {
                    LogUtil.Error($"【升级异常】跳出数据块循环");
                    break;
                }
                receiveMsgs.Add(responseMsg);
                // 记录数据长度
                upgradeModel.SendCurrentDataLen += segmentLen;
                // SendCurrentDataLen counts hex characters, so half of it is the firmware bytes
                // sent.
                upgradeModel.SendCurrentFirmwareDataLen = upgradeModel.SendCurrentDataLen / 2;
                LogUtil.Info($"【发送>>>升级】{upgradeModel.SendCurrentDataLen} byte ");
            }

            // Seeded non-empty so the drain runs at least once; it polls with this sid until a
            // reply carries no payload.
            var reply = "data";
            while (!string.IsNullOrEmpty(reply))
            {
                var knxBytes = new byte[2];
                knxBytes[0] = (byte)sid;
                byte controlByte = 0;
                // 表示数据段长度
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 1, false);
                // 表示业务是否结束标志（通信机:0表示业务未结束有数据发送到KNX,1表示业务已经结束并数据已经发送完毕；心跳的功能也需要这样做：单机:0表示业务未结束有数据发送,1表示业务已经结束并数据已经发送完毕
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 2, true);
                // 表示被查询的KNX-SCENE地址 0：本机KNX-SCENE 1：被连接KNX-SCENE
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 3, false);
                // 表示上位机是否还有数据发送 0：无 1：有
                controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 4, false);
                knxBytes[1] = controlByte;

                var sendBytes = new byte[knxConnectLen];
                // Without a connection the call is skipped, the buffer stays zero, the reply is
                // empty and the loop ends.
                connectionManagement?.DeviceManagement?.ReadFunctionProperty(0x0B, 0xD0, knxBytes, ref sendBytes);

                byte[] msgs = new byte[sendBytes.Length - 1];
                Array.Copy(sendBytes, 1, msgs, 0, msgs.Length);
                reply = Encoding.ASCII.GetString(msgs).Replace("\0", "");
                // The final empty reply is added too.
                receiveMsgs.Add(reply);
            }

            return receiveMsgs;
        }


        /// <summary>
        /// 发送 Upgrade 升级消息（main1-》knx）
        /// </summary>
        /// <param name="sendBytes"></param>
        /// <returns></returns>
        public static string SendUpgradeKnx(byte[] sendBytes, int sid)
        {
            // 求余报文长度
            int knxDataLen = knxConnectLen - 2;
            // Frames carry 38 payload bytes so each, with its two header bytes, is knxConnectLen
            // (40) long; e.g. 300 bytes make 8 frames, the last holding 34.
            var num = sendBytes.Length % knxDataLen == 0 ? sendBytes.Length / knxDataLen : sendBytes.Length / knxDataLen + 1;
            List<byte> allReceiveBytes = new List<byte>();

            for (int i = 0; i < num; i++)
            {
                byte[] receiveMsg = null;

                // Retries share upgradeModel.UpgradeRepeateCount: each try waits 1000 ms times the
                // counter and increments it; once it reaches sendRepeate, this and every remaining
                // frame are skipped and the counter is left for callers to check.
                while (receiveMsg == null)
                {
                    if (upgradeModel.UpgradeRepeateCount < sendRepeate)
                    {
                        Thread.Sleep(1000 * upgradeModel.UpgradeRepeateCount);
                        receiveMsg = SendMcuData(knxDataLen, i, num, sendBytes, sid);
                        upgradeModel.UpgradeRepeateCount++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (receiveMsg != null)
                {
                    // Success clears the counter so the next frame starts without delay.
                    upgradeModel.UpgradeRepeateCount = 0;
                    allReceiveBytes.AddRange(receiveMsg);
                }
            }

            // Concatenated reply payloads as ASCII with NULs removed.
            return Encoding.ASCII.GetString(allReceiveBytes.ToArray()).Replace("\0", "");
        }

        /// <summary>
        /// Builds frame b of num from a slice of sendBytes behind a session-id byte and a control
        /// byte, then reads a knxConnectLen reply. Returns the reply minus its status byte, or null
        /// when the device call throws, which the caller counts as a failed try.
        /// </summary>
        private static byte[] SendMcuData(int knxDataLen, int b, int num, byte[] sendBytes, int sid)
        {
            byte[] knxBytes;
            var length = knxDataLen;
            if (b == num - 1)
            {
                // The last slice takes the remainder, e.g. 34 of 300 bytes when knxDataLen is 38.
                length = sendBytes.Length - (num - 1) * length;
                knxBytes = new byte[length + 2];
                Array.Copy(sendBytes, b * knxDataLen, knxBytes, 2, length);
            }
            else
            {
                knxBytes = new byte[length + 2];
                Array.Copy(sendBytes, b * knxDataLen, knxBytes, 2, length);
            }

            knxBytes[0] = (byte)sid;
            // Flags: 1 first frame, 2 last frame, 3 always set, 4 set while more frames follow.
            byte controlByte = 0;
            // 表示数据段长度 1：开始数据包,后续还有数据包 0：非开始通信数据包
            controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 1, b == 0);
            // 表示通信是否结束标志（通信机:0表示业务未结束有数据发送到KNX,1表示通信已经结束并数据已经发送完毕；
            controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 2, b == num - 1);
            // 预留位，可以用于测试MAX-APDU。
            controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 3, true);
            // 表示上位机是否还有数据发送 1：有 0：无
            controlByte = ByteHelper.SetBitValueByStartLow(controlByte, 4, b != num - 1);
            knxBytes[1] = controlByte;

            var readBytes = new byte[knxConnectLen];
            LogUtil.Info($"【发送>>>升级{upgradeCount++}】{Encoding.ASCII.GetString(knxBytes)}");
            try
            {
                // With connectionManagement or DeviceManagement null the call is skipped and the
                // zero-filled reply still counts as success.
                connectionManagement?.DeviceManagement?.ReadFunctionProperty(0x0B, 0xD0, knxBytes, ref readBytes);
            }
            catch (Exception e)
            {
                LogUtil.Error($"【升级异常】{e}");
                return null;

            }

            // Success resets the shared retry counter.
            upgradeModel.UpgradeRepeateCount = 0;
            Thread.Sleep(50);
            byte[] resultMsgs = new byte[readBytes.Length - 1];
            Array.Copy(readBytes, 1, resultMsgs, 0, resultMsgs.Length);
            return resultMsgs;
        }



        // 入队列方法
        public static void EnqueueSendQueue(int sid, string msg, int cmd, int fun ,int timeOut = 0)
        {
            // Queues a command for the send loop and shows the loading view, even when a pending
            // stop request makes it return without queuing. Cmd and Fun are kept as text so
            // KnxSendRead can match "cmd=..;fun=.." in replies; a timeOut of 0 keeps the model's
            // default TimeOut.
            GlobalDataViewModel.Instance.LoadingView = Visibility.Visible;
            if (GlobalDataModel.StopCode)
                return;
            KnxMessageModel<string> sendmsg = new KnxMessageModel<string>()
            {
                Data = msg,
                SessionId = sid,
                UniqueId = sid + cmd + cmd,
                Cmd = cmd.ToString(),
                Fun = fun.ToString(),
            };
            if (timeOut != 0)
            {
                sendmsg.TimeOut = timeOut;
            }
            GlobalDataModel.SendQueue.Enqueue(sendmsg);
        }


    }


}
