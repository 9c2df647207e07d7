// Stand-in for the EtherCAT bus (a device, not rebuilt): answers the master's frames on one adapter
// as the slaves of a bus file, and writes each firmware burned over FoE into an output folder.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SharpPcap;
using SharpPcap.LibPcap;

namespace EcatBus
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: EcatBus.exe ADAPTER BUS.xml OUTPUT_FOLDER");
                return 2;
            }

            var output = Directory.CreateDirectory(args[2]).FullName;
            var simulator = new BusSimulator(SimulatedSlave.LoadBus(args[1]), (target, name, data) =>
            {
                var fileName = Path.Combine(output, target + ".bin");
                File.WriteAllBytes(fileName, data);
                Console.WriteLine($"{target}: {name}, {data.Length} bytes -> {fileName}");
            });

            var device = LibPcapLiveDeviceList.New().First(d => d.Name == args[0]);
            device.Open(new DeviceConfiguration { Mode = DeviceModes.Promiscuous | DeviceModes.MaxResponsiveness, ReadTimeout = 10 });
            device.OnPacketArrival += (sender, capture) =>
            {
                var reply = simulator.Answer(capture.Data.ToArray());
                if (reply != null)
                    device.SendPacket(reply);
            };
            device.StartCapture();
            Console.WriteLine($"EtherCAT bus stand-in on {args[0]}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
