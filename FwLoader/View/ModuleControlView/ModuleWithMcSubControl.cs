/*
 * Sub-module row: the microcontroller module row plus a 40 px left-docked slot label placed among
 * the inherited children.
 */
using System.Windows.Forms;

namespace FwLoader.View.ModuleControlView
{
    /// <summary>
    /// Sub-module in a slot of a module: a module control that also shows the slot.
    /// </summary>
    public class ModuleWithMcSubControl : ModuleWithMcControl, ISubModuleControl
    {
        private Label _slotLabel;

        public ModuleWithMcSubControl()
        {
            InitializeComponent();
        }

        public string Slot
        {
            get { return _slotLabel.Text; }
            // Unlike the texts in the base class, a null slot is not filtered out here.
            set { _slotLabel.Text = value; }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._slotLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _slotLabel
            // 
            this._slotLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._slotLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._slotLabel.Location = new System.Drawing.Point(282, 2);
            this._slotLabel.Name = "_slotLabel";
            this._slotLabel.Size = new System.Drawing.Size(40, 62);
            this._slotLabel.TabIndex = 10;
            this._slotLabel.Text = "-";
            this._slotLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ModuleWithMcSubControl
            // 
            this.Controls.Add(this._slotLabel);
            this.Name = "ModuleWithMcSubControl";
            this.Controls.SetChildIndex(this._slotLabel, 1);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
