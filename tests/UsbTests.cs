/*
 * Exercises the shared CUSB monitor by writing a JSON logger file into a temp folder that
 * UsbLogger watches, then observing CUSB's events through blocking collections and a queue that
 * tests wait on with timeouts. The constructor empties the folder, subscribes the handlers and
 * starts the monitor. Dispose deletes the file, waits for the running command to end and
 * unsubscribes, because GetInstance hands every test the same CUSB. Plug writes a logger and
 * blocks until it is loaded. WaitFor polls while pumping the WinForms message loop, so dialogs and
 * page swaps can advance.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LanroVel;
using LanroVel.Controls;
using LanroVel.Forms.Setting.USB;
using LanroVel.Models;
using LanroVel.Monitor;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device monitor talking to the logger stand-in: each test plugs in a logger file and
    /// pulls it out again.
    /// </summary>
    public class UsbTests : UiTest
    {
        private static readonly string folder = Path.Combine(Path.GetTempPath(), "lanrovel-test-loggers");
        /// <summary>
        /// Not readonly: the cancel test replaces it with a fresh name after deleting the first
        /// file.
        /// </summary>
        private string file = Path.Combine(folder, Guid.NewGuid() + ".json");
        private readonly CUSB cusb = CUSB.GetInstance();
        private readonly ConcurrentQueue<string> notes = new ConcurrentQueue<string>();
        /// <summary>
        /// Each BlockingCollection lets a test block on TryTake with a timeout until the matching
        /// event has fired.
        /// </summary>
        private readonly BlockingCollection<USBParameters> loaded = new BlockingCollection<USBParameters>();
        private readonly BlockingCollection<USBParameters> downloaded = new BlockingCollection<USBParameters>();
        private readonly BlockingCollection<USBParameters> updated = new BlockingCollection<USBParameters>();
        private readonly BlockingCollection<string> unplugged = new BlockingCollection<string>();
        /// <summary>
        /// Holds the highest current value reported by either download or firmware progress.
        /// </summary>
        private int progress;

        public UsbTests()
        {
            Directory.CreateDirectory(folder);
            // Leftover files from earlier runs are removed so the monitor sees only this test's
            // logger.
            foreach (string f in Directory.GetFiles(folder)) File.Delete(f);
            UsbLogger.Folder = folder;
            cusb.EParametersLoaded += OnLoaded;
            cusb.ENotify += OnNotify;
            cusb.EDownloadProgress += OnProgress;
            cusb.EDownloadComplete += downloaded.Add;
            cusb.EFirmwareUpdateProgress += OnProgress;
            cusb.EFirmwareUpdateComplete += updated.Add;
            cusb.EDeviceDisconnected += unplugged.Add;
            // Started after every handler is attached, so the first load event reaches OnLoaded.
            Program.StartMonitor();
        }

        private void OnLoaded(USBParameters p, string dsn) => loaded.Add(p);
        /// <summary>
        /// Error texts get a prefix, so an exact comparison against the expected notices fails if
        /// an error appears.
        /// </summary>
        private void OnNotify(bool error, string text) => notes.Enqueue((error ? "error: " : "") + text);
        /// <summary>
        /// Math.Max keeps the peak, so reports of 1, 2, 3, 4 leave 4 even if a lower value arrives
        /// later.
        /// </summary>
        private void OnProgress(int current, int total, string message) => progress = Math.Max(progress, current);

        public override void Dispose()
        {
            // Deleting the file first acts as unplugging the logger. Waiting for currCmd to clear
            // keeps a command from finishing after the handlers are removed.
            File.Delete(file);
            WaitFor(() => cusb.currCmd == null);
            cusb.EParametersLoaded -= OnLoaded;
            cusb.ENotify -= OnNotify;
            cusb.EDownloadProgress -= OnProgress;
            cusb.EDownloadComplete -= downloaded.Add;
            cusb.EFirmwareUpdateProgress -= OnProgress;
            cusb.EFirmwareUpdateComplete -= updated.Add;
            cusb.EDeviceDisconnected -= unplugged.Add;
            base.Dispose();
        }

        /// <summary>
        /// Writes a logger file (the settings of SettingsPageTests.Logger) and waits until the
        /// monitor has read it.
        /// </summary>
        private USBParameters Plug(float[] temps, string state = "recording", DateTime? clock = null)
        {
            var settings = JObject.FromObject(SettingsPageTests.Logger("LogEt8TH"));
            // RecordDT is dropped so the records come only from the Records array built below.
            settings.Remove("RecordDT");
            // Records are ten minutes apart and humidity rises by one, so record 1 has humidity
            // 51.
            var records = temps.Select((t, i) => new LoggerRecord { Time = new DateTime(2024, 3, 1, 8, 0, 0).AddMinutes(10 * i), Temp = t, Hum = 50 + i, Illumination = "0" });
            var logger = new JObject { ["Model"] = "LogEt8TH", ["Serial"] = "AB12345678", ["State"] = state, ["Settings"] = settings, ["Records"] = JArray.FromObject(records) };
            // Clock is optional; the timed-start test sets it two days ahead of now.
            if (clock != null) logger["Clock"] = clock.Value;
            File.WriteAllText(file, logger.ToString());
            Assert.True(loaded.TryTake(out USBParameters p, 10000));
            return p;
        }

        private JObject File_()
        {
            return JObject.Parse(File.ReadAllText(file));
        }

        private void WaitFor(Func<bool> done, int seconds = 15)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed < TimeSpan.FromSeconds(seconds))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Asserts once more after the loop, so a timeout fails the test instead of returning
            // silently.
            Assert.True(done());
        }

        [Fact]
        public void SettingsAreReadWrittenAndReadBack()
        {
            USBParameters p = Plug(new[] { 20f });
            // These expected values come from the settings returned by SettingsPageTests.Logger.
            Assert.Equal(new object[] { "LogEt8TH", "AB12345678", 600, 30f, 3, 80 },
                new object[] { p.ModelDesc, p.SerialNum, p.IntervalValue, p.UpperLimitTempValue[0], p.AlarmDelayUpperTempValue[0], p.BatteryValue });

            p.IntervalValue = 300;
            p.UpperLimitTempValue[0] = 35.5f;
            cusb.SetParameters(p, 0);
            // A successful write reloads the logger, gives exactly one notice and empties its
            // records.
            cusb.Download(SettingsPageTests.Logger("LogEt8TH"));

            Assert.True(loaded.TryTake(out USBParameters again, 20000));
            Assert.Equal(new[] { "参数设置成功" }, notes.ToArray());
            Assert.Equal(300, again.IntervalValue);
            Assert.Equal(35.5f, again.UpperLimitTempValue[0]);
            Assert.Equal(300, (int)File_()["Settings"]["IntervalValue"]);
            Assert.Empty(File_()["Records"]);
        }

        [Fact]
        public void ATimedStartBeforeTheLoggersClockIsRefusedAndThePageCanBeSavedAgain()
        {
            var main = new MainForm();
            Ui.KeepAlive.Add(main);
            main.Show();
            // The logger's clock is set two days ahead, so a start time of tomorrow lies before
            // it.
            Plug(new[] { 20f }, clock: DateTime.UtcNow.AddDays(2));
            WaitFor(() => main.pnlContainer.Controls.Count == 1 && main.pnlContainer.Controls[0] is LogEt8TH);
            var page = (BaseOld)main.pnlContainer.Controls[0];
            // Every dialog is answered Yes and its text collected, in order.
            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                // Index 2 selects timed start; the file later stores StartModelValue 2.
                Ui.Field<LabelComboBox>(page, "lcbxStartMode").SelectedIndex = 2;
                Ui.Field<DateTimePicker>(page, "dtpTimingStart").Value = DateTime.Today.AddDays(1).AddHours(9);
                Ui.Field<Button>(page, "btnSave").PerformClick();

                // The three dialogs are the clear-data confirmation, the start-time error and the
                // failure notice. A refused save leaves the start mode at 0 and the single record
                // in place.
                WaitFor(() => dialogs.Texts.Count == 3 && page.Enabled);
                Assert.Equal(new[] { "保存参数将清空已记录数据，是否继续？", "启动时间错误，请进入配置页面修改定时启动时间", "参数设置失败" }, dialogs.Texts);
                Assert.Equal(0, (int)File_()["Settings"]["StartModelValue"]);
                Assert.Single(File_()["Records"]);

                // Today plus three days at 9:00 is later than now plus two days, so this start
                // passes the clock check.
                DateTime start = DateTime.Today.AddDays(3).AddHours(9);
                Ui.Field<DateTimePicker>(page, "dtpTimingStart").Value = start;
                Ui.Field<Button>(page, "btnSave").PerformClick();
                // This save gives two more dialogs, the confirmation and the success notice, which
                // lands at index 4.
                WaitFor(() => loaded.Count == 1 && dialogs.Texts.Count == 5, 25);
                Assert.Equal("参数设置成功", dialogs.Texts[4]);
                Assert.Equal(2, (int)File_()["Settings"]["StartModelValue"]);
                Assert.Equal(start, (DateTime)File_()["Settings"]["TimingStart"]);
            }
        }

        [Fact]
        public void DownloadGivesTheRecordsValues()
        {
            // 250 temperatures go from 20.0 up to 20 + 249/10 = 44.9, which is also the expected
            // maximum.
            USBParameters p = Plug(Enumerable.Range(0, 250).Select(i => 20f + i / 10f).ToArray());
            cusb.Download(p);

            Assert.True(downloaded.TryTake(out USBParameters data, 10000));
            Assert.Equal(250, data.RecordDT.Rows.Count);
            Assert.Equal(20f, data.RecordDT.Rows[0]["Value1"]);
            Assert.Equal(44.9f, (float)data.RecordDT.Rows[249]["Value1"], 3);
            Assert.Equal(51f, data.RecordDT.Rows[1]["Value2"]);
            Assert.Equal("44.9", data.MaxTemDSC);
            // Progress ends at 250, one step per record.
            Assert.Equal(250, progress);
            Assert.False(data.DeviceStatusStopped);
            Assert.Empty(notes);
        }

        [Fact]
        public void DownloadsCanBeCancelledAndAnEmptyLoggerGivesNoData()
        {
            // 3000 records give the download time to report progress before it is cancelled. A
            // cancelled download still completes, with no rows.
            USBParameters p = Plug(new float[3000]);
            cusb.Download(p);
            WaitFor(() => progress > 0);
            cusb.DownloadCancel();
            Assert.True(downloaded.TryTake(out USBParameters data, 10000));
            Assert.Equal(0, data.RecordDT.Rows.Count);

            File.Delete(file);
            // Removing the file raises a disconnect whose id is "USB:" followed by the serial.
            Assert.True(unplugged.TryTake(out string dsn, 5000));
            Assert.Equal("USB:AB12345678", dsn);
            // A new name is used so the reattached logger is a fresh file.
            file = Path.Combine(folder, Guid.NewGuid() + ".json");
            p = Plug(new float[0]);
            cusb.Download(p);
            Assert.True(downloaded.TryTake(out data, 10000));
            Assert.Equal(0, data.RecordDT.Rows.Count);
            Assert.Empty(notes);
        }

        [Fact]
        public void StoppingALoggerDownloadsItsData()
        {
            USBParameters p = Plug(new[] { 5f, 6f });
            // Stopping marks the file stopped and then downloads, with DeviceStatusStopped set on
            // the result.
            cusb.SetStop(p);

            Assert.True(downloaded.TryTake(out USBParameters data, 20000));
            Assert.Equal(new[] { "设备停止成功" }, notes.ToArray());
            Assert.Equal("stopped", (string)File_()["State"]);
            Assert.True(data.DeviceStatusStopped);
            Assert.Equal(2, data.RecordDT.Rows.Count);
        }

        [Fact]
        public void FirmwareIsSentInBlocks()
        {
            USBParameters p = Plug(new[] { 5f });
            // With a 1000-byte image, the highest progress reported is 4. The image arrives
            // Base64-encoded under Firmware.
            byte[] image = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            cusb.UpdateFirmware(p, image);

            Assert.True(updated.TryTake(out USBParameters _, 10000));
            Assert.Equal(4, progress);
            Assert.Equal(image, Convert.FromBase64String((string)File_()["Firmware"]));
        }

        [Fact]
        public void TheMainWindowShowsTheAttachedLoggersPageUntilItIsPulledOut()
        {
            var main = new MainForm();
            Ui.KeepAlive.Add(main);
            main.Show();
            Plug(new[] { 5f });
            // Attaching the logger makes the main window show its page. Deleting the file removes
            // the page and raises a disconnect.
            WaitFor(() => main.pnlContainer.Controls.Count == 1 && main.pnlContainer.Controls[0] is LogEt8TH);

            File.Delete(file);
            WaitFor(() => main.pnlContainer.Controls.Count == 0);
            Assert.True(unplugged.TryTake(out string _, 5000));
        }
    }
}
