/*
 * Builds logger parameter sets in memory and checks what the model derives from them: statistics
 * over records, filtered clones, options set from their displayed text, time-zone conversion,
 * serial-number checks and alarm-limit checks. Dataset is the shared builder, and QueryTests also
 * uses it. Dataset already runs CalculateParameters, so a test that changes rows afterwards calls
 * it again before reading any result.
 */
using System;
using System.Collections.Generic;
using LanroVel;
using LanroVel.Consts;
using LanroVel.Models;
using Xunit;
using Record = LanroVel.Models.Record;

namespace Tests
{
    public class ModelTests : UiTest
    {
        /// <summary>
        /// The start time is fixed so the time strings asserted below are predictable. Record i is
        /// stamped T0 plus 10·i minutes.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0);

        /// <summary>
        /// Gives a LogEt8TH set with one record per temperature, spaced 10 minutes apart, with
        /// humidity 40 plus the index. It then calculates the set. Called with no arguments, it
        /// returns an empty set that has already been calculated, which QueryTests then fills with
        /// its own records.
        /// </summary>
        public static USBParameters Dataset(params float[] temps)
        {
            var p = new USBParameters(USB.GetModel("LogEt8TH")) { SerialNum = "A123456789", DataName = "A123456789" };
            var records = new List<Record>();
            for (int i = 0; i < temps.Length; i++)
            {
                records.Add(new Record { Time = T0.AddMinutes(10 * i), Temp = temps[i], Hum = 40 + i });
            }
            p.AddRecords(records);
            p.CalculateParameters();
            return p;
        }

        [Fact]
        public void StatisticsSkipSpecialValuesAndPauses()
        {
            var p = Dataset(20f, -1001f, 30f, -1002f, Default.ErrorValueSoftware, 99f);
            // Dataset has already calculated, so the pause on the last row (99) counts only after
            // the recalculation below.
            p.RecordDT.Rows[5]["Pause"] = true;
            p.CalculateParameters();

            // Only 20 and 30 remain once the special values, the software error value and the
            // paused 99 are left out. That gives max 30, min 20 and average (20 + 30) / 2 = 25.
            Assert.Equal("30.0", p.MaxTemDSC);
            Assert.Equal("20.0", p.MinTemDSC);
            Assert.Equal("25.0", p.AverageTemDSC);
            Assert.Equal("26.3", p.MKTDSC);
            // The 44 comes from row 4, whose temperature is the error value, so that row's
            // humidity is still used. The paused row's 45 is left out.
            Assert.Equal("44.0", p.MaxHumiDSC);
            // The count still includes all six rows. The times span rows 0 to 5, from 08:00 to
            // 08:50, so 3000 seconds elapse.
            Assert.Equal(6, p.RecordsNumberActual);
            Assert.Equal("2024-03-01 08:00:00", p.FirstRecordTimeDSC);
            Assert.Equal("2024-03-01 08:50:00", p.LastRecordTIimeDSC);
            Assert.Equal(Public.TimeToString(50 * 60, true), p.ElapsedTimeDesc);

            // A set with no records reports Default.NotApplicable for MKT and a count of zero.
            var empty = Dataset();
            Assert.Equal(Default.NotApplicable, empty.MKTDSC);
            Assert.Equal(0, empty.RecordsNumberActual);
        }

        [Fact]
        public void CloneKeepsOnlyTheFilteredRows()
        {
            var p = Dataset(10f, 20f, 30f, 40f);

            // The inclusive range from 08:10 to 08:20 keeps rows 1 and 2 (20 and 30), so the clone
            // averages 25.
            var clone = p.Clone("Time >= '2024-03-01 08:10:00' AND Time <= '2024-03-01 08:20:00'");
            clone.CalculateParameters();

            Assert.Equal(2, clone.RecordDT.Rows.Count);
            Assert.Equal("25.0", clone.AverageTemDSC);
            // The source keeps its four rows. Its average is also 25, since (10+20+30+40)/4 = 25,
            // so only the row count shows that the source is untouched.
            Assert.Equal(4, p.RecordDT.Rows.Count);
            Assert.Equal("25.0", p.AverageTemDSC);
            Assert.Equal(p.SerialNum, clone.SerialNum);
        }

        [Fact]
        public void OptionsAreSetFromTheirDisplayedText()
        {
            var p = new USBParameters(USB.GetModel("LogEt8THE"));

            p.SetStartMode(T._("定时启动"));
            // Text that matches no mode leaves the mode set on the line above, as the value 2
            // asserted below confirms.
            p.SetStartMode("no such mode");
            p.SetAllowCycle(p.EnableDisableCollection[1]);
            p.SetSensorType(T._("外置"));
            // Sets slot 2 of the upper alarm types to the second description, so only index 2
            // becomes 1.
            p.SetAlarmType(p.AlarmTypeUpperTempValue, 2, p.AlarmTypeDescCollection[1]);
            p.SetDisplayTime("60S");
            p.SetTempUnit("°F");

            Assert.Equal(2, p.StartModelValue);
            Assert.Equal(T._("定时启动"), p.StartModelDesc);
            Assert.Equal(T._("允许"), p.AllowCycleDesc);
            Assert.Equal(1, p.SensorTypeValue);
            Assert.Equal(T._("外置"), p.SensorTypeTempDesc);
            Assert.Equal(new[] { 0, 0, 1 }, p.AlarmTypeUpperTempValue);
            Assert.Equal(p.AlarmTypeDescCollection[1], p.AlarmTypeUpperTempDesc[2]);
            Assert.Equal("60S", p.DisplayTimeDesc);
            Assert.Equal(1, p.SensorTempUnitVAL);
            Assert.Equal(53256, p.ModelValue);
            Assert.True(p.SensorSetAvailable && p.Sensor2AlarmAviable && p.IsAlarmDelay24H);
        }

        [Fact]
        public void TimeZonesParseAndConvert()
        {
            var p = new USBParameters();
            // The sign goes with the hour and the minute part stays positive, so -03:30 is stored
            // as -3 and 30.
            p.TimeZoneHour = p.timeZoneSectionHour("UTC-03:30");
            p.TimeZoneMintue = p.timeZoneSectionMin("UTC-03:30");
            p.TimingStart = new DateTime(2024, 3, 1, 9, 0, 0);

            Assert.Equal(-3, p.TimeZoneHour);
            Assert.Equal(30, p.TimeZoneMintue);
            Assert.Equal("UTC-03:30", p.TimeZoneDesc);
            Assert.Contains(p.TimeZoneDesc, p.TimeZoneCollection);
            // Local 09:00 at UTC-03:30 is 12:30 universal time.
            Assert.Equal(new DateTime(2024, 3, 1, 12, 30, 0), p.TimingStartUniversal);
            // Mode 0 turns a description into its offset in minutes: 5·60 + 45 = 345. Mode 1 turns
            // the number back into the description.
            Assert.Equal("345", p.GetTimeZoneValueOrDSC(0, "UTC+05:45"));
            Assert.Equal("UTC+05:45", p.GetTimeZoneValueOrDSC(1, "345"));

            DateTime local;
            // +08:00 is 480 minutes, and 12:30 plus eight hours gives 20:30.
            p.UTCToLocalTime(Convert.ToInt32(p.GetTimeZoneValueOrDSC(0, "UTC+08:00")), p.TimingStartUniversal, out local);
            Assert.Equal(new DateTime(2024, 3, 1, 20, 30, 0), local);
        }

        [Fact]
        public void SerialNumbersAreTenLettersOrDigits()
        {
            var p = new USBParameters();

            Assert.True(p.SetSerialNum("AB12345678"));
            // "12345" is too short and "1234-567890" contains a hyphen. A refused value leaves the
            // earlier serial in place.
            Assert.False(p.SetSerialNum("12345"));
            Assert.False(p.SetSerialNum("1234-567890"));
            Assert.Equal("AB12345678", p.SerialNum);
        }

        [Fact]
        public void AlarmLimitsThatContradictAreRefusedWithAMessage()
        {
            var p = new USBParameters();
            using (var dialogs = new Dialogs())
            {
                // The arguments are the upper limits, the lower limits and how many of each are in
                // use. Three rising highs above two falling lows pass and show no message.
                Assert.True(p.AlarmLegitimacyTemp(new[] { 30f, 35f, 40f }, new[] { 2f, 0f }, 3, 2));
                Assert.Empty(dialogs.Texts);

                // These three are refused because the upper 5 is below the lower 8, the second
                // high 25 is below 30, and the second low 4 is above 2.
                Assert.False(p.AlarmLegitimacyTemp(new[] { 5f, 0f, 0f }, new[] { 8f, 0f }, 1, 1));
                Assert.False(p.AlarmLegitimacyTemp(new[] { 30f, 25f, 0f }, new[] { 2f, 0f }, 2, 1));
                Assert.False(p.AlarmLegitimacyTemp(new[] { 30f, 0f, 0f }, new[] { 2f, 4f }, 1, 2));
                // Humidity passes with 80 over 20. It fails when the upper limit is 120 or when
                // the upper limit is below the lower one.
                Assert.True(p.AlarmLegitimacyHumi(80f, 20f));
                Assert.False(p.AlarmLegitimacyHumi(120f, 20f));
                Assert.False(p.AlarmLegitimacyHumi(20f, 30f));

                // One message appears per refused call, in call order. The last humidity refusal
                // reuses the upper-below-lower message of the first temperature refusal.
                Assert.Equal(new[] { T._("报警上限必须高于报警下限"), T._("高温报警值必须逐级升高"), T._("低温报警值必须逐级降低"),
                    T._("湿度报警值必须在 0 到 100 之间"), T._("报警上限必须高于报警下限") }, dialogs.Texts);
            }
        }
    }
}
