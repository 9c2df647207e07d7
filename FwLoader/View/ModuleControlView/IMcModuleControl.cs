/*
 * Row for a module with a microcontroller: its own file chooser, burn-type change event, CPU
 * version, product id and serial, and per-option enabling.
 */
using System;

namespace FwLoader.View.ModuleControlView
{
    public interface IMcModuleControl: IModuleControl
    {
        IChooseFileControl McFileControl { get; }
        
        event Action<BurnType> McBurnTypeChanged;

        string McFwVersion { get; set; }

        string McProductIdStr { get; set; }

        string McSerialNumStr { get; set; }
        
        void SwitchBurnTypeEnabled(BurnType burnType, bool bEnabled);
    }
}
