/*
 * Dialog that adds or edits one data block, a Group, in the Group collection of the factory's
 * current equipment. The constructor stores the mode and sets localized captions. On Shown, the
 * fields are filled with defaults or with the current group's values. OK checks start, length and
 * name, writes the inputs into CurrentGroup and stores it under its name in CurrentEquip.Group.
 * CurrentEquip must be set before the dialog opens, since the name check and the save both use it.
 */
namespace Zenrolor.Equips.SetConfig.DataConfig {
  using Zenrolor.Basic;
  using ICSharpCode.Core;
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Windows.Forms;

  public class FrmNewBlock : Form {
    private IContainer components;
    private ConfigEquipFactory configEquipFactory;
    /// <summary>
    /// True selects add mode; in edit mode a null CurrentGroup also falls back to add behaviour,
    /// both on show and on save.
    /// </summary>
    private bool isNew = true;
    private Button btnCancel;
    private Button btnOk;
    private CheckBox cbAutoRead;
    private ComboBox cmbPermission;
    private Label lblBlockNum;
    private Label lblLength;
    private Label lblName;
    private Label lblPermission;
    private Label lblRemark;
    private Label lblStart;
    private TextBox txtBlockNum;
    private TextBox txtLength;
    private TextBox txtName;
    private TextBox txtRemark;
    private TextBox txtStart;

    public FrmNewBlock(ConfigEquipFactory configEquipFactory, bool isNew) {
      this.isNew = isNew;
      this.configEquipFactory = configEquipFactory;
      this.InitializeComponent();
      // Must follow InitializeComponent, since the controls have to exist; the localized strings
      // then replace the designer's fixed captions.
      this.InitUIMethod();
    }

    protected void InitUIMethod() {
      if (this.isNew) {
        Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_Text_Add"));
      } else {
        Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_Text_Edit"));
      }
      this.lblName.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_lblName_Text"));
      this.lblBlockNum.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_lblBlockNum_Text"));
      this.lblStart.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_lblStart_Text"));
      this.lblLength.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_lblLength_Text"));
      this.lblPermission.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_lblPermission_Text"));
      this.lblRemark.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_lblRemark_Text"));
      this.cbAutoRead.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_cbAutoRead_Text"));
      this.btnOk.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnOK"));
      this.btnCancel.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnCancel"));
    }

    private void btnCancel_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
    }

    private void btnOk_Click(object sender, EventArgs e) {
      // Checks run in order: start parses, start is not negative, length parses, length is
      // positive, name is free. The first failure shows its message and returns, leaving the
      // dialog open with the input kept. The key filter lets '.' through, so "1.5" reaches
      // TryParse and is rejected here.
      int start = 0;
      if (!int.TryParse(this.txtStart.Text, out start)) {
        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_msg1"));
        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return;
      }
      if (start < 0) {
        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_msg2"));
        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return;
      }
      int length = 0;
      if (!int.TryParse(this.txtLength.Text, out length)) {
        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_msg3"));
        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return;
      }
      if (length <= 0) {
        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_msg4"));
        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return;
      }
      if (this.SameGroupName(this.txtName.Text)) {
        string message = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewBlock_msg5"));
        MessageBox.Show(message, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      } else {
        // In edit mode the entry is removed under its old name before Name is overwritten below,
        // because the collection is keyed by name; a rename would otherwise leave the old key
        // behind.
        if (this.isNew || (this.configEquipFactory.CurrentGroup == null)) {
          this.configEquipFactory.CurrentGroup = new Zenrolor.Equips.BaseInfo.Group();
        } else {
          this.configEquipFactory.CurrentEquip.Group.Remove(this.configEquipFactory.CurrentGroup.Name);
        }
        this.configEquipFactory.CurrentGroup.Name = this.txtName.Text;
        this.configEquipFactory.CurrentGroup.Block = this.txtBlockNum.Text;
        this.configEquipFactory.CurrentGroup.Start = start;
        this.configEquipFactory.CurrentGroup.Len = length;
        this.configEquipFactory.CurrentGroup.IsAutoRead = this.cbAutoRead.Checked;
        // Combo items are ordered Read, Write, ReadWrite, so indexes 0, 1 and 2 map to FileAccess
        // values 1 (Read), 2 (Write) and 3 (ReadWrite).
        this.configEquipFactory.CurrentGroup.Access = (FileAccess)(this.cmbPermission.SelectedIndex + 1);
        this.configEquipFactory.CurrentGroup.Remark = this.txtRemark.Text;
        // The key is the Name just assigned, so an edited group is stored again under its new
        // name.
        this.configEquipFactory.CurrentEquip.Group.Add(this.configEquipFactory.CurrentGroup.Name, this.configEquipFactory.CurrentGroup);
        DialogResult = DialogResult.OK;
        Close();
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Defaults load when the form is first shown, not in the constructor, so they reflect the
    /// factory's state at that moment.
    /// </summary>
    private void FrmNewBlock_Shown(object sender, EventArgs e) {
      this.IniDefault();
    }

    private void IniDefault() {
      if (this.isNew || (this.configEquipFactory.CurrentGroup == null)) {
        // Picks the first unused name in the series B1, B2, and so on; if B1 and B2 exist, the
        // loop tests both and stops at B3.
        int index = 0;
        do {
          index++;
          this.txtName.Text = "B" + index.ToString();
        }
        while (this.SameGroupName(this.txtName.Text));
        this.txtBlockNum.Text = string.Empty;
        this.txtStart.Text = "0";
        this.txtLength.Text = "10";
        // On a DropDownList, setting Text selects the item with that text, here index 2.
        this.cmbPermission.Text = "ReadWrite";
        this.txtRemark.Text = string.Empty;
        this.cbAutoRead.Checked = true;
      } else {
        this.txtName.Text = this.configEquipFactory.CurrentGroup.Name.ToString();
        this.txtBlockNum.Text = this.configEquipFactory.CurrentGroup.Block.ToString();
        this.txtStart.Text = this.configEquipFactory.CurrentGroup.Start.ToString();
        this.txtLength.Text = this.configEquipFactory.CurrentGroup.Len.ToString();
        // FileAccess.ToString yields "Read", "Write" or "ReadWrite", the same texts as the combo
        // items, so the saved permission is selected again.
        this.cmbPermission.Text = this.configEquipFactory.CurrentGroup.Access.ToString();
        this.txtRemark.Text = this.configEquipFactory.CurrentGroup.Remark.ToString();
        this.cbAutoRead.Checked = this.configEquipFactory.CurrentGroup.IsAutoRead;
      }
    }

    private void InitializeComponent() {
      this.btnOk = new Button();
      this.txtName = new TextBox();
      this.txtLength = new TextBox();
      this.txtStart = new TextBox();
      this.txtBlockNum = new TextBox();
      this.lblPermission = new Label();
      this.lblLength = new Label();
      this.lblStart = new Label();
      this.lblBlockNum = new Label();
      this.lblName = new Label();
      this.txtRemark = new TextBox();
      this.lblRemark = new Label();
      this.cmbPermission = new ComboBox();
      this.cbAutoRead = new CheckBox();
      this.btnCancel = new Button();
      base.SuspendLayout();
      this.btnOk.Location = new Point(181, 221);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new Size(75, 23);
      this.btnOk.TabIndex = 8;
      this.btnOk.Text = "确定(&O)";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      this.txtName.Location = new Point(95, 16);
      this.txtName.MaxLength = 20;
      this.txtName.Name = "txtName";
      this.txtName.Size = new Size(236, 21);
      this.txtName.TabIndex = 1;
      this.txtLength.Location = new Point(95, 118);
      this.txtLength.MaxLength = 20;
      this.txtLength.Name = "txtLength";
      this.txtLength.Size = new Size(236, 21);
      this.txtLength.TabIndex = 4;
      this.txtLength.KeyPress += new KeyPressEventHandler(this.textBox_Int_KeyPress);
      this.txtStart.Location = new Point(95, 84);
      this.txtStart.MaxLength = 20;
      this.txtStart.Name = "txtStart";
      this.txtStart.Size = new Size(236, 21);
      this.txtStart.TabIndex = 3;
      this.txtStart.KeyPress += new KeyPressEventHandler(this.textBox_Int_KeyPress);
      this.txtBlockNum.Location = new Point(95, 50);
      this.txtBlockNum.MaxLength = 4096;
      this.txtBlockNum.Name = "txtBlockNum";
      this.txtBlockNum.Size = new Size(236, 21);
      this.txtBlockNum.TabIndex = 2;
      this.lblPermission.AutoSize = true;
      this.lblPermission.Location = new Point(20, 156);
      this.lblPermission.Name = "lblPermission";
      this.lblPermission.Size = new Size(41, 12);
      this.lblPermission.TabIndex = 16;
      this.lblPermission.Text = "权限：";
      this.lblLength.AutoSize = true;
      this.lblLength.Location = new Point(20, 122);
      this.lblLength.Name = "lblLength";
      this.lblLength.Size = new Size(41, 12);
      this.lblLength.TabIndex = 15;
      this.lblLength.Text = "长度：";
      this.lblStart.AutoSize = true;
      this.lblStart.Location = new Point(20, 88);
      this.lblStart.Name = "lblStart";
      this.lblStart.Size = new Size(53, 12);
      this.lblStart.TabIndex = 14;
      this.lblStart.Text = "起始字：";
      this.lblBlockNum.AutoSize = true;
      this.lblBlockNum.Location = new Point(20, 54);
      this.lblBlockNum.Name = "lblBlockNum";
      this.lblBlockNum.Size = new Size(41, 12);
      this.lblBlockNum.TabIndex = 13;
      this.lblBlockNum.Text = "块号：";
      this.lblName.AutoSize = true;
      this.lblName.Location = new Point(20, 20);
      this.lblName.Name = "lblName";
      this.lblName.Size = new Size(41, 12);
      this.lblName.TabIndex = 12;
      this.lblName.Text = "名称：";
      this.txtRemark.Location = new Point(95, 185);
      this.txtRemark.MaxLength = 30;
      this.txtRemark.Name = "txtRemark";
      this.txtRemark.Size = new Size(236, 21);
      this.txtRemark.TabIndex = 6;
      this.lblRemark.AutoSize = true;
      this.lblRemark.Location = new Point(20, 190);
      this.lblRemark.Name = "lblRemark";
      this.lblRemark.Size = new Size(41, 12);
      this.lblRemark.TabIndex = 23;
      this.lblRemark.Text = "说明：";
      this.cmbPermission.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbPermission.FormattingEnabled = true;
      this.cmbPermission.Items.AddRange(new object[] { "Read", "Write", "ReadWrite" });
      this.cmbPermission.Location = new Point(95, 152);
      this.cmbPermission.Name = "cmbPermission";
      this.cmbPermission.Size = new Size(236, 20);
      this.cmbPermission.TabIndex = 5;
      this.cbAutoRead.AutoSize = true;
      this.cbAutoRead.Location = new Point(95, 225);
      this.cbAutoRead.Name = "cbAutoRead";
      this.cbAutoRead.Size = new Size(72, 16);
      this.cbAutoRead.TabIndex = 7;
      this.cbAutoRead.Text = "自动读取";
      this.cbAutoRead.UseVisualStyleBackColor = true;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new Point(256, 221);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(75, 23);
      this.btnCancel.TabIndex = 9;
      this.btnCancel.Text = "取消(&C)";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
      base.AutoScaleDimensions = new SizeF(6f, 12f);
      base.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      base.ClientSize = new Size(351, 256);
      base.Controls.Add(this.btnCancel);
      base.Controls.Add(this.cbAutoRead);
      base.Controls.Add(this.cmbPermission);
      base.Controls.Add(this.txtRemark);
      base.Controls.Add(this.lblRemark);
      base.Controls.Add(this.btnOk);
      base.Controls.Add(this.txtName);
      base.Controls.Add(this.txtLength);
      base.Controls.Add(this.txtStart);
      base.Controls.Add(this.txtBlockNum);
      base.Controls.Add(this.lblPermission);
      base.Controls.Add(this.lblLength);
      base.Controls.Add(this.lblStart);
      base.Controls.Add(this.lblBlockNum);
      base.Controls.Add(this.lblName);
      base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      base.MaximizeBox = false;
      base.Name = "FrmNewBlock";
      base.StartPosition = FormStartPosition.CenterParent;
      this.Text = "添加数据块";
      base.Shown += new EventHandler(this.FrmNewBlock_Shown);
      base.ResumeLayout(false);
      base.PerformLayout();
    }

    private void textBox_Int_KeyPress(object sender, KeyPressEventArgs e) {
      // Only digits, backspace and '.' get through. A typed '-' is dropped, so the start and
      // length checks mainly catch pasted text.
      if (((e.KeyChar < '0') || (e.KeyChar > '9')) && (((e.KeyChar != '\b') && (e.KeyChar != '.')))) {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Returns true when another group in the current equipment already uses the name. Equals
    /// compares ordinally and is case-sensitive, so "b1" does not clash with "B1".
    /// </summary>
    private bool SameGroupName(string name) {
      foreach (Zenrolor.Equips.BaseInfo.Group group in this.configEquipFactory.CurrentEquip.Group.Values) {
        // In edit mode the group's own current name does not count as a clash, so saving without
        // renaming passes. A new block, or an edit with no current group, matches against every name.
        if (group.Name.Equals(name) && (this.isNew || (this.configEquipFactory.CurrentGroup == null) || (group.Name != this.configEquipFactory.CurrentGroup.Name))) {
          return true;
        }
      }
      return false;
    }
  }
}
