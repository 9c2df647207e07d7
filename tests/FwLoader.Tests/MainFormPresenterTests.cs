/*
 * These tests give MainFormPresenter a fake view, an adapter list the test fills, in-memory
 * catalogue files and recorded dialogs. The constructor stores a "repos" list that points at a
 * catalogue with a CPU module, a sub-module, a power module and a terminator. One test checks the
 * start-up messages when there is no adapter or no catalogue. The other raises MasterChanged and
 * Scan on the view and checks the module controls passed to SetModules. Each _presenter() call
 * builds a new finder and new factories, so changes to _files and _adapters made before the call
 * take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EcatBus;
using FwLoader.Presentation;
using FwLoader.Presentation.ChooseFileControl;
using FwLoader.Presentation.ModuleControl;
using FwLoader.Services.FirmwareRepoFinder;
using FwLoader.Services.FirmwareRepository;
using FwLoader.View;
using FwLoader.View.ModuleControlView;
using FwLoaderCore;
using FwLoaderCore.ECat.Slave;
using FwLoaderCore.ECat.Slave.EEPROM;
using FwLoaderCore.PCap;
using FwLoaderCore.RalsatoBus;
using Xunit;
using ZENRIVAN.Tools.Time;

namespace FwLoader.Tests
{
    /// <summary>
    /// MainFormPresenter joined as the program joins it, with a view and adapters of the test's.
    /// </summary>
    public class MainFormPresenterTests
    {
        private readonly MemoryFiles _files = new MemoryFiles();
        private readonly RecordingDialogs _dialogs = new RecordingDialogs();
        private readonly FakeView _view = new FakeView();
        /// <summary>
        /// AdapterList keeps a reference to this list, so the presenter sees the adapters added
        /// before Run.
        /// </summary>
        private readonly List<ILivePacketDeviceWrapper> _adapters = new List<ILivePacketDeviceWrapper>();

        public MainFormPresenterTests()
        {
            ThreadService.TimeService = new TimeService();
            _files.Add("repos", "firmwares.xml");
            _files.Add("firmwares.xml", @"<firmwares>
  <module><id>00000101</id><description>CPU</description><HasSubModules>true</HasSubModules><mc>cpu.bin</mc></module>
  <module><id>00000201</id><description>Sub AI</description><mc>cpu.bin</mc></module>
  <module><id>00004001</id><description>Power</description></module>
  <module><id>00008001</id><description>Terminator</description></module>
</firmwares>");
            // Both CPU and Sub AI name cpu.bin. FirmwareRepoTests expects a catalogue whose mc
            // file is missing to be rejected, so this file has to exist.
            _files["cpu.bin"] = new byte[] { 1 };
        }

        private MainFormPresenter _presenter()
        {
            var slavesFactory = new EthercatSlavesFactory(new CommunicatorsFactory(), new EepromInterfacesFactory());
            return new MainFormPresenter(_view, new AdapterList(_adapters), new EcatBusHandlerFactory(slavesFactory), _dialogs,
                new FirmwareRepoFinder(_files, new FirmwareRepoFactory(_files), _dialogs), new ModuleControlFactory(),
                new SlaveControlPresenterFactory(_files, new ChooseFileControlPresenterFactory(_dialogs)));
        }

        [Fact]
        public void RunWithoutCatalogueOrAdapterShowsItsMessageAndNoWindow()
        {
            // The adapter list is still empty here, so the last message is the one about having no
            // network adapter.
            _presenter().Run();
            Assert.Equal("В системе не найдено ни одного сетевого адаптера. Установите сетевой адаптер и запустите программу снова.", _dialogs.Messages.Last());

            // Clearing the files removes both "repos" and the catalogue. FileToOpen is null, so
            // the open-file dialog the finder falls back to is cancelled.
            _files.Clear();
            // The bus is empty; it only makes an adapter present.
            _adapters.Add(new InProcessBus());
            _presenter().Run();
            Assert.Equal("Репозиторий прошивок не найден", _dialogs.Messages.Last());
            // Masters is set only by Show, so null means the main window was never shown.
            Assert.Null(_view.Masters);
        }

        [Fact]
        public void ScanHandsTheViewOneControlPerModuleAndSubModule()
        {
            var cpuModule = new SimulatedSlave(0x101, 1001) { Cpu = new SimulatedCpu { ProductId = 0x101, FwVersion = 0x01000000, SerialNum = 5001 } };
            // Both sub-modules have product 0x201, in slots 0 and 1. The view shows them with Slot
            // "1" and "2".
            cpuModule.SubModules[0] = new SimulatedCpu { ProductId = 0x201, FwVersion = 2, SerialNum = 6001 };
            cpuModule.SubModules[1] = new SimulatedCpu { ProductId = 0x201, FwVersion = 3, SerialNum = 6002 };
            _adapters.Add(new InProcessBus());
            // The first adapter has an empty bus, and the second has the CPU module, a power
            // module, a terminator and a product the catalogue does not list.
            _adapters.Add(new InProcessBus(cpuModule, new SimulatedSlave(0x4001, 1002), new SimulatedSlave(0x8001, 1003), new SimulatedSlave(0x999, 1004)));
            var presenter = _presenter();
            presenter.Run();
            Assert.Equal(_adapters, _view.Masters);
            // The second adapter is chosen before scanning, since the first has no slaves.
            _view.RaiseMasterChanged(_adapters[1]);

            var previous = SynchronizationContext.Current;
            // Any Post to this context runs the callback at once on the posting thread. The
            // context is current only while Scan is raised.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            try
            {
                _view.RaiseScan();
            }
            finally
            {
                // The previous context is restored, so later tests on this thread are not
                // affected.
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            // Enabled is set again last, after the modules and the status.
            Assert.True(SpinWait.SpinUntil(() => _view.Enabled, 10000));
            // The status is checked only after Enabled turns true, as the comment above explains.
            Assert.Equal("Сканирование завершено", _view.StatusText);
            var modules = _view.Modules;
            // Controls come in bus order, with a module's sub-modules right after it. 0x999 gets
            // the description generated for an unknown id.
            Assert.Equal(new[] { "CPU", "Sub AI", "Sub AI", "Power", "Terminator", "Неизвестный модуль (ProductId: 0x00000999)." }, modules.Select(m => m.Description));
            Assert.IsAssignableFrom<IMcModuleControl>(modules[0]);
            // The product is shown as eight hex digits and the serial in decimal.
            Assert.Equal(("00000101", "1001", "1.0.0.0"), (modules[0].ProductIdStr, modules[0].SerialNumStr, ((IMcModuleControl) modules[0]).McFwVersion));
            // Slots 0 and 1 are shown as "1" and "2".
            Assert.Equal(new[] { "1", "2" }, modules.Skip(1).Take(2).Cast<ISubModuleControl>().Select(s => s.Slot));
            Assert.Equal("6002", ((ISubModuleControl) modules[2]).McSerialNumStr);
            // Power, Terminator and the unknown module get controls without MC firmware.
            Assert.All(modules.Skip(3), m => Assert.IsAssignableFrom<INoMcModuleControl>(m));
            Assert.Equal(("00008001", "1003"), (modules[4].ProductIdStr, modules[4].SerialNumStr));
        }

        /// <summary>
        /// A context that runs posted callbacks inline, so the test needs no message loop.
        /// </summary>
        private class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }

        /// <summary>
        /// This passes on the list it is given by reference, not a copy.
        /// </summary>
        private class AdapterList : IAdapterService
        {
            private readonly IEnumerable<ILivePacketDeviceWrapper> _adapters;

            public AdapterList(IEnumerable<ILivePacketDeviceWrapper> adapters)
            {
                _adapters = adapters;
            }

            public IEnumerable<ILivePacketDeviceWrapper> Adapters => _adapters;
        }

        /// <summary>
        /// The fake records what Show and SetModules are given and raises Scan and MasterChanged
        /// when asked. Burn and OpenAboutDlg are never raised.
        /// </summary>
        private class FakeView : IMainFormView
        {
            public List<ILivePacketDeviceWrapper> Masters { get; private set; }

            public IList<IModuleControl> Modules { get; private set; }

            public event Action<ILivePacketDeviceWrapper> MasterChanged;

            public event Action Scan;

            public event Action Burn;

            public event Action OpenAboutDlg;

            public string StatusText { get; set; }

            public bool Enabled { get; set; }

            public bool ProgressVisible { get; set; }

            public int ProgressMin { get; set; }

            public int ProgressMax { get; set; }

            /// <summary>
            /// There is no real window behind this view.
            /// </summary>
            public Control Control => null;

            /// <summary>
            /// The adapters are copied into a list; Masters stays null until Show is called.
            /// </summary>
            public void Show(IEnumerable<ILivePacketDeviceWrapper> masters) => Masters = masters.ToList();

            public void SetModules(IList<IModuleControl> modules) => Modules = modules;

            /// <summary>
            /// Progress values are dropped; no test checks them.
            /// </summary>
            public void SetProgressValue(int value)
            {
            }

            public void RaiseScan() => Scan?.Invoke();

            public void RaiseMasterChanged(ILivePacketDeviceWrapper adapter) => MasterChanged?.Invoke(adapter);
        }
    }
}
