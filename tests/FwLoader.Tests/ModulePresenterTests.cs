/*
 * These tests drive presenters made by SlaveControlPresenterFactory through a fake module view.
 * They raise burn-type changes and file-control clicks the way a user would, then check which
 * firmware bytes and file name the presenter reports. Files come from an in-memory store, and the
 * dialog stub is given own/own.bin to open, so the custom path is predictable. xUnit builds a new
 * instance for each test, so every test starts with fresh fields.
 */
using System;
using System.Collections.Generic;
using FwLoader.Presentation.ChooseFileControl;
using FwLoader.Presentation.ModuleControl;
using FwLoader.View;
using FwLoader.View.ModuleControlView;
using Xunit;

namespace FwLoader.Tests
{
    /// <summary>
    /// Module presenters from SlaveControlPresenterFactory on a view of the test's.
    /// </summary>
    public class ModulePresenterTests
    {
        /// <summary>
        /// The standard catalogue firmware and the custom one have different one-byte contents, so
        /// the assertions can tell which file was loaded.
        /// </summary>
        private readonly MemoryFiles _files = new MemoryFiles { ["fw/std.bin"] = new byte[] { 1 }, ["own/own.bin"] = new byte[] { 2 } };
        private readonly RecordingDialogs _dialogs = new RecordingDialogs { FileToOpen = "own/own.bin" };
        private readonly FakeModuleControl _view = new FakeModuleControl();
        private readonly SlaveControlPresenterFactory _factory;

        public ModulePresenterTests()
        {
            _factory = new SlaveControlPresenterFactory(_files, new ChooseFileControlPresenterFactory(_dialogs));
        }

        [Fact]
        public void BurnTypeDecidesWhatIsBurned()
        {
            var presenter = _factory.CreateModule(_view, "fw/std.bin");
            // Before any choice is made, the presenter is expected to burn nothing, with no bytes
            // and an empty name.
            Assert.Equal((false, null, ""), (presenter.BurnMc, presenter.Mc, presenter.FwFileName));

            _view.Choose(BurnType.Standard);
            Assert.Equal((true, "std.bin"), (presenter.BurnMc, presenter.FwFileName));
            Assert.Equal(new byte[] { 1 }, presenter.Mc);
            // Choosing Standard is also expected to push the catalogue path into the view's file
            // control.
            Assert.Equal("fw/std.bin", _view.FileControl.FileName);

            _view.Choose(BurnType.Custom);
            // Click raises Choosing, which the presenter is expected to answer through the dialog
            // stub by picking own/own.bin.
            _view.FileControl.Click();
            Assert.Equal((true, "own.bin"), (presenter.BurnMc, presenter.FwFileName));
            Assert.Equal(new byte[] { 2 }, presenter.Mc);

            // After the file is removed from the store, BurnMc is expected to read false, so it
            // has to follow whether the chosen file still exists.
            _files.Remove("own/own.bin");
            Assert.False(presenter.BurnMc);
            _view.Choose(BurnType.NotBurned);
            Assert.Equal((false, null, ""), (presenter.BurnMc, presenter.Mc, presenter.FwFileName));
        }

        [Fact]
        public void StandardIsOfferedOnlyWithACatalogueFirmware()
        {
            _factory.CreateModule(_view, "fw/std.bin");
            Assert.True(_view.Enabled[BurnType.Standard]);

            // The same view is reused, so this call overwrites the Enabled entries: an empty
            // catalogue path must disable Standard and keep Custom enabled.
            _factory.CreateSubModule(_view, "");
            Assert.False(_view.Enabled[BurnType.Standard]);
            Assert.True(_view.Enabled[BurnType.Custom]);
        }

        /// <summary>
        /// Keeps the last name it was given and raises Choosing on Click, standing in for a user
        /// pressing the button.
        /// </summary>
        private class FakeChooseFileControl : IChooseFileControl
        {
            public string FileName { get; private set; }

            public event Action Choosing;

            public void SetFileName(string fileName) => FileName = fileName;

            public void Click() => Choosing?.Invoke();
        }

        /// <summary>
        /// Records each SwitchBurnTypeEnabled call in Enabled so tests can read the flags back, and
        /// Choose plays a user changing the burn type.
        /// </summary>
        private class FakeModuleControl : ISubModuleControl
        {
            public FakeChooseFileControl FileControl { get; } = new FakeChooseFileControl();

            public Dictionary<BurnType, bool> Enabled { get; } = new Dictionary<BurnType, bool>();

            public IChooseFileControl McFileControl => FileControl;

            public event Action<BurnType> McBurnTypeChanged;

            public string Description { get; set; }

            public string ProductIdStr { get; set; }

            public string SerialNumStr { get; set; }

            public string McFwVersion { get; set; }

            public string McProductIdStr { get; set; }

            public string McSerialNumStr { get; set; }

            public string Slot { get; set; }

            public void SwitchBurnTypeEnabled(BurnType burnType, bool bEnabled) => Enabled[burnType] = bEnabled;

            public void Choose(BurnType burnType) => McBurnTypeChanged?.Invoke(burnType);
        }
    }
}
