/*
 * User control for a module with a microcontroller. It shows the firmware version, product id and
 * serial number in labels and offers three burn options as radio buttons in one panel, so only one
 * can be checked at a time. Each button's handler forwards only a newly checked option through
 * McBurnTypeChanged. The custom option also enables or disables the file chooser exposed as
 * McFileControl.
 */
using System;
using System.Windows.Forms;
using FwLoader.Services.FirmwareRepository;

namespace FwLoader.View.ModuleControlView
{
    public partial class ModuleWithMcControl : ModuleControl, IMcModuleControl
    {
        /// <summary>
        /// Raised once per selection change with the option just chosen. It is not raised for the
        /// initial not-burned state, because the designer checks that button before attaching the
        /// handlers.
        /// </summary>
        public event Action<BurnType> McBurnTypeChanged;

        public IChooseFileControl McFileControl { get { return this.mcFC;} }
        
        public ModuleWithMcControl()
        {
            this.InitializeComponent();
        }

        #region Public Methods

        public string McFwVersion
        {
            get
            {
                return this.fwVersionLabel.Text;
            }
            set
            {
                // Null is ignored so the label keeps its last text. The product id and serial
                // number setters behave the same way.
                if (value != null)
                    this.fwVersionLabel.Text = value;
            }
        }

        public string McProductIdStr
        {
            get { return this._moduleProductIdLabel.Text; }
            set
            {
                if (value != null)
                    this._moduleProductIdLabel.Text = value;
            }
        }

        public string McSerialNumStr
        {
            get { return this._moduleSerialNumLabel.Text; }
            set
            {
                if (value != null)
                    this._moduleSerialNumLabel.Text = value;
            }
        }

        public void SwitchBurnTypeEnabled(BurnType burnType, bool bEnabled)
        {
            // Any other BurnType value changes nothing.
            switch (burnType)
            {
                  
                case BurnType.NotBurned:
                    mcNotBurnedRB.Enabled = bEnabled;
                    break;
                case BurnType.Custom:
                    customMcRB.Enabled = bEnabled;
                    break;
                case BurnType.Standard:
                    standardMcRB.Enabled = bEnabled;
                    break;
            }
        }

        #endregion
        #region Private Methods

        private void mcNotBurnedRB_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both when a button loses the check and when it gains it.
            // Reacting only to the checked button keeps one switch from producing two events.
            if (mcNotBurnedRB.Checked)
            {
                this._onMcBurnTypeChanged(BurnType.NotBurned);
            }
        }

        private void standardMcRB_CheckedChanged(object sender, EventArgs e)
        {
            if (standardMcRB.Checked)
            {
                this._onMcBurnTypeChanged(BurnType.Standard);
            }
        }

        private void customMcRB_CheckedChanged(object sender, EventArgs e)
        {
            if (customMcRB.Checked)
            {
                // The chooser is enabled only while the custom option is selected. It is enabled
                // before the event fires, so subscribers already find it usable.
                this.mcFC.Enabled = true;
                this._onMcBurnTypeChanged(BurnType.Custom);
            }
            else
            {
                this.mcFC.Enabled = false;
            }
        }

        private void _onMcBurnTypeChanged(BurnType type)
        {
            // With no subscribers the change is dropped.
            this.McBurnTypeChanged?.Invoke(type);
        }

        #endregion
    }
}
