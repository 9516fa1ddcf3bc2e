/*
 * Exercises the shared Factory.Instance end to end through config files that Host writes and
 * loads. The tests cover building devices and numbered copies, reading from the simulated plug-in,
 * timed reading, evaluating methods on read values, and saving configs back. Each test begins by
 * loading its own file into the singleton.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;
using Zenrolor.Equips.BaseInfo;
using Zenrolor.Equips.SetConfig;

namespace Zenrolor.Equips.Tests
{
    public class FactoryTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs every time, and Host.Start
        /// returns at once after its first call.
        /// </summary>
        public FactoryTests()
        {
            Host.Start();
        }

        const string Block = Host.Block;

        [Fact]
        public void ConfigFileMakesDevicesOfThePlugInAndNumberedCopies()
        {
            int changed = 0;
            EventHandler onChanged = (s, e) => changed++;
            // The handler is removed in finally because Factory.Instance is shared by all tests
            // and would otherwise keep counting in later ones.
            Factory.Instance.OnConfigChanged += onChanged;
            try
            {
                // With isEnableGroup set, groupRange "1..2" turns the one "Line" entry into the
                // devices Line1 and Line2, while AllConfigEquip keeps the entries as written.
                Host.Load(Host.Device("Press", Block), Host.Device("Line", Block, " isEnableGroup=\"True\" groupRange=\"1..2\""));
            }
            finally
            {
                Factory.Instance.OnConfigChanged -= onChanged;
            }
            // Loading one file raises OnConfigChanged exactly once.
            Assert.Equal(1, changed);
            Assert.Equal(new[] { "Line1", "Line2", "Press" }, Factory.Instance.AllEquips.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "Line", "Press" }, Factory.Instance.AllConfigEquip.Keys.OrderBy(k => k));
            BaseEquip press = Factory.Instance.Get("Press");
            // The expected type name contains the Brand and Model values given in Host.Device.
            Assert.Equal("Zenrolor.Equip.Sim.M1.Default.Equip", press.GetType().FullName);
            Assert.Equal("127.0.0.1", ((Connection.Default.ConnType)press.Main.ConnType).IP);
            BaseEquip line2 = Factory.Instance.Get("Line2");
            Assert.IsType(press.GetType(), line2);
            // Each group points back to its own copy, and key names use the copy's name rather
            // than the config entry's name.
            Assert.Same(line2, line2.Group["B1"].Equip);
            Assert.Equal("Line2.B1.D2", line2.Group["B1"].Data["D2"].KeyName);
            // Before any read, readEventArgs.Data already holds one null entry per variable of
            // every device, copies included.
            Assert.Equal(new[] { "Line1.B1.D1", "Line1.B1.D2", "Line2.B1.D1", "Line2.B1.D2", "Press.B1.D1", "Press.B1.D2" },
                Factory.Instance.readEventArgs.Data.Keys.OrderBy(k => k));
            Assert.All(Factory.Instance.readEventArgs.Data.Values, Assert.Null);
        }

        [Fact]
        public void ReadCutsEachVariableOutOfItsBlock()
        {
            // B2 sits on block 2 with isautoread False, so a plain Read skips it and only ReadAll
            // fills it.
            Host.Load(Host.Device("Press", Block + "<Group name=\"B2\" start=\"0\" block=\"2\" len=\"1\" isautoread=\"False\"><Data><Data name=\"D3\" start=\"0\" len=\"1\"/></Data></Group>"));
            BaseEquip press = Factory.Instance.Get("Press");
            int raised = 0;
            press.EquipReadData += (s, e) => raised++;
            Factory.Instance.AllOpen();
            // This writes 7 and 8 into block 1 from offset 1, exactly where D2 (start 1, len 2)
            // sits.
            press.Write(1, 1, new object[] { 7, 8 });
            Factory.Instance.Read();
            // The dictionary is fetched once, yet later asserts see new values in it, so reads
            // update it in place rather than replacing it.
            var data = Factory.Instance.readEventArgs.Data;
            Assert.Equal(1, data["Press.B1.D1"]);
            Assert.Equal(new object[] { 7, 8 }, data["Press.B1.D2"]);
            Assert.Null(data["Press.B2.D3"]);
            Factory.Instance.ReadAll();
            Assert.Equal(2, data["Press.B1.D1"]);
            Assert.Equal(1, data["Press.B2.D3"]);
            // Each of the two passes raises EquipReadData once on the device.
            Assert.Equal(2, raised);
            // LastBeforeMathValue holds D1's latest reading as an array of its single unit.
            Assert.Equal(new object[] { 2 }, press.Group["B1"].Data["D1"].LastBeforeMathValue);

            Factory.Instance.AllClose();
            // After AllClose, a Read changes nothing, so D1 keeps the value from ReadAll.
            Factory.Instance.Read();
            Assert.Equal(2, data["Press.B1.D1"]);
        }

        [Fact]
        public void VariableOutsideItsBlockGoesOutThroughOnExcept()
        {
            // The group is 2 units long, but D1 covers units 1 and 2 (start 1, len 2), which runs
            // one unit past its end.
            Host.Load(Host.Device("Press", "<Group name=\"B1\" start=\"0\" block=\"1\" len=\"2\"><Data><Data name=\"D1\" start=\"1\" len=\"2\"/></Data></Group>"));
            Exception error = null;
            int raised = 0;
            Factory.Instance.SetAllExceptEvent((s, ex) => error = ex);
            Factory.Instance.SetAllReadDataEvent((s, e) => raised++);
            Factory.Instance.AllOpen();
            // The failure arrives through the handler set by SetAllExceptEvent instead of being
            // thrown, and no read event follows it.
            Factory.Instance.Read();
            Assert.IsAssignableFrom<ArgumentException>(error);
            Assert.Equal(0, raised);
        }

        [Fact]
        public void StartReadsEveryIntervalUntilStopped()
        {
            Host.Load(Host.Device("Press", Block));
            int raised = 0;
            Factory.Instance.SetAllReadDataEvent((s, e) => Interlocked.Increment(ref raised));
            Factory.Instance.AllOpen();
            Factory.Instance.AllReadStart();
            // This waits at most 5 seconds for three timed reads, so a slow run fails the assert
            // instead of hanging.
            SpinWait.SpinUntil(() => raised >= 3, 5000);
            Factory.Instance.AllReadStop();
            int stopped = raised;
            Assert.True(stopped >= 3);
            // A read already under way at the stop may still finish, so one extra event is
            // allowed.
            Thread.Sleep(200);
            Assert.InRange(raised, stopped, stopped + 1);
        }

        [Fact]
        public void MethodTakesItsParameterFromALiveReading()
        {
            // D2 names D1 by its full key, while D4 names Time by its bare name within the same
            // group.
            Host.Load(Host.Device("Press", "<Group name=\"B1\" start=\"0\" block=\"1\" len=\"3\"><Data>"
                + "<Data name=\"D1\" start=\"0\" len=\"1\" runname=\"speed\"/>"
                + "<Data name=\"D2\" start=\"1\" len=\"1\" runname=\"out\" method=\"Times(Press.B1.D1)\"/>"
                + "<Data name=\"D3\" start=\"1\" len=\"2\" runname=\"total\" method=\"Sum()\"/>"
                + "<Data name=\"Time\" start=\"0\" len=\"1\"/><Data name=\"D4\" start=\"1\" len=\"1\" runname=\"t4\" method=\"Times(Time)\"/></Data></Group>"));
            BaseEquip press = Factory.Instance.Get("Press");
            Factory.Instance.AllOpen();
            // Units 0 to 2 become 5, 3 and 4: D1 and Time read 5, D2 and D4 read 3, and D3 reads
            // {3, 4}.
            press.Write(1, 0, new object[] { 5, 3, 4 });
            Factory.Instance.Read();
            // 3 × 5 = 15 and 3 + 4 = 7, and the results come back as double.
            Assert.Equal(15d, Factory.Instance.readEventArgs.Data["Press.B1.D2"]);
            Assert.Equal(7d, Factory.Instance.readEventArgs.Data["Press.B1.D3"]);
            Assert.Equal(15d, Factory.Instance.readEventArgs.Data["Press.B1.D4"]);

            press.Write(1, 0, new object[] { 6 });
            Factory.Instance.Read();
            // The method of the variable whose runname is "out" runs on the given 3 with the live
            // D1 of 6, giving 3 × 6 = 18.
            Assert.Equal(18d, Factory.Instance.getDataAfterMethod(new object[] { 3 }, "out"));
        }

        [Fact]
        public void SaveConfigWritesWhatReadConfigReadsBack()
        {
            // Every field differs from the Host defaults, including a text block "DB5" and a
            // colon-form groupRange, so any lost attribute shows after the round trip.
            string file = Host.Load(Host.Device("Line", "<Group name=\"B1\" remark=\"块\" start=\"2\" block=\"DB5\" len=\"4\" isautoread=\"False\" access=\"Read\"><Data>"
                + "<Data name=\"D1\" remark=\"速度\" start=\"1\" len=\"2\" runname=\"speed\" max=\"10\" subtractor=\"1\" method=\"Times(2)\" issave=\"True\"/></Data></Group>",
                " isEnableGroup=\"True\" groupRange=\"1:3\""));
            ConfigEquipFactory factory = new ConfigEquipFactory(file, "Line");
            factory.ReadConfig();
            factory.SaveConfig();
            // A fresh factory reads the saved file from scratch, so the asserts check what
            // SaveConfig wrote.
            factory = new ConfigEquipFactory(file, "Line");
            factory.ReadConfig();

            ConfigEquip line = factory.AllEquips["Line"];
            Assert.True(line.IsEnableGroup);
            Assert.Equal("1:3", line.GroupRange);
            Assert.Equal("Sim", line.Main.Brand);
            Assert.Equal(50, line.Main.ReadHz);
            Assert.Equal(2, line.Main.UnitLen);
            Assert.Equal("127.0.0.1", Assert.IsType<Connection.Default.ConnType>(line.Main.ConnType).IP);
            Group group = line.Group["B1"];
            // Access comes back as System.IO.FileAccess and IsAutoRead as bool.
            Assert.Equal(new object[] { "块", 2, "DB5", 4, false, System.IO.FileAccess.Read },
                new object[] { group.Remark, group.Start, group.Block, group.Len, group.IsAutoRead, group.Access });
            Data data = group.Data["D1"];
            // Max, Subtractor and Method stay as text, while KeyName joins the device, group and
            // variable names.
            Assert.Equal(new object[] { "速度", 1, 2, "speed", "10", "1", "Times(2)", true, "Line.B1.D1" },
                new object[] { data.Remark, data.Start, data.Len, data.RunName, data.Max, data.Subtractor, data.Method, data.IsSave, data.KeyName });

            group.Remark = null;
            // With Remark null, SaveConfig throws, and the reread file still holds the earlier
            // remark.
            Assert.Throws<NullReferenceException>(() => factory.SaveConfig());
            factory = new ConfigEquipFactory(file, "Line");
            factory.ReadConfig();
            Assert.Equal("块", factory.AllEquips["Line"].Group["B1"].Remark);
        }
    }
}
