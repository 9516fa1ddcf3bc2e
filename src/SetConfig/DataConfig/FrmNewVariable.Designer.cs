namespace Zenrolor.Equips.SetConfig.DataConfig
{
    partial class FrmNewVariable
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblRemark = new System.Windows.Forms.Label();
            this.txtRemark = new System.Windows.Forms.TextBox();
            this.lblParam = new System.Windows.Forms.Label();
            this.cmbFunction = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtParam = new System.Windows.Forms.TextBox();
            this.txtLength = new System.Windows.Forms.TextBox();
            this.txtStart = new System.Windows.Forms.TextBox();
            this.lblFunction = new System.Windows.Forms.Label();
            this.lblLength = new System.Windows.Forms.Label();
            this.lblStart = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.txtFunction = new System.Windows.Forms.TextBox();
            this.txtMax = new System.Windows.Forms.TextBox();
            this.lblMax = new System.Windows.Forms.Label();
            this.txtSubtractor = new System.Windows.Forms.TextBox();
            this.lblSubtractor = new System.Windows.Forms.Label();
            this.cbBackViewSave = new System.Windows.Forms.CheckBox();
            this.txtAnotherName = new System.Windows.Forms.TextBox();
            this.lblAnotherName = new System.Windows.Forms.Label();
            this.btnSetting = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblRemark
            // 
            this.lblRemark.AutoSize = true;
            this.lblRemark.Location = new System.Drawing.Point(19, 187);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new System.Drawing.Size(41, 12);
            this.lblRemark.TabIndex = 42;
            this.lblRemark.Text = "说明：";
            // 
            // txtRemark
            // 
            this.txtRemark.Location = new System.Drawing.Point(89, 184);
            this.txtRemark.MaxLength = 30;
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(556, 21);
            this.txtRemark.TabIndex = 66;
            // 
            // lblParam
            // 
            this.lblParam.AutoSize = true;
            this.lblParam.Location = new System.Drawing.Point(341, 160);
            this.lblParam.Name = "lblParam";
            this.lblParam.Size = new System.Drawing.Size(41, 12);
            this.lblParam.TabIndex = 40;
            this.lblParam.Text = "参数：";
            // 
            // cmbFunction
            // 
            this.cmbFunction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFunction.FormattingEnabled = true;
            this.cmbFunction.Location = new System.Drawing.Point(405, 12);
            this.cmbFunction.Name = "cmbFunction";
            this.cmbFunction.Size = new System.Drawing.Size(240, 20);
            this.cmbFunction.TabIndex = 44;
            this.cmbFunction.SelectedIndexChanged += new System.EventHandler(this.cmbFunction_SelectedIndexChanged);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(405, 211);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(120, 23);
            this.btnOk.TabIndex = 77;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(89, 12);
            this.txtName.MaxLength = 100;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(240, 21);
            this.txtName.TabIndex = 11;
            // 
            // txtParam
            // 
            this.txtParam.Location = new System.Drawing.Point(405, 157);
            this.txtParam.Name = "txtParam";
            this.txtParam.Size = new System.Drawing.Size(240, 21);
            this.txtParam.TabIndex = 55;
            // 
            // txtLength
            // 
            this.txtLength.Location = new System.Drawing.Point(243, 81);
            this.txtLength.MaxLength = 10;
            this.txtLength.Name = "txtLength";
            this.txtLength.Size = new System.Drawing.Size(86, 21);
            this.txtLength.TabIndex = 33;
            this.txtLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_Int_KeyPress);
            // 
            // txtStart
            // 
            this.txtStart.Location = new System.Drawing.Point(89, 81);
            this.txtStart.MaxLength = 10;
            this.txtStart.Name = "txtStart";
            this.txtStart.Size = new System.Drawing.Size(86, 21);
            this.txtStart.TabIndex = 22;
            this.txtStart.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_Int_KeyPress);
            // 
            // lblFunction
            // 
            this.lblFunction.AutoSize = true;
            this.lblFunction.Location = new System.Drawing.Point(342, 16);
            this.lblFunction.Name = "lblFunction";
            this.lblFunction.Size = new System.Drawing.Size(41, 12);
            this.lblFunction.TabIndex = 33;
            this.lblFunction.Text = "函数：";
            // 
            // lblLength
            // 
            this.lblLength.AutoSize = true;
            this.lblLength.Location = new System.Drawing.Point(182, 84);
            this.lblLength.Name = "lblLength";
            this.lblLength.Size = new System.Drawing.Size(41, 12);
            this.lblLength.TabIndex = 32;
            this.lblLength.Text = "长度：";
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new System.Drawing.Point(19, 84);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(53, 12);
            this.lblStart.TabIndex = 31;
            this.lblStart.Text = "起始字：";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(19, 16);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(41, 12);
            this.lblName.TabIndex = 30;
            this.lblName.Text = "名称：";
            // 
            // txtFunction
            // 
            this.txtFunction.Location = new System.Drawing.Point(344, 38);
            this.txtFunction.Multiline = true;
            this.txtFunction.Name = "txtFunction";
            this.txtFunction.ReadOnly = true;
            this.txtFunction.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtFunction.Size = new System.Drawing.Size(301, 113);
            this.txtFunction.TabIndex = 78;
            // 
            // txtMax
            // 
            this.txtMax.Location = new System.Drawing.Point(89, 118);
            this.txtMax.MaxLength = 10;
            this.txtMax.Name = "txtMax";
            this.txtMax.Size = new System.Drawing.Size(86, 21);
            this.txtMax.TabIndex = 80;
            this.txtMax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_Int_KeyPress);
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(19, 121);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(53, 12);
            this.lblMax.TabIndex = 79;
            this.lblMax.Text = "最大值：";
            // 
            // txtSubtractor
            // 
            this.txtSubtractor.Location = new System.Drawing.Point(243, 118);
            this.txtSubtractor.MaxLength = 10;
            this.txtSubtractor.Name = "txtSubtractor";
            this.txtSubtractor.Size = new System.Drawing.Size(86, 21);
            this.txtSubtractor.TabIndex = 82;
            this.txtSubtractor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_Int_KeyPress);
            // 
            // lblSubtractor
            // 
            this.lblSubtractor.AutoSize = true;
            this.lblSubtractor.Location = new System.Drawing.Point(182, 121);
            this.lblSubtractor.Name = "lblSubtractor";
            this.lblSubtractor.Size = new System.Drawing.Size(41, 12);
            this.lblSubtractor.TabIndex = 81;
            this.lblSubtractor.Text = "减数：";
            // 
            // cbBackViewSave
            // 
            this.cbBackViewSave.AutoSize = true;
            this.cbBackViewSave.Location = new System.Drawing.Point(89, 156);
            this.cbBackViewSave.Name = "cbBackViewSave";
            this.cbBackViewSave.Size = new System.Drawing.Size(96, 16);
            this.cbBackViewSave.TabIndex = 83;
            this.cbBackViewSave.Text = "保存回放数据";
            this.cbBackViewSave.UseVisualStyleBackColor = true;
            // 
            // txtAnotherName
            // 
            this.txtAnotherName.Location = new System.Drawing.Point(89, 47);
            this.txtAnotherName.MaxLength = 100;
            this.txtAnotherName.Name = "txtAnotherName";
            this.txtAnotherName.Size = new System.Drawing.Size(148, 21);
            this.txtAnotherName.TabIndex = 84;
            // 
            // lblAnotherName
            // 
            this.lblAnotherName.AutoSize = true;
            this.lblAnotherName.Location = new System.Drawing.Point(19, 51);
            this.lblAnotherName.Name = "lblAnotherName";
            this.lblAnotherName.Size = new System.Drawing.Size(41, 12);
            this.lblAnotherName.TabIndex = 85;
            this.lblAnotherName.Text = "别名：";
            // 
            // btnSetting
            // 
            this.btnSetting.Location = new System.Drawing.Point(243, 46);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(86, 23);
            this.btnSetting.TabIndex = 86;
            this.btnSetting.Text = "设置(&S)";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(525, 211);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 23);
            this.btnCancel.TabIndex = 87;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmNewVariable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(681, 245);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSetting);
            this.Controls.Add(this.txtAnotherName);
            this.Controls.Add(this.lblAnotherName);
            this.Controls.Add(this.cbBackViewSave);
            this.Controls.Add(this.txtSubtractor);
            this.Controls.Add(this.lblSubtractor);
            this.Controls.Add(this.txtMax);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.txtFunction);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.txtRemark);
            this.Controls.Add(this.lblParam);
            this.Controls.Add(this.cmbFunction);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtParam);
            this.Controls.Add(this.txtLength);
            this.Controls.Add(this.txtStart);
            this.Controls.Add(this.lblFunction);
            this.Controls.Add(this.lblLength);
            this.Controls.Add(this.lblStart);
            this.Controls.Add(this.lblName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "FrmNewVariable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "添加设备变量";
            this.Shown += new System.EventHandler(this.FrmNewVariable_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblRemark;
        private System.Windows.Forms.TextBox txtRemark;
        private System.Windows.Forms.Label lblParam;
        private System.Windows.Forms.ComboBox cmbFunction;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtParam;
        private System.Windows.Forms.TextBox txtLength;
        private System.Windows.Forms.TextBox txtStart;
        private System.Windows.Forms.Label lblFunction;
        private System.Windows.Forms.Label lblLength;
        private System.Windows.Forms.Label lblStart;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtFunction;
        private System.Windows.Forms.TextBox txtMax;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.TextBox txtSubtractor;
        private System.Windows.Forms.Label lblSubtractor;
        private System.Windows.Forms.CheckBox cbBackViewSave;
        private System.Windows.Forms.TextBox txtAnotherName;
        private System.Windows.Forms.Label lblAnotherName;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.Button btnCancel;
    }
}
