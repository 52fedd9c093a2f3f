/*
 * Checks the program's start and its shared windows: the login view on launch, a server alert and
 * a pop message, the confirm dialog, a request round trip with and without gzip, and the shipped
 * mapping data. The network tests point NetWork.WebHost at the test server and push a reply before
 * posting, so the reply's content, not the module posted, decides what appears.
 */
using System.Linq;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The program's start, the common windows and the network path to the server stand-in.
    public class StartTests : GameRun
    {
        [Fact]
        public void StartOpensTheLoginViewWithItsLabels()
        {
            Assert.True(Shows("[LoginView(Clone)] LoginViewCtrl"));
            Assert.True(Shows("VersionLabel: "));
            // gameclient is logged once per start of the login scene; the alert test expects it to
            // reach 2.
            Assert.Equal(1, Count("gameclient"));
        }

        [Fact]
        public void ServerAlertShowsAnAlertWhoseOkRunsItsCallback()
        {
            NetWork.WebHost = server.Address;
            // The heartbeat's reply carries 886 with the alert text.
            server.Push(1111, "[886, \"服务器维护\", 0, 1]");
            NetWork.Post(Modules.HeartBeatModule, new JArray());
            Assert.True(WaitFor(() => Shows("服务器维护")));

            Click("OK");
            Assert.True(WaitFor(() => Count("gameclient") == 2), "OK runs Relogin: the login scene starts again");
            Assert.False(Shows("服务器维护"));
        }

        [Fact]
        public void ServerPopMessageAppearsAndGoes()
        {
            NetWork.WebHost = server.Address;
            server.Push(1111, "[887, \"金币不足\", 0]");
            NetWork.Post(Modules.HeartBeatModule, new JArray());
            Assert.True(WaitFor(() => Shows("金币不足")));
            // The pop message goes away by itself within 10 seconds, with no click.
            Assert.True(WaitFor(() => !Shows("金币不足"), 10));
        }

        [Fact]
        public void ConfirmCancelRunsTheCancelCallbackOnly()
        {
            bool ok = false, cancel = false;
            ConfirmCtrl.Show("确定吗？", () => ok = true, () => cancel = true);
            Wait(1);
            Assert.True(Shows("确定吗？"));
            Click("CancelButton");
            // Checked right after the click with no wait, so the cancel callback has to have run
            // during the click.
            Assert.True(cancel);
            Assert.False(ok);
            Assert.False(Shows("确定吗？"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PackedRequestReachesTheServerAndItsReplyTheModulesNotify(bool gzip)
        {
            NetWork.WebHost = server.Address;
            NetWork.IsWithGZip = gzip;
            JObject echo = null;
            Messenger.AddListener<JObject>(NotifyTypes.GetMenuOpenInfoEcho, obj => echo = obj);
            NetWork.Post(Modules.GetMenuOpenInfo, new JArray("a", 2));
            Assert.True(WaitFor(() => echo != null));
            // The echo's moduleId must match the module that was posted.
            Assert.Equal(Modules.GetMenuOpenInfo.module, (int)echo["moduleId"]);
            // The log marks the request with gzip only when it is set, followed by the packed
            // arguments "a",2.
            Assert.Equal(1, Count("/new 1010 " + (gzip ? "gzip " : "") + "\"a\",2"));
        }

        [Fact]
        public void MappingReadsTheShippedData()
        {
            var icon = Mapping.GetMapping(Mapping.XmlFile.Mapping, "ratedbattleicon/icon", "1");
            Assert.False(string.IsNullOrEmpty(icon.Attributes["spriteName"].Value));
            var quality = Singleton<QualityMapping>.It.GetList();
            Assert.NotEmpty(quality);
            // Get by id returns the same object the list holds.
            Assert.Same(quality[0], Singleton<QualityMapping>.It.Get(quality[0].id));
        }
    }
}
