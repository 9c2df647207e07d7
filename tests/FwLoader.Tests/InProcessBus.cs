/*
 * An ILivePacketDeviceWrapper for tests that needs no network. Each communicator it opens passes
 * every sent frame to one shared BusSimulator and queues the reply, so ReceivePacket returns the
 * replies in the order they were sent. Files that the simulator delivers are kept in Burned by
 * target name.
 */
using System.Collections.Generic;
using EcatBus;
using FwLoaderCore.PCap;
using PcapDotNet.Core;
using PcapDotNet.Packets;

namespace FwLoader.Tests
{
    /// <summary>
    /// The bus stand-in behind an adapter of the test's: each frame sent is answered in-process.
    /// </summary>
    internal class InProcessBus : ILivePacketDeviceWrapper
    {
        private readonly BusSimulator _simulator;

        public InProcessBus(params SimulatedSlave[] slaves)
        {
            Slaves = slaves;
            // The file name is dropped, and a later file for the same target replaces the earlier
            // one. Burned is set by its initializer before the constructor body runs, so it
            // already exists when this callback is called.
            _simulator = new BusSimulator(slaves, (target, name, data) => Burned[target] = data);
        }

        public SimulatedSlave[] Slaves { get; }

        /// <summary>
        /// Keys are target names such as "slave0" or "slave1_slot1".
        /// </summary>
        public Dictionary<string, byte[]> Burned { get; } = new Dictionary<string, byte[]>();

        public string Name => "in-process";

        /// <summary>
        /// readTimeout is ignored. Each Open gives a communicator with its own empty queue, but all
        /// of them share one simulator, so slave state lasts across opens.
        /// </summary>
        public IPacketCommunicatorWrapper Open(int readTimeout)
        {
            return new Communicator(_simulator);
        }

        private class Communicator : IPacketCommunicatorWrapper
        {
            private readonly BusSimulator _simulator;
            private readonly Queue<Packet> _received = new Queue<Packet>();

            public Communicator(BusSimulator simulator)
            {
                _simulator = simulator;
            }

            public void Send(Packet pkt)
            {
                // The answer is computed synchronously. When there is no reply nothing is queued,
                // and the next receive reports a timeout.
                var reply = _simulator.Answer(pkt.Buffer);
                if (reply != null)
                    _received.Enqueue(new Packet(reply));
            }

            public PacketCommunicatorReceiveResult ReceivePacket(out Packet packet)
            {
                // An empty queue gives Timeout at once, without waiting.
                packet = _received.Count > 0 ? _received.Dequeue() : null;
                return packet != null ? PacketCommunicatorReceiveResult.Ok : PacketCommunicatorReceiveResult.Timeout;
            }

            /// <summary>
            /// The simulator is shared, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
