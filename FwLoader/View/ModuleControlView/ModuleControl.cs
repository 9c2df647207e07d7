/*
 * Common module row: a bordered control with a left-docked 280 px table that holds the description
 * (bold, spanning both columns) above product id and serial number rows. Derived controls add
 * their own children to the right of it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace FwLoader.View.ModuleControlView
{
    /// <summary>
    /// Base of the module controls: description, product id and serial number in a 280 px column on
    /// the left; the derived controls fill the rest.
    /// </summary>
    public class ModuleControl : UserControl, IModuleControl
    {
        private IContainer components;
        private TableLayoutPanel _infoTableLayoutPanel;
        private Label _descriptionLabel;
        private Label _productIdTextLabel;
        private Label _productIdLabel;
        private Label _serialNumTextLabel;
        private Label _serialNumLabel;

        public ModuleControl()
        {
            InitializeComponent();
        }

        public string Description
        {
            get { return _descriptionLabel.Text; }
            set
            {
                // A null value keeps the current text, so a module with unknown data keeps the "-"
                // placeholder. The same holds for the other two properties.
                if (value != null)
                    _descriptionLabel.Text = value;
            }
        }

        public string ProductIdStr
        {
            get { return _productIdLabel.Text; }
            set
            {
                if (value != null)
                    _productIdLabel.Text = value;
            }
        }

        public string SerialNumStr
        {
            get { return _serialNumLabel.Text; }
            set
            {
                if (value != null)
                    _serialNumLabel.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The description row takes all spare height at 100 percent, while the product id and
        /// serial number rows size to their text.
        /// </summary>
        private void InitializeComponent()
        {
            this._infoTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._productIdTextLabel = new System.Windows.Forms.Label();
            this._productIdLabel = new System.Windows.Forms.Label();
            this._serialNumTextLabel = new System.Windows.Forms.Label();
            this._serialNumLabel = new System.Windows.Forms.Label();
            this._infoTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _infoTableLayoutPanel
            // 
            this._infoTableLayoutPanel.ColumnCount = 2;
            this._infoTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._infoTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._infoTableLayoutPanel.Controls.Add(this._descriptionLabel, 0, 0);
            this._infoTableLayoutPanel.Controls.Add(this._productIdTextLabel, 0, 1);
            this._infoTableLayoutPanel.Controls.Add(this._productIdLabel, 1, 1);
            this._infoTableLayoutPanel.Controls.Add(this._serialNumTextLabel, 0, 2);
            this._infoTableLayoutPanel.Controls.Add(this._serialNumLabel, 1, 2);
            this._infoTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this._infoTableLayoutPanel.Location = new System.Drawing.Point(2, 2);
            this._infoTableLayoutPanel.Name = "_infoTableLayoutPanel";
            this._infoTableLayoutPanel.RowCount = 3;
            this._infoTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._infoTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._infoTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._infoTableLayoutPanel.Size = new System.Drawing.Size(280, 62);
            this._infoTableLayoutPanel.TabIndex = 0;
            // 
            // _descriptionLabel
            // 
            this._infoTableLayoutPanel.SetColumnSpan(this._descriptionLabel, 2);
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._descriptionLabel.Location = new System.Drawing.Point(3, 0);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(274, 36);
            this._descriptionLabel.TabIndex = 0;
            this._descriptionLabel.Text = "-";
            // 
            // _productIdTextLabel
            // 
            this._productIdTextLabel.AutoSize = true;
            this._productIdTextLabel.Location = new System.Drawing.Point(3, 36);
            this._productIdTextLabel.Name = "_productIdTextLabel";
            this._productIdTextLabel.Size = new System.Drawing.Size(58, 13);
            this._productIdTextLabel.TabIndex = 1;
            this._productIdTextLabel.Text = "Product id:";
            // 
            // _productIdLabel
            // 
            this._productIdLabel.AutoSize = true;
            this._productIdLabel.Location = new System.Drawing.Point(67, 36);
            this._productIdLabel.Name = "_productIdLabel";
            this._productIdLabel.Size = new System.Drawing.Size(10, 13);
            this._productIdLabel.TabIndex = 2;
            this._productIdLabel.Text = "-";
            // 
            // _serialNumTextLabel
            // 
            this._serialNumTextLabel.AutoSize = true;
            this._serialNumTextLabel.Location = new System.Drawing.Point(3, 49);
            this._serialNumTextLabel.Name = "_serialNumTextLabel";
            this._serialNumTextLabel.Size = new System.Drawing.Size(59, 13);
            this._serialNumTextLabel.TabIndex = 3;
            this._serialNumTextLabel.Text = "Serial num:";
            // 
            // _serialNumLabel
            // 
            this._serialNumLabel.AutoSize = true;
            this._serialNumLabel.Location = new System.Drawing.Point(67, 49);
            this._serialNumLabel.Name = "_serialNumLabel";
            this._serialNumLabel.Size = new System.Drawing.Size(10, 13);
            this._serialNumLabel.TabIndex = 4;
            this._serialNumLabel.Text = "-";
            // 
            // ModuleControl
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this._infoTableLayoutPanel);
            this.Name = "ModuleControl";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(879, 66);
            this._infoTableLayoutPanel.ResumeLayout(false);
            this._infoTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
