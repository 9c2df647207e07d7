/*
 * Creates presenters for module rows that have a microcontroller. Each presenter wraps its view, a
 * file reader and a file-choosing presenter built on the view's own file control. The view's
 * burn-type event switches it between not burning, the default firmware path and a user-chosen
 * file; BurnMc, Mc and FwFileName all read that choice when they are called. The submodule variant
 * reuses all of this and adds a slot shown one-based in its view.
 */
using FwLoader.Presentation.ChooseFileControl;
using FwLoader.Services.Tools.FileReader;
using FwLoader.View;
using FwLoader.View.ModuleControlView;
using System;
using System.IO;
using System.Linq;

namespace FwLoader.Presentation.ModuleControl
{
    public class SlaveControlPresenterFactory: IModuleControlPresenterFactory
    {
        private readonly IFileReader _reader;
        private readonly IChooseFileControlPresenterFactory _cfcPresenterFactory;

        public SlaveControlPresenterFactory(IFileReader reader,
                IChooseFileControlPresenterFactory cfcPresenterFactory)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _cfcPresenterFactory = cfcPresenterFactory ?? throw new ArgumentNullException(nameof(cfcPresenterFactory));
        }

        public IModuleControlPresenter CreateModule(IMcModuleControl view, 
            string fwFilePath)
        {
            // ReSharper disable once UseNullPropagation
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (fwFilePath == null)
            {
                throw new ArgumentNullException(nameof(fwFilePath));
            }

            // The chooser is bound to the row's own file control, so the file picked there is the
            // one a Custom burn uses.
            var cfcPresenter = _cfcPresenterFactory.Create(view.McFileControl);
            return new ModuleControlPresenter(view, _reader, cfcPresenter, fwFilePath);
        }

        public ISubModuleControlPresenter CreateSubModule(ISubModuleControl view, 
            string fwFilePath)
        {
            // ReSharper disable once UseNullPropagation
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (fwFilePath == null)
            {
                throw new ArgumentNullException(nameof(fwFilePath));
            }

            var cfcPresenter = _cfcPresenterFactory.Create(view.McFileControl);
            return new SubModuleControlPresenter(view, _reader, cfcPresenter, fwFilePath);
        }

        private class SubModuleControlPresenter: ModuleControlPresenter, ISubModuleControlPresenter
        {
            private readonly ISubModuleControl _view;

            private byte _slot;

            public byte Slot
            {
                get => _slot;
                set
                {
                    _slot = value;
                    // The label is one-based: slot 0 shows "1"; the sum is an int, so slot 255
                    // shows "256".
                    _view.Slot = (_slot + 1).ToString();
                }
            }

            public SubModuleControlPresenter(ISubModuleControl view, IFileReader reader, 
                IChooseFileControlPresenter mcCfcPresenter, string fwFilePath): base(view, reader,
                mcCfcPresenter, fwFilePath)
            {
                // Keeps a typed reference because the base class holds the view only as
                // IMcModuleControl, which has no Slot.
                _view = view;
            }
        }

        private class ModuleControlPresenter : IModuleControlPresenter
        {
            private readonly IMcModuleControl _view;
            private readonly IChooseFileControlPresenter _cfcPresenter;
            private readonly IFileReader _reader;

            private readonly string _fwFilePath;

            /// <summary>
            /// Starts as NotBurned, the enum's first member, so a new presenter burns nothing until
            /// the view reports a choice.
            /// </summary>
            private BurnType _burnType;

            private uint _mcFwVersion;
            private uint _mcProductId;
            private uint _mcSerialNum;

            
            public string FwFileName
            {
                get
                {
                    try
                    {
                        // Only the name part is returned, e.g. "C:\fw\a.bin" → "a.bin"; NotBurned
                        // and any exception give an empty string.
                        switch (_burnType)
                        {
                            case BurnType.Standard:
                                return Path.GetFileName(_fwFilePath);
                            case BurnType.Custom:
                                return Path.GetFileName(_cfcPresenter.FileName);
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    return string.Empty;
                }
            }

            public uint McFwVersion
            {
                get => _mcFwVersion;
                set
                {
                    _mcFwVersion = value;
                    // ReSharper disable once SpecifyACultureInStringConversionExplicitly
                    _view.McFwVersion = string.Join(@".",
                        BitConverter.GetBytes(_mcFwVersion).Reverse().Select(b => b.ToString()));
                }
            }

            public uint McProductId
            {
                get => _mcProductId;
                set
                {
                    _mcProductId = value;
                    // Eight lowercase hex digits, e.g. 0xABC → "00000abc".
                    _view.McProductIdStr = _mcProductId.ToString(@"x8");
                }
            }

            public uint McSerialNum
            {
                get => _mcSerialNum;
                set
                {
                    _mcSerialNum = value;
                    _view.McSerialNumStr = Convert.ToString(_mcSerialNum);
                }
            }

            public ModuleControlPresenter(IMcModuleControl view, IFileReader reader, 
                IChooseFileControlPresenter mcCfcPresenter, string fwFilePath)
            {
                _view = view ?? throw new ArgumentNullException(nameof(view));
                _reader = reader ?? throw new ArgumentNullException(nameof(reader));
                _cfcPresenter = mcCfcPresenter ?? throw new ArgumentNullException(nameof(mcCfcPresenter));
                _fwFilePath = fwFilePath ?? throw new ArgumentNullException(nameof(fwFilePath));

                // Null was rejected above, so only an empty default path disables the Standard
                // option.
                view.SwitchBurnTypeEnabled(BurnType.NotBurned, true);
                view.SwitchBurnTypeEnabled(BurnType.Standard, !string.IsNullOrEmpty(fwFilePath));
                view.SwitchBurnTypeEnabled(BurnType.Custom, true);
                
                // The view's event is the only way _burnType changes.
                view.McBurnTypeChanged += _onBurnTypeChanged;
            }
                        
            private void _onBurnTypeChanged(BurnType burnType)
            {
                _burnType = burnType;
                    if (_burnType == BurnType.Standard)
                {
                    // Standard writes the default path into the chooser; switching on to Custom
                    // keeps it there, so Custom burns that path unless the user picks another.
                    _cfcPresenter.FileName = _fwFilePath;
                }
            }
            
            public bool BurnMc
            {
                get
                {
                    switch (_burnType)
                    {
                        case BurnType.NotBurned:
                            return false;
                        case BurnType.Standard:
                            // Existence is checked each time, so a file removed after the scan
                            // makes the module skipped.
                            return _reader.IsFileExist(_fwFilePath);
                        case BurnType.Custom:
                            return _reader.IsFileExist(_cfcPresenter.FileName);
                        default:
                            return false;
                    }
                }
            }

            /// <summary>
            /// Reads the whole file on every get; NotBurned yields null.
            /// </summary>
            public byte[] Mc
            {
                get
                {
                    switch (_burnType)
                    {
                        case BurnType.Standard:
                            return _reader.ReadBytes(_fwFilePath);
                        case BurnType.Custom:
                            return _reader.ReadBytes(_cfcPresenter.FileName);
                    }

                    return null;
                }
            }
        }
    }
}
