using ICSharpCode.Core;
namespace Zenrolor.Equips.SetConfig.DataConfig
{
    public class FrmDataFieldMapper : System.Windows.Forms.Form
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblDataField;
        private System.Windows.Forms.TextBox txtDataField;
        private System.Windows.Forms.ComboBox cmbDataTable;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblDataTable;
        private System.Windows.Forms.Label lblVariable;
        private System.Windows.Forms.TextBox txtVariable;
        private System.Windows.Forms.Button btnCancel;

        public FrmDataFieldMapper(string anotherName)
        {
            InitializeComponent();

            InitUIMethod();

            PlcSchema.Instance.ProjectPath = new System.IO.FileInfo(Equips.Factory.Instance.ConfigFile).Directory.FullName;

            this.txtVariable.Text = anotherName;
            this.cmbDataTable.Items.Clear();
            this.cmbDataTable.Items.Add("PmtRecipe");
            this.cmbDataTable.SelectedIndex = 0;
        }

        #region 初始化界面信息
        /// <summary>
        /// 初始化界面信息
        /// </summary>
        protected void InitUIMethod()
        {
            //加载文本
            this.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmDataFieldMapper_Text"));
            this.lblVariable.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmDataFieldMapper_lblVariable_Text"));
            this.lblDataTable.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmDataFieldMapper_lblDataTable_Text"));
            this.lblDataField.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmDataFieldMapper_lblDataField_Text"));
            this.btnOk.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnOK"));
            this.btnCancel.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnCancel"));
        }
        #endregion

        #region 界面事件
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            string sMsg;

            //数据字段不能为空
            if (string.IsNullOrWhiteSpace(this.txtDataField.Text))
            {
                sMsg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmDataFieldMapper_msg1"));
                System.Windows.Forms.MessageBox.Show(sMsg, Basic.LanguageHelper.Caption,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            //更新节点值
            PlcSchema.Instance.UpdateNodeValueToPlcSchema(this.txtVariable.Text, this.txtDataField.Text);

            sMsg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmDataFieldMapper_msg2"));
            System.Windows.Forms.MessageBox.Show(sMsg, Basic.LanguageHelper.Caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

            this.Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        #endregion

        #region 清除所有正在使用的资源。
        /// <summary> 
        /// 清除所有正在使用的资源。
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
        #endregion

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDataField = new System.Windows.Forms.Label();
            this.txtDataField = new System.Windows.Forms.TextBox();
            this.cmbDataTable = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblDataTable = new System.Windows.Forms.Label();
            this.lblVariable = new System.Windows.Forms.Label();
            this.txtVariable = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDataField
            // 
            this.lblDataField.AutoSize = true;
            this.lblDataField.Location = new System.Drawing.Point(13, 91);
            this.lblDataField.Name = "lblDataField";
            this.lblDataField.Size = new System.Drawing.Size(65, 12);
            this.lblDataField.TabIndex = 42;
            this.lblDataField.Text = "数据字段：";
            // 
            // txtDataField
            // 
            this.txtDataField.Location = new System.Drawing.Point(86, 87);
            this.txtDataField.MaxLength = 30;
            this.txtDataField.Name = "txtDataField";
            this.txtDataField.Size = new System.Drawing.Size(240, 21);
            this.txtDataField.TabIndex = 66;
            // 
            // cmbDataTable
            // 
            this.cmbDataTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataTable.FormattingEnabled = true;
            this.cmbDataTable.Location = new System.Drawing.Point(86, 49);
            this.cmbDataTable.Name = "cmbDataTable";
            this.cmbDataTable.Size = new System.Drawing.Size(240, 20);
            this.cmbDataTable.TabIndex = 44;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(158, 126);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(81, 23);
            this.btnOk.TabIndex = 77;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblDataTable
            // 
            this.lblDataTable.AutoSize = true;
            this.lblDataTable.Location = new System.Drawing.Point(13, 53);
            this.lblDataTable.Name = "lblDataTable";
            this.lblDataTable.Size = new System.Drawing.Size(65, 12);
            this.lblDataTable.TabIndex = 33;
            this.lblDataTable.Text = "数据表格：";
            // 
            // lblVariable
            // 
            this.lblVariable.AutoSize = true;
            this.lblVariable.Location = new System.Drawing.Point(13, 15);
            this.lblVariable.Name = "lblVariable";
            this.lblVariable.Size = new System.Drawing.Size(65, 12);
            this.lblVariable.TabIndex = 78;
            this.lblVariable.Text = "设备变量：";
            // 
            // txtVariable
            // 
            this.txtVariable.Location = new System.Drawing.Point(86, 11);
            this.txtVariable.MaxLength = 30;
            this.txtVariable.Name = "txtVariable";
            this.txtVariable.ReadOnly = true;
            this.txtVariable.Size = new System.Drawing.Size(240, 21);
            this.txtVariable.TabIndex = 79;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(245, 126);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(81, 23);
            this.btnCancel.TabIndex = 80;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmDataFieldMapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(346, 161);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblVariable);
            this.Controls.Add(this.txtVariable);
            this.Controls.Add(this.lblDataField);
            this.Controls.Add(this.txtDataField);
            this.Controls.Add(this.cmbDataTable);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblDataTable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "FrmDataFieldMapper";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设备变量与数据字段映射";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
