/*
 * Module row that only adds an optional terminator label filling the space right of the info
 * column.
 */
using System.Windows.Forms;

namespace FwLoader.View.ModuleControlView
{
    /// <summary>
    /// Module without a microcontroller: shown only, never burned.
    /// </summary>
    public class ModuleNoMcControl : ModuleControl, INoMcModuleControl
    {
        private Label _terminatorLabel;

        public ModuleNoMcControl()
        {
            InitializeComponent();
        }

        public bool IsTerminator
        {
            // Write-only: the label is hidden by default and shown only when true.
            set { _terminatorLabel.Visible = value; }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._terminatorLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _terminatorLabel
            // 
            this._terminatorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._terminatorLabel.Location = new System.Drawing.Point(282, 2);
            this._terminatorLabel.Name = "_terminatorLabel";
            this._terminatorLabel.Size = new System.Drawing.Size(595, 62);
            this._terminatorLabel.TabIndex = 1;
            this._terminatorLabel.Text = "Терминатор шины";
            this._terminatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._terminatorLabel.Visible = false;
            // 
            // ModuleNoMcControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._terminatorLabel);
            this.Name = "ModuleNoMcControl";
            this.Controls.SetChildIndex(this._terminatorLabel, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
