/*
 * Pairs a read-only file-name box with a "..." button. The control opens no dialog itself. A click
 * only raises Choosing, and the box shows whatever name is later passed to SetFileName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FwLoader.View
{
    public class ChooseFileControl : UserControl, IChooseFileControl
    {
        private IContainer components;
        private Button chooseBtn;
        private TextBox fileNameTB;

        public event Action Choosing;

        public ChooseFileControl()
        {
            InitializeComponent();
        }

        public void SetFileName(string fileName)
        {
            // A null leaves the previous name on screen. An empty string clears the box.
            if (fileName != null)
            {
                fileNameTB.Text = fileName;
            }
        }

        private void chooseBtn_Click(object sender, EventArgs e)
        {
            // With no subscribers, the click does nothing.
            Choosing?.Invoke();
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

        private void InitializeComponent()
        {
            this.chooseBtn = new System.Windows.Forms.Button();
            this.fileNameTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // chooseBtn
            // 
            this.chooseBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.chooseBtn.Location = new System.Drawing.Point(564, 0);
            this.chooseBtn.Margin = new System.Windows.Forms.Padding(0);
            this.chooseBtn.Name = "chooseBtn";
            this.chooseBtn.Size = new System.Drawing.Size(36, 23);
            this.chooseBtn.TabIndex = 0;
            this.chooseBtn.Text = "...";
            this.chooseBtn.UseVisualStyleBackColor = true;
            this.chooseBtn.Click += new System.EventHandler(this.chooseBtn_Click);
            // 
            // fileNameTB
            // 
            this.fileNameTB.BackColor = System.Drawing.SystemColors.Window;
            this.fileNameTB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileNameTB.Enabled = false;
            this.fileNameTB.Location = new System.Drawing.Point(0, 0);
            this.fileNameTB.Margin = new System.Windows.Forms.Padding(0);
            this.fileNameTB.Multiline = true;
            this.fileNameTB.Name = "fileNameTB";
            this.fileNameTB.ReadOnly = true;
            this.fileNameTB.Size = new System.Drawing.Size(564, 23);
            this.fileNameTB.TabIndex = 1;
            // 
            // ChooseFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fileNameTB);
            this.Controls.Add(this.chooseBtn);
            this.Name = "ChooseFileControl";
            this.Size = new System.Drawing.Size(600, 23);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
