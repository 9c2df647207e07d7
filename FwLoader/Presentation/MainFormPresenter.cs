/*
 * Drives the firmware loader's main window. Run loads the firmware repository and network
 * adapters, creates a bus handler on the first adapter and shows the form. The view's Scan and
 * Burn events each start a background task and finish in a continuation on the UI thread; a
 * non-null task field turns a repeated click into a no-op while one runs. Scan fills _modules with
 * a presenter per flashable module or submodule, and Burn later walks those presenters to flash
 * the ones marked for burning, reporting progress through a callback marshalled to the UI. Scan
 * and Burn use _busHandler and _fwRepo, so Run must have succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using FwLoader.Presentation.ModuleControl;
using FwLoader.View;
using FwLoader.View.ModuleControlView;
using FwLoaderCore.PCap;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FwLoader.Services.FirmwareRepoFinder;
using FwLoader.Services.FirmwareRepository;
using FwLoader.Services.Tools.Dialogs;
using FwLoaderCore.RalsatoBus;

namespace FwLoader.Presentation
{
    public class MainFormPresenter: IMainFormPresenter
    {
        private readonly IMainFormView _view;
        private readonly IAdapterService  _adapterService;
        private readonly IEcatBusHandlerFactory _busHandlerFactory;
        /// <summary>
        /// Not readonly: it is created in Run, and its adapter is swapped when the user picks
        /// another master.
        /// </summary>
        private IEcatBusHandler _busHandler;
        private readonly IDialogsService _dlg;
        private readonly IFirmwareRepoFinder _repoFinder;
        private readonly IModuleControlFactory _mcFactory;
        private readonly IModuleControlPresenterFactory _mcPresenterFactory;

        private IFirmwareRepository _fwRepo;

        /// <summary>
        /// Non-null while a burn runs; cleared in the continuation so the next Burn can start.
        /// </summary>
        private Task _burnTask;
        /// <summary>
        /// Non-null while a scan runs; cleared in the continuation so the next Scan can start.
        /// </summary>
        private Task _scanTask;

        /// <summary>
        /// Maps each presenter to the scanned info of its top-level module; submodule presenters
        /// map to their parent's info. Modules without a CPU get no entry and so are never burned.
        /// </summary>
        private readonly IDictionary<IModuleControlPresenter, IModuleInfo> _modules
            = new Dictionary<IModuleControlPresenter, IModuleInfo>();

        public MainFormPresenter(IMainFormView view, IAdapterService adapterService,
            IEcatBusHandlerFactory busHandlerFactory, IDialogsService dlg,
            IFirmwareRepoFinder repoFinder, IModuleControlFactory mcFactory,
            IModuleControlPresenterFactory mcPresenterFactory)
        {
            _view = view ?? throw new ArgumentNullException(nameof(view));

            _view.Burn += _onBurn;
            _view.MasterChanged += _onMasterChanged;
            _view.Scan += _onScan;
            _view.OpenAboutDlg += _viewOnOpenAboutDlg;

            _adapterService = adapterService ?? throw new ArgumentNullException(nameof(adapterService));
            _busHandlerFactory = busHandlerFactory ?? throw new ArgumentNullException(nameof(busHandlerFactory));
            _dlg = dlg ?? throw new ArgumentNullException(nameof(dlg));
            _repoFinder = repoFinder ?? throw new ArgumentNullException(nameof(repoFinder));
            _mcFactory = mcFactory ?? throw new ArgumentNullException(nameof(mcFactory));
            _mcPresenterFactory = mcPresenterFactory ?? throw new ArgumentNullException(nameof(mcPresenterFactory));
        }

        public void Run()
        {
            // The finder may prompt the user and returns null when no repository could be loaded;
            // the form is then never shown.
            _fwRepo = _repoFinder.Repo;
            if (_fwRepo == null)
            {
                _dlg.ShowMsg(@"Репозиторий прошивок не найден", @"", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Materialised once so the null check, the first adapter and the list given to the
            // view all come from the same enumeration.
            var masters = _adapterService.Adapters?.ToList();
            if (masters == null || !masters.Any())
            {
                _dlg.ShowError(@"В системе не найдено ни одного сетевого адаптера. " +
                    @"Установите сетевой адаптер и запустите программу снова.",
                    @"Сетевой адаптер не установлен");
                return;
            }

            // The first adapter is the default; _onMasterChanged retargets the same handler later.
            _busHandler = _busHandlerFactory.Create(masters.First());

            _view.StatusText = @"-";
            _view.ProgressVisible = false;
            _view.Show(masters);
        }

        private void _onScan()
        {
            if (_scanTask != null)
            {
                return;
            }

            // Old presenters are dropped before scanning, so a failed scan also leaves nothing to
            // burn from the previous one.
            _modules.Clear();

            _view.StatusText = @"Сканирование";
            _view.Enabled = false;

            _scanTask = Task.Factory.StartNew(delegate
            {
                // ToList forces the bus scan to run here on the worker thread rather than lazily
                // inside the UI continuation.
                return _busHandler.Scan(_fwRepo).ToList();
            }).ContinueWith(x =>
            {
                var uiControls = new List<IModuleControl>();

                try
                {
                    // Reading Result rethrows a failed scan as AggregateException, handled by the
                    // catch below.
                    foreach (var info in x.Result)
                    {
                        // The repository is keyed by product id: the CPU's when the module has
                        // one, otherwise the EEPROM's.
                        var rec = info.HasCpu
                            ? _fwRepo[info.CpuData.ProductId]
                            : _fwRepo[info.EepromData.ProductId];


                        if (info.HasCpu)
                        {
                            // The row shows EEPROM identity, formatted as eight lowercase hex
                            // digits (0x1A → "0000001a") and an invariant decimal serial; CPU
                            // identity goes to the presenter instead.
                            var ctrl = _mcFactory.CreateWithMc(rec.Description,
                                info.EepromData.ProductId.ToString(@"x8"),
                                info.EepromData.SerialNum.ToString(CultureInfo.InvariantCulture));
                            uiControls.Add(ctrl);

                            var pr = _mcPresenterFactory.CreateModule(ctrl, rec.FwFilePath);
                            _setCpuDataProperty(pr, info.CpuData);
                            _modules[pr] = info;

                            foreach (var subInfo in info.SubModules)
                            {
                                var subRecord = _fwRepo[subInfo.CpuData.ProductId];
                                // Submodule rows show "n/a" for product id and serial; their CPU
                                // data is shown through the presenter.
                                var subCtrl = _mcFactory.CreateWithMcSub(subRecord.Description, @"n/a", @"n/a");
                                uiControls.Add(subCtrl);

                                var subPr = _mcPresenterFactory.CreateSubModule(subCtrl, subRecord.FwFilePath);
                                _setCpuDataProperty(subPr, subInfo.CpuData);
                                subPr.Slot = subInfo.Slot;
                                // Mapped to the parent's info so the burn can address the parent
                                // slave and pass the slot separately.
                                _modules[subPr] = info;
                            }
                        }
                        else
                        {
                            // Rows for modules without a CPU get no presenter; the repository's
                            // EepromLock flag is passed as the terminator flag.
                            var ctrl = _mcFactory.CreateNoMc(rec.Description, info.EepromData.ProductId.ToString(@"x8"),
                                info.EepromData.SerialNum.ToString(CultureInfo.InvariantCulture),
                                rec.EepromLock);
                            uiControls.Add(ctrl);
                        }
                    }

                    _view.SetModules(uiControls);
                    _view.StatusText = @"Сканирование завершено";
                }
                catch (AggregateException e)
                {
                    // Controls built before the failure are still shown, so a partial scan stays
                    // visible.
                    _view.SetModules(uiControls);
                    _view.StatusText = @"Сканирование прервано";
                    // The inner exception carries the real cause when the scan task threw;
                    // otherwise the aggregate's own message is used.
                    var str = e.InnerException != null ? e.InnerException.Message : e.Message;
                    _dlg.ShowError(@"Сканирование прервано: " + str, @"Ошибка!!!");
                }

                // Runs after both success and a caught failure, re-enabling the form and releasing
                // the scan guard.
                _view.Enabled = true;
                _scanTask = null;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The presenter's setters format these values for the row view.
        /// </summary>
        private void _setCpuDataProperty(IModuleControlPresenter presenter, ICpuData cpuData)
        {
            presenter.McFwVersion = cpuData.FwVersion;
            presenter.McProductId = cpuData.ProductId;
            presenter.McSerialNum = cpuData.SerialNum;
        }

        private void _onMasterChanged(ILivePacketDeviceWrapper adapter)
        {
            // The existing handler is retargeted instead of being recreated.
            _busHandler.Adapter = adapter;
        }

        private void _onBurn()
        {
            if (_burnTask != null)
            {
                return;
            }

            _view.Enabled = false;
            _view.StatusText = @"Прошивка модулей";
            _view.ProgressVisible = true;

            // The loop runs on a worker thread, so every view change inside it goes through
            // BeginInvoke on the form's control.
            _burnTask = Task.Factory.StartNew(delegate
                {
                    foreach (var presenter in _modules.Keys)
                    {
                        // BurnMc is true only when a burn type is selected and its file exists at
                        // this moment.
                        if (!presenter.BurnMc)
                        {
                            continue;
                        }
                        
                        var record = _modules[presenter];
                        // Queued before this module's progress updates, which also use
                        // BeginInvoke, so the bar restarts for each module.
                        _view.Control.BeginInvoke(new Action(_resetProgress));
                        var subPresenter = presenter as ISubModuleControlPresenter;
                        if (subPresenter != null)
                        {
                            _view.Control.BeginInvoke(new Action(delegate
                            {
                                _view.StatusText = $@"Прошивка субмодуля #{subPresenter.Slot} модуля #{record.SlaveNum}";
                            }));
                          
                            // Reading presenter.Mc loads the firmware file bytes at this point;
                            // the submodule is addressed by its parent's record plus the slot.
                            _busHandler.BurnMcSub(record, subPresenter.Slot, presenter.FwFileName, presenter.Mc,
                                _progressCallBack);
                        }
                        else
                        {
                            _view.Control.BeginInvoke(new Action(delegate
                            {
                                _view.StatusText = $@"Прошивка модуля #{record.SlaveNum}";
                            }));
                            _busHandler.BurnMc(record, presenter.FwFileName, presenter.Mc, _progressCallBack);
                        }
                    }
                    // Failures surface as exceptions, which x.Result rethrows wrapped in
                    // AggregateException in the continuation.
                    return true;
                }).ContinueWith(delegate (Task<bool> x) {
                // The continuation runs on the UI thread through the synchronization context
                // captured when Burn was clicked.
                try {
                    if (x.Result) {
                        _view.StatusText = @"Прошивка модулей завершена";
                        _dlg.ShowMsg(@"Прошивка модулей завершена", @"Готово!",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else {
                        _view.StatusText = @"Ошибка при прошивки модулей";
                        _dlg.ShowError(@"Ошибка при прошивки модулей", @"Ошибка!");
                    }
                }
                catch (AggregateException e) {
                    _view.StatusText = @"Ошибка при прошивки модулей";
                    _dlg.ShowError(e.InnerException != null ? e.InnerException.Message : e.Message, @"Ошибка!");
                }

                // Reached after both success and a caught failure, restoring the form and
                // releasing the burn guard.
                _view.ProgressVisible = false;
                _view.Enabled = true;
                _burnTask = null;

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void _resetProgress()
        {
            // Min and Max both 0 leave the bar empty until the first progress callback sets the
            // real range.
            _view.ProgressMin = 0;
            _view.ProgressMax = 0;
            _view.SetProgressValue(0);
        }

        /// <summary>
        /// Called from the burn thread with the total size and bytes sent so far; for size 4096 and
        /// transfered 1024 the bar spans 0–4096 at 1024.
        /// </summary>
        private void _progressCallBack(int size, int transfered)
        {
            // Off the UI thread the update is queued with BeginInvoke; on it, the view is updated
            // directly.
            if (_view.Control.InvokeRequired) {
                _view.Control.BeginInvoke(new Action(delegate {
                    _view.ProgressMin = 0;
                    _view.ProgressMax = size;
                    _view.SetProgressValue(transfered);
                }));
                return;
            }
            _view.ProgressMin = 0;
            _view.ProgressMax = size;
            _view.SetProgressValue(transfered);
        }

        private void _viewOnOpenAboutDlg()
        {
            var executingAssemblyName = Assembly.GetExecutingAssembly().GetName();
            // The core version is read from the assembly that defines IEcatBusHandler.
            var coreAssemblyName = Assembly.GetAssembly(typeof(IEcatBusHandler)).GetName();

            // Shown modally and disposed once closed.
            using (var aboutForm = new AboutForm())
            {
                aboutForm.VersionStr = executingAssemblyName.Version.ToString();
                aboutForm.CoreVersionStr = coreAssemblyName.Version.ToString();
                aboutForm.ShowDialog();
            }
        }
    }
}
