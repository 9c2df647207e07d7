/*
 * Shows an "About" dialog with the program name, the application version and the core library
 * version in a fixed-border window that sizes itself to its content. Callers fill the two version
 * labels through VersionStr and CoreVersionStr. Both labels show "-" until they are set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FwLoader.View
{
	/// <summary>
	/// Окно "О программе"
	/// </summary>
	public class AboutForm : Form
	{
		private IContainer components;

		#region Ссылки на элементы интерфейса

		private TableLayoutPanel _wrapTableLayoutPanel;
		private Label _programNameLabel;
		private TableLayoutPanel _versionTableLayoutPanel;
		private Label _versionTextLabel;
		private Label _versionLabel;
		private Label _coreVersionTextLabel;
		private Label _coreVersionLabel;
		private Label _companyLabel;
		#endregion

		public string VersionStr
		{
			get
			{
				return _versionLabel.Text;
			}
			set
			{
				// A null value shows "-", the designer's initial text, so the getter never returns
				// null after a null is assigned.
				_versionLabel.Text = value ?? "-";
			}
		}

		public string CoreVersionStr
		{
			get
			{
				return _coreVersionLabel.Text;
			}
			set
			{
				_coreVersionLabel.Text = value ?? "-";
			}
		}

		/// <summary>
		/// Инициализация класса
		/// </summary>
		public AboutForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Очистить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			// Nothing in this class assigns components, so this null check keeps disposal from
			// throwing.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this._wrapTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._programNameLabel = new System.Windows.Forms.Label();
			this._companyLabel = new System.Windows.Forms.Label();
			this._versionTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._versionTextLabel = new System.Windows.Forms.Label();
			this._versionLabel = new System.Windows.Forms.Label();
			this._coreVersionTextLabel = new System.Windows.Forms.Label();
			this._coreVersionLabel = new System.Windows.Forms.Label();
			this._wrapTableLayoutPanel.SuspendLayout();
			this._versionTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _wrapTableLayoutPanel
			// 
			this._wrapTableLayoutPanel.AutoSize = true;
			this._wrapTableLayoutPanel.ColumnCount = 1;
			this._wrapTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._wrapTableLayoutPanel.Controls.Add(this._programNameLabel, 0, 0);
			this._wrapTableLayoutPanel.Controls.Add(this._companyLabel, 0, 2);
			this._wrapTableLayoutPanel.Controls.Add(this._versionTableLayoutPanel, 0, 1);
			this._wrapTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._wrapTableLayoutPanel.Location = new System.Drawing.Point(4, 4);
			this._wrapTableLayoutPanel.Name = "_wrapTableLayoutPanel";
			this._wrapTableLayoutPanel.RowCount = 3;
			this._wrapTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._wrapTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._wrapTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._wrapTableLayoutPanel.Size = new System.Drawing.Size(240, 114);
			this._wrapTableLayoutPanel.TabIndex = 0;
			// 
			// _programNameLabel
			// 
			this._programNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this._programNameLabel.AutoSize = true;
			this._programNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._programNameLabel.Location = new System.Drawing.Point(56, 5);
			this._programNameLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this._programNameLabel.Name = "_programNameLabel";
			this._programNameLabel.Size = new System.Drawing.Size(128, 20);
			this._programNameLabel.TabIndex = 1;
			this._programNameLabel.Text = "Firmware Loader";
			// 
			// _companyLabel
			// 
			this._companyLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this._companyLabel.AutoSize = true;
			this._companyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._companyLabel.Location = new System.Drawing.Point(13, 93);
			this._companyLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this._companyLabel.Name = "_companyLabel";
			this._companyLabel.Size = new System.Drawing.Size(214, 16);
			this._companyLabel.TabIndex = 3;
			this._companyLabel.Text = "Copyright © 2021 Belvevik - Systems";
			// 
			// _versionTableLayoutPanel
			// 
			this._versionTableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this._versionTableLayoutPanel.AutoSize = true;
			this._versionTableLayoutPanel.ColumnCount = 2;
			this._versionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._versionTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._versionTableLayoutPanel.Controls.Add(this._versionTextLabel, 0, 0);
			this._versionTableLayoutPanel.Controls.Add(this._versionLabel, 1, 0);
			this._versionTableLayoutPanel.Controls.Add(this._coreVersionTextLabel, 0, 1);
			this._versionTableLayoutPanel.Controls.Add(this._coreVersionLabel, 1, 1);
			this._versionTableLayoutPanel.Location = new System.Drawing.Point(44, 33);
			this._versionTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._versionTableLayoutPanel.Name = "_versionTableLayoutPanel";
			this._versionTableLayoutPanel.RowCount = 2;
			this._versionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._versionTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._versionTableLayoutPanel.Size = new System.Drawing.Size(151, 52);
			this._versionTableLayoutPanel.TabIndex = 2;
			// 
			// _versionTextLabel
			// 
			this._versionTextLabel.AutoSize = true;
			this._versionTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._versionTextLabel.Location = new System.Drawing.Point(3, 5);
			this._versionTextLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this._versionTextLabel.Name = "_versionTextLabel";
			this._versionTextLabel.Size = new System.Drawing.Size(57, 16);
			this._versionTextLabel.TabIndex = 0;
			this._versionTextLabel.Text = "Version:";
			// 
			// _versionLabel
			// 
			this._versionLabel.AutoSize = true;
			this._versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._versionLabel.Location = new System.Drawing.Point(136, 5);
			this._versionLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this._versionLabel.Name = "_versionLabel";
			this._versionLabel.Size = new System.Drawing.Size(12, 16);
			this._versionLabel.TabIndex = 1;
			this._versionLabel.Text = "-";
			// 
			// _coreVersionTextLabel
			// 
			this._coreVersionTextLabel.AutoSize = true;
			this._coreVersionTextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._coreVersionTextLabel.Location = new System.Drawing.Point(3, 31);
			this._coreVersionTextLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this._coreVersionTextLabel.Name = "_coreVersionTextLabel";
			this._coreVersionTextLabel.Size = new System.Drawing.Size(127, 16);
			this._coreVersionTextLabel.TabIndex = 2;
			this._coreVersionTextLabel.Text = "Core library version:";
			// 
			// _coreVersionLabel
			// 
			this._coreVersionLabel.AutoSize = true;
			this._coreVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._coreVersionLabel.Location = new System.Drawing.Point(136, 31);
			this._coreVersionLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
			this._coreVersionLabel.Name = "_coreVersionLabel";
			this._coreVersionLabel.Size = new System.Drawing.Size(12, 16);
			this._coreVersionLabel.TabIndex = 3;
			this._coreVersionLabel.Text = "-";
			// 
			// AboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(248, 122);
			this.Controls.Add(this._wrapTableLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.Padding = new System.Windows.Forms.Padding(4);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "О программе";
			this._wrapTableLayoutPanel.ResumeLayout(false);
			this._wrapTableLayoutPanel.PerformLayout();
			this._versionTableLayoutPanel.ResumeLayout(false);
			this._versionTableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
