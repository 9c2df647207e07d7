/*
 * Main window contract: shows adapters, raises adapter-change, scan, burn and about events, and
 * takes module rows, status text, enabled state and progress. Control exposes the window so worker
 * threads can marshal updates through BeginInvoke.
 */
using FwLoader.View.ModuleControlView;
using FwLoaderCore.PCap;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FwLoader.View
{
    public interface IMainFormView
    {
        void Show(IEnumerable<ILivePacketDeviceWrapper> masters);

        event Action<ILivePacketDeviceWrapper> MasterChanged;

        void SetModules(IList<IModuleControl> modules);

        string StatusText { get; set; }

        bool Enabled { get; set; }

        event Action Scan;

        event Action Burn;

        event Action OpenAboutDlg;

        bool ProgressVisible { get; set; }

        int ProgressMin { get; set; }

        int ProgressMax { get; set; }

        void SetProgressValue(int value);

        Control Control { get; }
    }
}
