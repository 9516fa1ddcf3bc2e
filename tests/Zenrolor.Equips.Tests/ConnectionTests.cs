/*
 * Tests Factory.Instance.SetConfig and GetConfig for connection settings, answering each
 * ConnTypeForm through a Host.WhenOpen handler. SetConfig receives plug-in "Sim", a connection
 * name and the current connection. The tests show it edits the given object when its Name matches,
 * builds a new Default connection otherwise, and on Cancel returns what it was given, unchanged or
 * null. GetConfig builds the type named by a Connection node's mode and falls back to the base
 * ConnType for an unknown mode.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using Zenrolor.Equips.Connection;
using DefaultConn = Zenrolor.Equips.Connection.Default.ConnType;

namespace Zenrolor.Equips.Tests
{
    public class ConnectionTests
    {
        public ConnectionTests()
        {
            Host.Start();
        }

        /// <summary>Answers the connection dialog: sets the IP, then clicks OK or Cancel.</summary>
        static ConnType SetConfig(string connName, ConnType connType, bool ok)
        {
            // The handler runs while the dialog is open: it sets the IP on whatever object the
            // grid shows, then clicks OK or Cancel.
            using (Host.WhenOpen(f => f is ConnTypeForm, f =>
            {
                ((DefaultConn)f.Controls.OfType<PropertyGrid>().First().SelectedObject).IP = "10.0.0.9";
                (ok ? f.AcceptButton : f.CancelButton).PerformClick();
            }))
            {
                return Factory.Instance.SetConfig("Sim", connName, connType);
            }
        }

        [Fact]
        public void SetConfigEditsTheConnectionOfThatNameAndCancelLeavesItAsItWas()
        {
            DefaultConn own = new DefaultConn { IP = "127.0.0.1" };
            Assert.Same(own, SetConfig("Default", own, false));
            Assert.Equal("127.0.0.1", own.IP);
            Assert.Same(own, SetConfig("Default", own, true));
            Assert.Equal("10.0.0.9", own.IP);
        }

        [Fact]
        public void SetConfigMakesANewConnectionForAnotherName()
        {
            ConnType other = new ConnType { Name = "Serial" };
            // Since the Name differs, a new Default connection is returned carrying the entered
            // IP, and the object passed in keeps its own Name.
            DefaultConn made = Assert.IsType<DefaultConn>(SetConfig("Default", other, true));
            Assert.Equal("Default", made.Name);
            Assert.Equal("10.0.0.9", made.IP);
            Assert.Equal("Serial", other.Name);
            // Cancelling with no connection returns null.
            Assert.Null(SetConfig("Default", null, false));
        }

        [Fact]
        public void SetConfigCarriesTheSettingsOverToTheNewConnection()
        {
            using (Host.WhenOpen(f => f is ConnTypeForm, f => f.AcceptButton.PerformClick()))
            {
                DefaultConn old = new DefaultConn { Name = "Old", IP = "127.0.0.3" };
                // The two-argument call copies the IP from an old connection whose Name is "Old"
                // into the new Default one, since the handler changes nothing.
                Assert.Equal("127.0.0.3", ((DefaultConn)Factory.Instance.SetConfig("Default", old)).IP);
            }
        }

        [Fact]
        public void GetConfigMakesTheConnectionThatTheModeNames()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Main><Connection mode=\"Default\"><IP value=\"127.0.0.4\"/></Connection><Connection mode=\"Serial\"/></Main>");
            Assert.Equal("127.0.0.4", Assert.IsType<DefaultConn>(Factory.Instance.GetConfig(doc.DocumentElement.FirstChild)).IP);
            ConnType serial = Factory.Instance.GetConfig(doc.DocumentElement.LastChild);
            // "Serial" has no class of its own, so exactly the base type comes back, keeping the
            // mode as its Name.
            Assert.Equal(typeof(ConnType), serial.GetType());
            Assert.Equal("Serial", serial.Name);
        }
    }
}
