/*
 * Keeps one USB data-logger connection alive and runs queued jobs on it. A monitor thread tries
 * each supported device in turn until one connects with readable parameters. Once connected, each
 * pass first checks for plug or device-count changes. It then runs, in this order, any queued
 * parameter or format job, download, stop and firmware update. A second thread moves the device
 * clock forward once a second. Public methods only store parameters and raise flags, and results
 * come back through events: ENotify's flag is true on failure.
 */
using LanroVel.Devices.Usb;
using LanroVel.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace LanroVel.Monitor
{
    public sealed class CUSB
    {
        private static readonly object _object = new object();
        /// <summary>
        /// Set once by GetInstance on first call and then returned on every later call.
        /// </summary>
        private static CUSB instance = null;
        public const int MONITOR_SLEEP_TIME = 50;
        private const int TIMEOUT_READ = 10;
        /// <summary>
        /// 两条命令之间的等待间隔，小机型不能太快
        /// </summary>
        public const int SET_PARAMETER_SLEEP_TIME = 3000;
        /// <summary>
        /// One command object per entry of Consts.USB.SupportDevice, tried in that order when no
        /// device is connected.
        /// </summary>
        private List<UsbCommand> cmds;
        /// <summary>
        /// Null means no device is selected, which makes doWork scan the list again; dissConnect
        /// sets it back to null.
        /// </summary>
        public UsbCommand currCmd;
        /// <summary>
        /// "USB:" plus the serial number, or just "USB" if building it throws; passed with both the
        /// load and disconnect events.
        /// </summary>
        private string currDsn;

        /// <summary>
        /// Gates the clock advance in updateTime and stops connect from re-reading parameters while
        /// a device is held.
        /// </summary>
        private bool deviceConnected;

        public event Action<string> EDeviceDisconnected;

        public event Action<USBParameters, string> EParametersLoaded;

        public event Action<int, int,string> EDownloadProgress;
        public event Action<USBParameters> EDownloadComplete;

        public event Action<int, int,string> EFirmwareUpdateProgress;
        public event Action<USBParameters> EFirmwareUpdateComplete;

        public event Action<bool, string> ENotify;

        private bool cancelDownload;

        private bool canSetParameters;
        private USBParameters parameters;
        private USBParameters setParParameters;
        private int setParMode = 0;

        private bool canDownload;

        private bool canSetStop;

        /// <summary>
        /// Inverted on purpose as the ENotify argument: false reports success and true reports an
        /// error.
        /// </summary>
        private const bool SUCCESS = false;
        private const bool ERROR = true;

        private bool canFirmwareUpdate;
        private bool cancelFirmwareUpdate;
        private byte[] binFile;
        /// <summary>
        /// Shared timer restarted by setParameters, download and setStop; they all run one after
        /// another on the monitor thread.
        /// </summary>
        private Stopwatch sw = Stopwatch.StartNew();
        /// <summary>
        /// Device count seen at the last check; starting at zero means the first change after
        /// startup is recorded but not treated as a disconnect.
        /// </summary>
        private int preDeviceCount = 0;

        private CUSB()
        {
            initCmds();
        }
        /// <summary>
        /// Called only from the constructor; builds a fresh command list with nothing selected or
        /// connected.
        /// </summary>
        private void initCmds()
        {
            currCmd = null;
            deviceConnected = false;
            cmds = new List<UsbCommand>();
            foreach (var item in Consts.USB.SupportDevice)
            {
                UsbCommand cmd = new UsbCommand(item);
                cmds.Add(cmd);
            }

        }
        public static CUSB GetInstance()
        {
            if (instance == null)
            {
                instance = new CUSB();
            }

            return instance;
        }
        /// <summary>
        /// Starts the monitor loop and the clock loop as background threads, so neither keeps the
        /// process alive on exit.
        /// </summary>
        public void Run()
        {
            Thread workTh = new Thread(doWork);
            workTh.IsBackground = true;
            workTh.Start();
            Thread updateTimeTh = new Thread(updateTime);
            updateTimeTh.IsBackground = true;
            updateTimeTh.Start();
        }
        public static DateTime DeviceTime = DateTime.Now;
        /// <summary>
        /// Endless loop; any exception is swallowed and the next pass starts at once, without the
        /// usual sleep.
        /// </summary>
        private void doWork()
        {
            while (true)
            {
                try
                {
                    if (currCmd == null)
                    {
                        foreach (var item in cmds)
                        {
                            connect(item);
                            // Keeps the first command that connect accepted, so earlier entries in
                            // the list win.
                            if (currCmd != null) break;
                        }
                        if (currCmd==null)
                        {
                            Thread.Sleep(MONITOR_SLEEP_TIME);
                            continue;
                        }
                    }
                    
                    // On a change, queued jobs are skipped this pass. If the change disconnected
                    // the device, the next pass scans again.
                    if (testIsConnectionChanged()) continue;
                    setParameters();
                    download(currCmd);
                    setStop();
                    firmwareUpdate(currCmd);
                    Thread.Sleep(MONITOR_SLEEP_TIME);
                }
                catch (Exception ex)
                {

                }
            }
        }
        private void updateTime()
        {
            Stopwatch tick = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    if (deviceConnected)
                    {
                        // The device clock starts from the time read at connect and is moved
                        // forward here by the time that passed since the last pass while a device
                        // is connected, so it never has to be read again.
                        DeviceTime = DeviceTime.Add(tick.Elapsed);
                    }
                    // Restarted even while disconnected, so time spent without a device is not
                    // added after the next connect.
                    tick.Restart();
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// Clears every queued job before raising the event, so nothing left over runs against the
        /// next device. If any step throws, currCmd is still cleared so doWork rescans.
        /// </summary>
        private void dissConnect()
        {
            try
            {
                stopAllTask();
                deviceConnected = false;
                EDeviceDisconnected(currDsn);
                currCmd.Error = true;
                currCmd.CloseDevice();
                currCmd = null;
            }
            catch (Exception)
            {
                currCmd = null;
            }
        }
        /// <summary>
        /// Returns true when MonitorInsertOrOut reports -1 or the device count differs from the
        /// last check. Example: last count 0, now 1, records 1 and returns true without
        /// disconnecting. A later count of 0 disconnects and records 0.
        /// </summary>
        private bool testIsConnectionChanged()
        {
            var stateIn= currCmd.MonitorInsertOrOut();
            var deviceCount = currCmd.GetDeviceCount();
            if (currCmd != null && (stateIn == -1 || preDeviceCount != deviceCount))
            {
                if (preDeviceCount!= 0)
                {
                    dissConnect();
                }
                preDeviceCount = deviceCount;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts the command only if it connects, its parameter read set Flag without Error, and
        /// no device is held. Its clock and serial then seed DeviceTime and currDsn. Exceptions are
        /// swallowed, so a failing device is simply not chosen.
        /// </summary>
        private void connect(UsbCommand cmd)
        {
            try
            {
                if (cmd.GetConnection())
                {

                    if (!deviceConnected)
                    {
                        cmd.GetParameter();
                    }
                    if (cmd.Flag&&!cmd.Error&&!deviceConnected)
                    {
                        currCmd = cmd;
                        DeviceTime = cmd.RcItem.DeviceTime;
                        deviceConnected = true;
                        currDsn = getDsn(cmd.RcItem);
                        EParametersLoaded(cmd.RcItem, currDsn);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        private string getDsn(USBParameters p)
        {
            try
            {
                return "USB:" + p.SerialNum;
            }
            catch
            {
                return "USB";
            }
        }
        /// <summary>
        /// 设置记录参数
        /// </summary>
        private void setParameters()
        {
            try
            {
                if (!canSetParameters) return;
                // Cleared before sending, so a failed job is not retried on the next pass.
                canSetParameters = false;
                currCmd.SetParameter(setParParameters);
                sw.Restart();
                // Waits at most 10 seconds for Flag or Error. The connection check inside can
                // disconnect and set currCmd to null, which ends the wait.
                while (currCmd != null && sw.Elapsed<TimeSpan.FromSeconds(10))
                {
                    if (currCmd.Error || currCmd.Flag) break;
                        testIsConnectionChanged();
                    Thread.Sleep(MONITOR_SLEEP_TIME);
                }
                // A device dropped while waiting (currCmd cleared) counts as a failure too.
                if (currCmd == null || currCmd.Error || !currCmd.Flag)
                {
                    // A setParResult of 2 adds the start-time message ahead of the general failure
                    // message.
                    if (currCmd != null && currCmd.setParResult == 2)
                    {
                        ENotify(ERROR, T._("启动时间错误，请进入配置页面修改定时启动时间"));

                    }
                    // Mode 0 reports as parameter setting; any other mode reports as quick format.
                    if (setParMode == 0)
                    {
                        ENotify(ERROR, T._("参数设置失败"));

                    }
                    else
                    {
                        ENotify(ERROR, T._("快速格式化失败"));
                    }
                    return;
                }
                if (currCmd.Flag)
                {
                    Thread.Sleep(SET_PARAMETER_SLEEP_TIME);
                    if (setParMode == 0)
                    {
                        ENotify(SUCCESS, T._("参数设置成功"));

                    }
                    else
                    {
                        ENotify(SUCCESS, T._("快速格式化成功"));
                    }
                    // Dropping the connection makes the next pass reconnect, where connect reads
                    // the new parameters again.
                    dissConnect();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Jobs are only queued here; the monitor thread picks them up on its next pass, in the
        /// order settings, download, stop, firmware. The settings job keeps its own parameters;
        /// the other jobs share one parameters field, so the last one queued sets it.
        /// </summary>
        public void Download(USBParameters p)
        {
            parameters = p;
            canDownload = true;
        }
        /// <summary>
        /// Only raises a flag that the download loop checks on its next 200 ms poll.
        /// </summary>
        public void DownloadCancel()
        {
            cancelDownload = true;
        }

        private void download(UsbCommand cmd)
        {
            try
            {
                // Cleared on every pass before the queued check, so a cancel made while no
                // download runs is discarded.
                cancelDownload = false;
                if (!canDownload) return;
                canDownload = false;
                // Zeroed so the first progress report does not show the previous transfer's
                // numbers.
                currCmd.TransmissionProgress["CurrentNumber"] = 0;
                currCmd.TransmissionProgress["TotalNumber"] = 0;
                currCmd.GetParameter();
                sw.Restart();
                // Gives the fresh parameter read up to 3 seconds, but the record read below starts
                // whatever the outcome.
                while (sw.Elapsed < TimeSpan.FromSeconds(3))
                {
                    if (currCmd.Error || currCmd.Flag) break;
                    Thread.Sleep(100);
                }
                currCmd.cancelDownload = false;
                currCmd.GetRecord(currCmd.RcItem, Consts.Public.IsDownloadShadowData);
                int cur = 0;
                int total = 0;
                while (true)
                {
                    {
                        // An unplug marks the command failed and closes it, so this pass leaves
                        // through the error branch.
                        if (cmd.MonitorInsertOrOut() == -1)
                        {
                            currCmd.Error = true;
                            currCmd.CloseDevice();
                        }
                    }
                    cur = currCmd.TransmissionProgress["CurrentNumber"];
                    total = currCmd.TransmissionProgress["TotalNumber"];
                    if (EDownloadProgress != null)
                    {
                        EDownloadProgress(cur, total, currCmd.Message);
                    }
                    // Completion is checked before cancel and error, so a transfer that finished
                    // is reported as done.
                    if (currCmd.Flag)
                    {
                        cancelDownload = false;
                        break;
                    }
                    if (cancelDownload)
                    {
                        currCmd.cancelDownload = true;
                        cancelDownload = false;
                        break;
                    }
                    if (currCmd.Error)
                    {
                        // A "no record" error ends the loop without the failure notice.
                        if (currCmd.Message != "no record") ENotify(ERROR, T._("读取数据失败"));
                        break;
                    }
                    Thread.Sleep(200);
                }
                Thread.Sleep(500);
                // Raised after completion, cancel and error alike, so listeners must check the
                // result themselves.
                EDownloadComplete(currCmd.RcItem);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Marks the command failed when it can no longer get a connection.
        /// </summary>
        private void MonitorUsbDevice(object cmd)
        {
            UsbCommand ucmd = cmd as UsbCommand;
            if (!ucmd.GetConnection())
            {
                ucmd.Error = true;
            }
        }
        /// <summary>
        /// The settings job keeps its own parameters field, so queuing other jobs does not
        /// overwrite it.
        /// </summary>
        public void SetParameters(USBParameters p, int mode)
        {
            setParParameters = p;
            canSetParameters = true;
            setParMode = mode;
        }
        private void setStop()
        {
            try
            {
                if (!canSetStop) return;
                // Uses the shared parameters, so a later Download or UpdateFirmware call made
                // before this pass changes what is sent.
                currCmd.StopDeviceWork(parameters);
                canSetStop = false;
                sw.Restart();
                // Polls every 50 ms until the device reports success or error; no answer within 10
                // seconds counts as an error.
                while (true)
                {
                    if (currCmd.Flag)
                    {
                        Thread.Sleep(SET_PARAMETER_SLEEP_TIME);
                        ENotify(SUCCESS, T._("设备停止成功"));

                        // Queues a download with the same parameters. Download runs before stop in
                        // each pass, so it starts on the next pass.
                        this.Download(parameters);
                        
                        break;
                    }
                    else if (currCmd.Error || sw.Elapsed > TimeSpan.FromSeconds(10))
                    {
                        ENotify(ERROR, T._("设备停止失败"));
                        break;
                    }
                    Thread.Sleep(MONITOR_SLEEP_TIME);
                }
            }
            catch (Exception)
            {
            }
        }
        public void SetStop(USBParameters p)
        {
            parameters = p;
            canSetStop = true;
        }
        /// <summary>
        /// Same polling scheme as download, but it reads FirmwareUpdateProgress and ends on an
        /// unplug, cancel, error or Flag.
        /// </summary>
        private void firmwareUpdate(UsbCommand cmd)
        {
            try
            {
                cancelFirmwareUpdate = false;
                if (!canFirmwareUpdate) return;
                canFirmwareUpdate = false;
                currCmd.FirmwareUpdate(currCmd.RcItem, binFile);
                int cur = 0;
                int total = 0;
                while (true)
                {
                    {
                        if (cmd.MonitorInsertOrOut() == -1)
                        {
                            currCmd.Error = true;
                            currCmd.CloseDevice();
                        }
                    }
                    cur = currCmd.FirmwareUpdateProgress["CurrentNumber"];
                    total = currCmd.FirmwareUpdateProgress["TotalNumber"];
                    if (EFirmwareUpdateProgress != null)
                    {
                        EFirmwareUpdateProgress(cur, total, currCmd.Message);
                    }
                    if (currCmd.Flag)
                    {
                        cancelFirmwareUpdate = false;
                        break;
                    }
                    if (cancelFirmwareUpdate)
                    {
                        currCmd.cancelFirmwareUpdate = true;
                        cancelFirmwareUpdate = false;
                        break;
                    }
                    if (currCmd.Error)
                    {
                        // When the message is "update firmware fail", the loop ends without the
                        // generic failure notice.
                        if (currCmd.Message != "update firmware fail") ENotify(ERROR, T._("固件升级失败"));
                        break;
                    }
                    Thread.Sleep(200);
                }
                Thread.Sleep(500);
                // Raised on every exit from the loop, including cancel and error.
                EFirmwareUpdateComplete(currCmd.RcItem);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The image is only stored here and is sent by firmwareUpdate on the next monitor pass.
        /// </summary>
        public void UpdateFirmware(USBParameters p, byte[] buff)
        {
            parameters = p;
            binFile = buff;
            canFirmwareUpdate = true;
        }
        public void CancelUpdateFirmware()
        {
            cancelFirmwareUpdate = true;
        }
        /// <summary>
        /// Clears all queued jobs and sets both cancel flags. A running download or update sees its
        /// flag on the next poll, and idle passes reset it.
        /// </summary>
        public void stopAllTask()
        {
            canDownload = false;
            canFirmwareUpdate = false;
            canSetParameters = false;
            canSetStop = false;
            cancelDownload = true;
            cancelFirmwareUpdate = true;
        }
    }
}
