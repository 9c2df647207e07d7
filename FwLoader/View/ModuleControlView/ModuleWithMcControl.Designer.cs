namespace FwLoader.View.ModuleControlView
{
    partial class ModuleWithMcControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.mcPanel = new System.Windows.Forms.Panel();
            this.mcFC = new FwLoader.View.ChooseFileControl();
            this.customMcRB = new System.Windows.Forms.RadioButton();
            this.standardMcRB = new System.Windows.Forms.RadioButton();
            this.mcNotBurnedRB = new System.Windows.Forms.RadioButton();
            this._fwVersionFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.fwVersionTextLabel = new System.Windows.Forms.Label();
            this.fwVersionLabel = new System.Windows.Forms.Label();
            this._moduleProductIdTextLabel = new System.Windows.Forms.Label();
            this._moduleProductIdLabel = new System.Windows.Forms.Label();
            this._moduleSerialNumTextLabel = new System.Windows.Forms.Label();
            this._moduleSerialNumLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.mcPanel.SuspendLayout();
            this._fwVersionFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.mcPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._fwVersionFlowLayoutPanel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(282, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(597, 62);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // mcPanel
            // 
            this.mcPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mcPanel.Controls.Add(this.mcFC);
            this.mcPanel.Controls.Add(this.customMcRB);
            this.mcPanel.Controls.Add(this.standardMcRB);
            this.mcPanel.Controls.Add(this.mcNotBurnedRB);
            this.mcPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mcPanel.Location = new System.Drawing.Point(0, 17);
            this.mcPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mcPanel.Name = "mcPanel";
            this.mcPanel.Padding = new System.Windows.Forms.Padding(3, 6, 2, 6);
            this.mcPanel.Size = new System.Drawing.Size(598, 34);
            this.mcPanel.TabIndex = 14;
            // 
            // mcFC
            // 
            this.mcFC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mcFC.Enabled = false;
            this.mcFC.Location = new System.Drawing.Point(367, 6);
            this.mcFC.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.mcFC.Name = "mcFC";
            this.mcFC.Size = new System.Drawing.Size(229, 22);
            this.mcFC.TabIndex = 8;
            // 
            // customMcRB
            // 
            this.customMcRB.AutoSize = true;
            this.customMcRB.Dock = System.Windows.Forms.DockStyle.Left;
            this.customMcRB.Location = new System.Drawing.Point(243, 6);
            this.customMcRB.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.customMcRB.Name = "customMcRB";
            this.customMcRB.Size = new System.Drawing.Size(124, 22);
            this.customMcRB.TabIndex = 7;
            this.customMcRB.Text = "Выбрать прошивку:";
            this.customMcRB.UseVisualStyleBackColor = true;
            this.customMcRB.CheckedChanged += new System.EventHandler(this.customMcRB_CheckedChanged);
            // 
            // standardMcRB
            // 
            this.standardMcRB.AutoSize = true;
            this.standardMcRB.Dock = System.Windows.Forms.DockStyle.Left;
            this.standardMcRB.Location = new System.Drawing.Point(100, 6);
            this.standardMcRB.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.standardMcRB.Name = "standardMcRB";
            this.standardMcRB.Size = new System.Drawing.Size(143, 22);
            this.standardMcRB.TabIndex = 6;
            this.standardMcRB.Text = "Стандартная прошивка";
            this.standardMcRB.UseVisualStyleBackColor = true;
            this.standardMcRB.CheckedChanged += new System.EventHandler(this.standardMcRB_CheckedChanged);
            // 
            // mcNotBurnedRB
            // 
            this.mcNotBurnedRB.AutoSize = true;
            this.mcNotBurnedRB.Checked = true;
            this.mcNotBurnedRB.Dock = System.Windows.Forms.DockStyle.Left;
            this.mcNotBurnedRB.Location = new System.Drawing.Point(3, 6);
            this.mcNotBurnedRB.Margin = new System.Windows.Forms.Padding(0);
            this.mcNotBurnedRB.Name = "mcNotBurnedRB";
            this.mcNotBurnedRB.Size = new System.Drawing.Size(97, 22);
            this.mcNotBurnedRB.TabIndex = 9;
            this.mcNotBurnedRB.TabStop = true;
            this.mcNotBurnedRB.Text = "Не прошивать";
            this.mcNotBurnedRB.UseVisualStyleBackColor = true;
            this.mcNotBurnedRB.CheckedChanged += new System.EventHandler(this.mcNotBurnedRB_CheckedChanged);
            // 
            // _fwVersionFlowLayoutPanel
            // 
            this._fwVersionFlowLayoutPanel.AutoSize = true;
            this._fwVersionFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._fwVersionFlowLayoutPanel.Controls.Add(this.label1);
            this._fwVersionFlowLayoutPanel.Controls.Add(this.fwVersionTextLabel);
            this._fwVersionFlowLayoutPanel.Controls.Add(this.fwVersionLabel);
            this._fwVersionFlowLayoutPanel.Controls.Add(this._moduleProductIdTextLabel);
            this._fwVersionFlowLayoutPanel.Controls.Add(this._moduleProductIdLabel);
            this._fwVersionFlowLayoutPanel.Controls.Add(this._moduleSerialNumTextLabel);
            this._fwVersionFlowLayoutPanel.Controls.Add(this._moduleSerialNumLabel);
            this._fwVersionFlowLayoutPanel.Location = new System.Drawing.Point(0, 4);
            this._fwVersionFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this._fwVersionFlowLayoutPanel.Name = "_fwVersionFlowLayoutPanel";
            this._fwVersionFlowLayoutPanel.Size = new System.Drawing.Size(378, 13);
            this._fwVersionFlowLayoutPanel.TabIndex = 13;
            this._fwVersionFlowLayoutPanel.WrapContents = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(135, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "The module\'s firmware info:";
            // 
            // fwVersionTextLabel
            // 
            this.fwVersionTextLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.fwVersionTextLabel.AutoSize = true;
            this.fwVersionTextLabel.Location = new System.Drawing.Point(141, 0);
            this.fwVersionTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fwVersionTextLabel.Name = "fwVersionTextLabel";
            this.fwVersionTextLabel.Size = new System.Drawing.Size(45, 13);
            this.fwVersionTextLabel.TabIndex = 2;
            this.fwVersionTextLabel.Text = "Version:";
            // 
            // fwVersionLabel
            // 
            this.fwVersionLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.fwVersionLabel.AutoSize = true;
            this.fwVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.fwVersionLabel.Location = new System.Drawing.Point(186, 0);
            this.fwVersionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.fwVersionLabel.Name = "fwVersionLabel";
            this.fwVersionLabel.Size = new System.Drawing.Size(47, 13);
            this.fwVersionLabel.TabIndex = 1;
            this.fwVersionLabel.Text = "0.0.0.0";
            // 
            // _moduleProductIdTextLabel
            // 
            this._moduleProductIdTextLabel.AutoSize = true;
            this._moduleProductIdTextLabel.Location = new System.Drawing.Point(236, 0);
            this._moduleProductIdTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this._moduleProductIdTextLabel.Name = "_moduleProductIdTextLabel";
            this._moduleProductIdTextLabel.Size = new System.Drawing.Size(58, 13);
            this._moduleProductIdTextLabel.TabIndex = 3;
            this._moduleProductIdTextLabel.Text = "Product id:";
            // 
            // _moduleProductIdLabel
            // 
            this._moduleProductIdLabel.AutoSize = true;
            this._moduleProductIdLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._moduleProductIdLabel.Location = new System.Drawing.Point(294, 0);
            this._moduleProductIdLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._moduleProductIdLabel.Name = "_moduleProductIdLabel";
            this._moduleProductIdLabel.Size = new System.Drawing.Size(11, 13);
            this._moduleProductIdLabel.TabIndex = 4;
            this._moduleProductIdLabel.Text = "-";
            // 
            // _moduleSerialNumTextLabel
            // 
            this._moduleSerialNumTextLabel.AutoSize = true;
            this._moduleSerialNumTextLabel.Location = new System.Drawing.Point(308, 0);
            this._moduleSerialNumTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this._moduleSerialNumTextLabel.Name = "_moduleSerialNumTextLabel";
            this._moduleSerialNumTextLabel.Size = new System.Drawing.Size(59, 13);
            this._moduleSerialNumTextLabel.TabIndex = 5;
            this._moduleSerialNumTextLabel.Text = "Serial num:";
            // 
            // _moduleSerialNumLabel
            // 
            this._moduleSerialNumLabel.AutoSize = true;
            this._moduleSerialNumLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._moduleSerialNumLabel.Location = new System.Drawing.Point(367, 0);
            this._moduleSerialNumLabel.Margin = new System.Windows.Forms.Padding(0);
            this._moduleSerialNumLabel.Name = "_moduleSerialNumLabel";
            this._moduleSerialNumLabel.Size = new System.Drawing.Size(11, 13);
            this._moduleSerialNumLabel.TabIndex = 6;
            this._moduleSerialNumLabel.Text = "-";
            // 
            // ModuleWithMcControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ModuleWithMcControl";
            this.Size = new System.Drawing.Size(879, 66);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.mcPanel.ResumeLayout(false);
            this.mcPanel.PerformLayout();
            this._fwVersionFlowLayoutPanel.ResumeLayout(false);
            this._fwVersionFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel _fwVersionFlowLayoutPanel;
        private System.Windows.Forms.Label fwVersionTextLabel;
        private System.Windows.Forms.Label fwVersionLabel;
        private System.Windows.Forms.Panel mcPanel;
        private ChooseFileControl mcFC;
        private System.Windows.Forms.RadioButton customMcRB;
        private System.Windows.Forms.RadioButton standardMcRB;
        private System.Windows.Forms.RadioButton mcNotBurnedRB;
        private System.Windows.Forms.Label _moduleProductIdTextLabel;
        private System.Windows.Forms.Label _moduleProductIdLabel;
        private System.Windows.Forms.Label _moduleSerialNumTextLabel;
        private System.Windows.Forms.Label _moduleSerialNumLabel;
        private System.Windows.Forms.Label label1;
    }
}
