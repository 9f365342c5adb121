using System;
using System.ComponentModel;
using System.IO;
using PrisaDex.NdiGroupEditor;
using Xunit;

namespace FrontEnd.Tests
{
    public class NdiGroupEditorTests
    {
        static NdiGroupEditorTests()
        {
            // Constants reads AllUsersProfile once: the JSON config goes to a scratch folder.
            Environment.SetEnvironmentVariable("AllUsersProfile", Path.Combine(Path.GetTempPath(), "ndi-group-editor-tests"));
        }

        /// <summary>Empties the NDI registry keys and removes the JSON config.</summary>
        private static void Reset()
        {
            foreach (var pair in new[] { Constants.GROUPS, Constants.NETWORKS, Constants.TCP_SEND, Constants.TCP_REC, Constants.UNI_SEND, Constants.UNI_REC, Constants.MULTI_SEND, Constants.MULTI_REC })
            {
                foreach (var name in pair.Key.GetValueNames())
                {
                    pair.Key.DeleteValue(name);
                }
            }
            File.Delete(Constants.NET_CONFIG_PATH);
        }

        [Fact]
        public void GroupsComeBackFromTheFileAndFromTheRegistryAlone()
        {
            Reset();
            File.WriteAllText(Constants.NET_CONFIG_PATH, "{\"ndi\":{\"rudp\":{\"recv\":{\"enable\":true}}}}");
            var config = NdiConfig.Load();
            config.ndi.groups.send = "Public," + new GroupModel("St,udio", "", GroupType.Output).Name + ",";
            config.ndi.groups.recv = "Public,";
            config.Save(false);
            Assert.Equal("Public,Studio,", NdiConfig.Load().ndi.groups.send);
            // Keys under "ndi" that the program does not know are kept.
            Assert.Contains("rudp", File.ReadAllText(Constants.NET_CONFIG_PATH));

            File.Delete(Constants.NET_CONFIG_PATH);
            var fromRegistry = NdiConfig.Load();
            Assert.Equal("Public,Studio,", fromRegistry.ndi.groups.send);
            Assert.Equal("Public,", fromRegistry.ndi.groups.recv);
        }

        [Fact]
        public void MulticastMaskReachesTheStoresOnlyWhileEnabled()
        {
            Reset();
            var config = NdiConfig.Load();
            config.ndi.multicast.send.enable = true;
            config.ndi.multicast.send.ttl = 32;
            config.ndi.multicast.send.netmask = "255.255.255.0";
            config.Save(true);
            File.Delete(Constants.NET_CONFIG_PATH);
            var loaded = NdiConfig.Load();
            Assert.True(loaded.ndi.multicast.send.enable);
            Assert.Equal(32, loaded.ndi.multicast.send.ttl);
            Assert.Equal("255.255.255.0", loaded.ndi.multicast.send.netmask);

            // Switched off, the edited mask is dropped for the stored one; the TTL is always kept.
            loaded.ndi.multicast.send.enable = false;
            loaded.ndi.multicast.send.ttl = 5;
            loaded.ndi.multicast.send.netmask = "255.0.0.0";
            loaded.Save(false);
            var off = NdiConfig.Load();
            Assert.False(off.ndi.multicast.send.enable);
            Assert.Equal(5, off.ndi.multicast.send.ttl);
            Assert.Equal("255.255.255.0", off.ndi.multicast.send.netmask);
        }

        [Fact]
        public void MulticastIsValidOnceEveryFieldPassesItsCheck()
        {
            var model = new MulticastModel(true, "239.255.0.0", "255.255.0.0", "256");
            IDataErrorInfo info = model;
            Assert.Null(info["NetPrefix"]);
            Assert.Null(info["NetMask"]);
            Assert.NotNull(info["TTL"]);
            Assert.False(model.IsValid);
            model.TTL = "255";
            Assert.Null(info["TTL"]);
            Assert.True(model.IsValid);
        }

        [Fact]
        public void SecureSourceKeepsItsEncodedAddressThroughCloneAndSave()
        {
            Reset();
            var source = new NetworkModel("127.0.0.1", "Cam", "Chan 2", NetworkDeviceType.SonyCamera, true, NetworkModel.CryptoUrl + "AAAA");
            Assert.Equal("NDI-HX-SONY-PTZ-V1://127.0.0.1", source.DeviceIp);

            // A cancelled edit puts the clone back.
            var restored = (NetworkModel)source.Clone();
            Assert.True(restored.UseSecureConnection);
            Assert.Equal(NetworkModel.CryptoUrl + "AAAA", restored.EncodedDeviceIp);

            var config = NdiConfig.Load();
            config.ndi.networks.ips = restored.Ip + ",";
            config.Save(false);
            Assert.Equal("127.0.0.1,", NdiConfig.Load().ndi.networks.ips);

            // Only the Sony camera keeps a secure login.
            restored.DeviceIndex = (int)NetworkDeviceType.NDISource;
            Assert.False(restored.UseSecureConnection);
            Assert.Equal("127.0.0.1", restored.DeviceIp);
        }

        [Fact]
        public void BrokenFileFallsBackToTheRegistry()
        {
            Reset();
            var config = NdiConfig.Load();
            config.ndi.groups.send = "Studio,";
            config.Save(false);
            File.WriteAllText(Constants.NET_CONFIG_PATH, "{\"ndi\":{\"groups\":");
            Assert.Equal("Studio,", NdiConfig.Load().ndi.groups.send);
        }

        [Fact]
        public void AddressChecksRefuseWhatIsNoAddress()
        {
            IDataErrorInfo multicast = new MulticastModel(true, "239.255.x.0", "255.255", "-1");
            Assert.NotNull(multicast["NetPrefix"]);
            Assert.NotNull(multicast["NetMask"]);
            Assert.NotNull(multicast["TTL"]);
            // A fifth part, or a part over 255, makes no address either.
            IDataErrorInfo typo = new MulticastModel(true, "239.255.0.0.1", "255.255.256.0", "1");
            Assert.NotNull(typo["NetPrefix"]);
            Assert.NotNull(typo["NetMask"]);

            var source = new NetworkModel("cam one", null, null, NetworkDeviceType.NDISource);
            IDataErrorInfo info = source;
            Assert.NotNull(info["Ip"]);
            Assert.False(source.IsValid);
            source.Ip = "http://cam.example.com";
            Assert.Null(info["Ip"]);
            Assert.True(source.IsValid);
        }
    }
}
