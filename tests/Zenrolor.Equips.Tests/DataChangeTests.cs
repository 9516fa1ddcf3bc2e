/*
 * Tests that constructing DataChange reads DataChanging.xml from the configuration folder and
 * hooks its checks into device reads. A Changing entry names a DataChanging subclass by file and
 * class, and a Changed entry with the same key names the DataChanged object it is built with.
 * Check records the reading of Press.B1.D1 and passes the event to its saver, which records it
 * too. The static fields hold what each saw and are reset for every test.
 */
using System;
using System.IO;
using Xunit;

namespace Zenrolor.Equips.Tests
{
    public class DataChangeTests
    {
        static object seen, saved;

        public class Check : DataChanging
        {
            public Check(DataChanged changed) : base(changed)
            {
            }

            public override void DoRead(object sender, ReadEventArgs e)
            {
                seen = e.Data["Press.B1.D1"];
                DataChanged.DoSave(sender, e);
            }
        }

        public class Saver : DataChanged
        {
            public void DoSave(object sender, ReadEventArgs e)
            {
                saved = e.Data["Press.B1.D1"];
            }
        }

        public DataChangeTests()
        {
            Host.Start();
            seen = saved = null;
        }

        [Fact]
        public void DataChangingXmlHooksTheCheckThatHandsTheReadingToItsSaver()
        {
            string folder = Path.GetDirectoryName(Host.Load(Host.Device("Press", Host.Block)));
            // The test assembly's path is written relative to the configuration folder.
            string file = new Uri(folder + "/").MakeRelativeUri(new Uri(typeof(Check).Assembly.Location)).ToString();
            File.WriteAllText(Path.Combine(folder, "DataChanging.xml"), "<DataChanging>"
                + "<Changing key=\"K\" file=\"" + file + "\" class=\"" + typeof(Check).FullName + "\"/>"
                + "<Changed key=\"K\" file=\"" + file + "\" class=\"" + typeof(Saver).FullName + "\"/></DataChanging>");
            new DataChange();
            Factory.Instance.AllOpen();
            Factory.Instance.Read();
            // Both the check and its saver received the same reading, 1.
            Assert.Equal(1, seen);
            Assert.Equal(1, saved);
        }

        [Fact]
        public void WithoutDataChangingXmlNothingIsHooked()
        {
            Host.Load(Host.Device("Press", Host.Block));
            new DataChange();
            Factory.Instance.AllOpen();
            Factory.Instance.Read();
            // Without DataChanging.xml no check runs, so seen stays null after a read.
            Assert.Null(seen);
        }
    }
}
