/*
 * Main window of the loader: it lists the capture adapters, shows one control per module and
 * reports status and progress. The form holds no logic of its own. Each button and the adapter
 * choice only raise an event, and the presenter feeds text, progress and modules back through the
 * properties and SetModules. Show blocks until the window closes, and selecting the first adapter
 * there already raises MasterChanged, so handlers must be attached before Show is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FwLoader.View.ModuleControlView;
using FwLoaderCore.PCap;

namespace FwLoader.View
{
    /// <summary>
    /// Главное окно: выбор сетевого адаптера, список модулей, состояние и ход прошивки
    /// </summary>
    public class MainFormView : Form, IMainFormView
    {
        private IContainer components;
        /// <summary>
        /// Kept in the same order as the combo box items, so a selected index maps straight to its
        /// adapter.
        /// </summary>
        private List<ILivePacketDeviceWrapper> _masters = new List<ILivePacketDeviceWrapper>();

        #region Ссылки на элементы интерфейса

        private FlowLayoutPanel _toolFlowLayoutPanel;
        private Label _adapterTextLabel;
        private ComboBox _adapterComboBox;
        private Button _scanButton;
        private Button _burnButton;
        private Button _aboutButton;
        private Panel _modulesPanel;
        private StatusStrip _statusStrip;
        private ToolStripStatusLabel _statusLabel;
        private ToolStripProgressBar _progressBar;
        #endregion

        public event Action<ILivePacketDeviceWrapper> MasterChanged;

        public event Action Scan;

        public event Action Burn;

        public event Action OpenAboutDlg;

        public MainFormView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the adapter list, the first adapter chosen, and runs the form until it is closed.
        /// </summary>
        public void Show(IEnumerable<ILivePacketDeviceWrapper> masters)
        {
            _masters = masters.ToList();
            // Only the names go into the combo box. The wrapper objects stay in _masters, looked
            // up by index.
            _adapterComboBox.Items.AddRange(_masters.Select(m => (object) m.Name).ToArray());
            if (_masters.Any())
                _adapterComboBox.SelectedIndex = 0;
            Application.Run(this);
        }

        /// <summary>
        /// Replaces the module list; the modules are shown from top to bottom in the given order.
        /// </summary>
        public void SetModules(IList<IModuleControl> modules)
        {
            _modulesPanel.SuspendLayout();
            // The list is copied first because disposing a control removes it from the panel's
            // Controls while the loop runs. Disposing it, not just removing it, also frees the old
            // module controls.
            foreach (var control in _modulesPanel.Controls.Cast<Control>().ToList())
                control.Dispose();
            // Items that are not Controls are skipped. With top docking, the control added last is
            // docked first and ends up highest. So for modules A, B, C the adds go C, B, A and A
            // ends up on top.
            foreach (var control in modules.OfType<Control>().Reverse())
            {
                control.Dock = DockStyle.Top;
                _modulesPanel.Controls.Add(control);
            }
            _modulesPanel.ResumeLayout();
        }

        public string StatusText
        {
            get { return _statusLabel.Text; }
            set { _statusLabel.Text = value; }
        }

        public bool ProgressVisible
        {
            get { return _progressBar.Visible; }
            set { _progressBar.Visible = value; }
        }

        public int ProgressMin
        {
            get { return _progressBar.Minimum; }
            set { _progressBar.Minimum = value; }
        }

        public int ProgressMax
        {
            get { return _progressBar.Maximum; }
            set { _progressBar.Maximum = value; }
        }

        /// <summary>
        /// Min and Max should be set first, since a value outside that range is rejected by the
        /// progress bar.
        /// </summary>
        public void SetProgressValue(int value)
        {
            _progressBar.Value = value;
        }

        public Control Control => this;

        private void _adapterComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, which must not be used as an index
            // into _masters.
            if (_adapterComboBox.SelectedIndex >= 0)
                MasterChanged?.Invoke(_masters[_adapterComboBox.SelectedIndex]);
        }

        private void _scanButton_Click(object sender, EventArgs e)
        {
            Scan?.Invoke();
        }

        private void _burnButton_Click(object sender, EventArgs e)
        {
            Burn?.Invoke();
        }

        private void _aboutButton_Click(object sender, EventArgs e)
        {
            OpenAboutDlg?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The modules panel is added before the tool panel and status strip, so as the Fill
        /// control it takes only the space those two docked bars leave.
        /// </summary>
        private void InitializeComponent()
        {
            this._toolFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._adapterTextLabel = new System.Windows.Forms.Label();
            this._adapterComboBox = new System.Windows.Forms.ComboBox();
            this._scanButton = new System.Windows.Forms.Button();
            this._burnButton = new System.Windows.Forms.Button();
            this._aboutButton = new System.Windows.Forms.Button();
            this._modulesPanel = new System.Windows.Forms.Panel();
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._toolFlowLayoutPanel.SuspendLayout();
            this._statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolFlowLayoutPanel
            // 
            this._toolFlowLayoutPanel.AutoSize = true;
            this._toolFlowLayoutPanel.Controls.Add(this._adapterTextLabel);
            this._toolFlowLayoutPanel.Controls.Add(this._adapterComboBox);
            this._toolFlowLayoutPanel.Controls.Add(this._scanButton);
            this._toolFlowLayoutPanel.Controls.Add(this._burnButton);
            this._toolFlowLayoutPanel.Controls.Add(this._aboutButton);
            this._toolFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._toolFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._toolFlowLayoutPanel.Name = "_toolFlowLayoutPanel";
            this._toolFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            this._toolFlowLayoutPanel.Size = new System.Drawing.Size(904, 37);
            this._toolFlowLayoutPanel.TabIndex = 0;
            // 
            // _adapterTextLabel
            // 
            this._adapterTextLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._adapterTextLabel.AutoSize = true;
            this._adapterTextLabel.Location = new System.Drawing.Point(7, 12);
            this._adapterTextLabel.Name = "_adapterTextLabel";
            this._adapterTextLabel.Size = new System.Drawing.Size(99, 13);
            this._adapterTextLabel.TabIndex = 0;
            this._adapterTextLabel.Text = "Сетевой адаптер:";
            // 
            // _adapterComboBox
            // 
            this._adapterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._adapterComboBox.Location = new System.Drawing.Point(112, 7);
            this._adapterComboBox.Name = "_adapterComboBox";
            this._adapterComboBox.Size = new System.Drawing.Size(300, 21);
            this._adapterComboBox.TabIndex = 1;
            this._adapterComboBox.SelectedIndexChanged += new System.EventHandler(this._adapterComboBox_SelectedIndexChanged);
            // 
            // _scanButton
            // 
            this._scanButton.AutoSize = true;
            this._scanButton.Location = new System.Drawing.Point(418, 7);
            this._scanButton.Name = "_scanButton";
            this._scanButton.Size = new System.Drawing.Size(100, 23);
            this._scanButton.TabIndex = 2;
            this._scanButton.Text = "Сканировать";
            this._scanButton.UseVisualStyleBackColor = true;
            this._scanButton.Click += new System.EventHandler(this._scanButton_Click);
            // 
            // _burnButton
            // 
            this._burnButton.AutoSize = true;
            this._burnButton.Location = new System.Drawing.Point(524, 7);
            this._burnButton.Name = "_burnButton";
            this._burnButton.Size = new System.Drawing.Size(100, 23);
            this._burnButton.TabIndex = 3;
            this._burnButton.Text = "Прошить";
            this._burnButton.UseVisualStyleBackColor = true;
            this._burnButton.Click += new System.EventHandler(this._burnButton_Click);
            // 
            // _aboutButton
            // 
            this._aboutButton.AutoSize = true;
            this._aboutButton.Location = new System.Drawing.Point(630, 7);
            this._aboutButton.Name = "_aboutButton";
            this._aboutButton.Size = new System.Drawing.Size(100, 23);
            this._aboutButton.TabIndex = 4;
            this._aboutButton.Text = "О программе";
            this._aboutButton.UseVisualStyleBackColor = true;
            this._aboutButton.Click += new System.EventHandler(this._aboutButton_Click);
            // 
            // _modulesPanel
            // 
            this._modulesPanel.AutoScroll = true;
            this._modulesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._modulesPanel.Location = new System.Drawing.Point(0, 37);
            this._modulesPanel.Name = "_modulesPanel";
            this._modulesPanel.Size = new System.Drawing.Size(904, 502);
            this._modulesPanel.TabIndex = 1;
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._statusLabel,
            this._progressBar});
            this._statusStrip.Location = new System.Drawing.Point(0, 539);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(904, 22);
            this._statusStrip.TabIndex = 2;
            // 
            // _statusLabel
            // 
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(12, 17);
            this._statusLabel.Text = "-";
            // 
            // _progressBar
            // 
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(300, 16);
            this._progressBar.Visible = false;
            // 
            // MainFormView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 561);
            this.Controls.Add(this._modulesPanel);
            this.Controls.Add(this._toolFlowLayoutPanel);
            this.Controls.Add(this._statusStrip);
            this.Name = "MainFormView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Firmware Loader";
            this._toolFlowLayoutPanel.ResumeLayout(false);
            this._toolFlowLayoutPanel.PerformLayout();
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
