/*
 * Edits one data entry of the factory's current group through a modal dialog. The constructor
 * stores the factory and the add/edit flag, builds the controls and replaces their captions with
 * localized resource strings. When the form is first shown it proposes a free name, fills the
 * function list, then loads either defaults or the fields of CurrentData. OK validates start,
 * length, range and name uniqueness, then writes the entry into CurrentData and stores it in
 * CurrentGroup.Data under its name, so the caller reads the result through the factory. Picking a
 * function shows where its implementation lives, and Setting opens a mapper dialog for the alias.
 */
using System;
using System.Windows.Forms;
using System.Text;
using Zenrolor.Maths;

namespace Zenrolor.Equips.SetConfig.DataConfig
{
    public partial class FrmNewVariable : Form
    {
        /// <summary>
        /// Shared with the caller: CurrentGroup and CurrentData are read throughout, and
        /// btnOk_Click may replace CurrentData with a new object, so the caller sees the outcome
        /// through this factory.
        /// </summary>
        private ConfigEquipFactory configEquipFactory;
        /// <summary>
        /// True for add. It picks the title and the defaults, sets how SameDataName treats matches,
        /// and decides whether OK creates a new Data or rewrites the current one.
        /// </summary>
        private bool isNew = true;
        /// <summary>
        /// Placeholder kept as the first combo item; code strips it from cmbFunction.Text with
        /// Replace before any lookup, so selecting it means no function.
        /// </summary>
        private readonly string _selectDefault = Zenrolor.Basic.LanguageHelper.PleaseSelect;

        public FrmNewVariable(ConfigEquipFactory configEquipFactory, bool isNew)
        {
            this.isNew = isNew;
            this.configEquipFactory = configEquipFactory;
            // InitUIMethod must run after InitializeComponent because it writes to controls
            // created there, and isNew must already be assigned because it picks the title.
            InitializeComponent();

            InitUIMethod();
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        protected void InitUIMethod()
        {
            //资源国际化
            if (isNew)
            {
                // Each caption comes from a resource key passed through StringParser, overriding
                // the fixed texts set in the designer file.
                this.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_Text_Add"));
            }
            else
            {
                this.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_Text_Edit"));
            }
            lblName.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblName_Text"));
            lblAnotherName.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblAnotherName_Text"));
            lblStart.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblStart_Text"));
            lblLength.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblLength_Text"));
            lblMax.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblMax_Text"));
            lblSubtractor.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblSubtractor_Text"));
            lblFunction.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblFunction_Text"));
            lblParam.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblParam_Text"));
            lblRemark.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_lblRemark_Text"));
            cbBackViewSave.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_FrmNewVariable_cbBackViewSave_Text"));

            btnSetting.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_btnSetting"));
            btnOk.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_btnOK"));
            btnCancel.Text = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString
                ("Zenrolor_Dialog_btnCancel"));


        }

        private void FrmNewVariable_Shown(object sender, EventArgs e)
        {
            // The combo is filled before IniDefault so that assigning cmbFunction.Text there can
            // select a matching item of the DropDownList list.
            IniFormComboBox();
            IniDefault();
        }

        private void IniFormComboBox()
        {
            // Tries D1, D2, … until SameDataName reports no clash; with D1 and D2 taken the loop
            // stops at D3. When editing, IniDefault later overwrites this with CurrentData.Name.
            int index = 0;
            do
            {
                index++;
                txtName.Text = "D" + index;
            } while (SameDataName(txtName.Text));
            // The list is rebuilt from scratch: placeholder at index 0, then every key of AllMaths
            // in the order the dictionary yields them.
            this.cmbFunction.Items.Clear();
            this.cmbFunction.Items.Add(_selectDefault);

            foreach (string key in Zenrolor.Maths.Factory.Instance.AllMaths.Keys)
            {
                this.cmbFunction.Items.Add(key);
            }
        }

        private void IniDefault()
        {
            // Adding, or editing with no current entry, gets start 0, length 1, no function, empty
            // texts and replay saving on; otherwise every field is copied from CurrentData.
            if (configEquipFactory.CurrentData == null || isNew)
            {
                txtStart.Text = "0";
                txtLength.Text = "1";
                cmbFunction.Text = _selectDefault;
                txtParam.Text = String.Empty;
                txtRemark.Text = String.Empty;
                txtMax.Text = String.Empty;
                txtSubtractor.Text = String.Empty;
                txtAnotherName.Text = String.Empty;
                cbBackViewSave.Checked = true;
                return;
            }
            txtName.Text = configEquipFactory.CurrentData.Name.ToString();
            txtStart.Text = configEquipFactory.CurrentData.Start.ToString();
            txtLength.Text = configEquipFactory.CurrentData.Len.ToString();
            // The two Factory helpers derive the function name and its parameter from the stored
            // Method text, which btnOk_Click writes in the form name(param).
            cmbFunction.Text = Zenrolor.Maths.Factory.Instance.GetMethodName(configEquipFactory.CurrentData.Method.ToString());
            txtParam.Text = Zenrolor.Maths.Factory.Instance.GetMethodParameter(configEquipFactory.CurrentData.Method.ToString());
            txtRemark.Text = configEquipFactory.CurrentData.Remark.ToString();
            txtMax.Text = configEquipFactory.CurrentData.Max.ToString();
            txtSubtractor.Text = configEquipFactory.CurrentData.Subtractor.ToString();
            txtAnotherName.Text = configEquipFactory.CurrentData.RunName.ToString();
            cbBackViewSave.Checked = configEquipFactory.CurrentData.IsSave;
        }

        //点击是只能输入数字
        private void textBox_Int_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits, backspace and '.' get through. The '.' can reach the start and length
            // boxes, where int.TryParse then rejects it on OK. Pasted text is not filtered here.
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar != '\b' && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }
        }

        private void cmbFunction_SelectedIndexChanged(object sender, EventArgs e)
        {
            IMath math = null;
            // Stripping the placeholder means that selecting it finds no function, so math stays
            // null and the description box is cleared.
            Zenrolor.Maths.Factory.Instance.AllMaths.TryGetValue(cmbFunction.Text.Replace(_selectDefault, string.Empty), out math);
            if (math == null)
            {
                this.txtFunction.Text = String.Empty;
                return;
            }
            StringBuilder sb = new StringBuilder();
            string msg1 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg1"));
            string msg2 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg2"));
            string msg3 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg3"));
            // msg1 and msg2 prefix the assembly's file name and the type's full name on the same
            // line; msg3 gets its own line, with the caption below it.
            sb.Append(msg1).AppendLine(new System.IO.FileInfo(math.GetType().Assembly.Location).Name);
            sb.Append(msg2).AppendLine(math.GetType().FullName);
            sb.AppendLine(msg3).AppendLine(math.Caption);
            this.txtFunction.Text = sb.ToString();
        }

        /// <summary>
        /// 检查是否存在相同的名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool SameDataName(string name)
        {
            // With isNew, or an edit with no current data, any match counts as a duplicate. When
            // editing, only a match whose name differs from CurrentData's own name counts, so
            // keeping the current name is allowed. Both branches read CurrentGroup, so it must be
            // set before the dialog opens.
            foreach (BaseInfo.Data data in configEquipFactory.CurrentGroup.Data.Values)
            {
                if (data.Name.Equals(name))
                {
                    if (isNew || configEquipFactory.CurrentData == null)
                        return true;
                    else if (data.Name != configEquipFactory.CurrentData.Name)
                        return true;
                }
            }
            return false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Checks run in this order: start parses, start is not negative, length parses, length
            // is positive, range fits, name is unique. The first failure shows its message and
            // leaves the dialog open with nothing changed.
            int start = 0;
            if (!int.TryParse(txtStart.Text, out start))
            {
                string msg4 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg4"));
                MessageBox.Show(msg4, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (start < 0)
            {
                string msg5 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg5"));
                MessageBox.Show(msg5, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            int len = 0;
            if (!int.TryParse(txtLength.Text, out len))
            {
                string msg6 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg6"));
                MessageBox.Show(msg6, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (len <= 0)
            {
                string msg7 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg7"));
                MessageBox.Show(msg7, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            //起始地址是否超出范围
            if ((start + len) > configEquipFactory.CurrentGroup.Len)
            {
                string msg8 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg8"));
                MessageBox.Show(msg8, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Run after the numeric checks, with the same add/edit rule used for the proposed
            // default name.
            if (SameDataName(txtName.Text))
            {
                string msg9 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg9"));
                MessageBox.Show(msg9, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The group is touched only after all checks pass. Editing removes the entry under its
            // old name first, so a renamed entry can be added again under its new name at the end.
            if (isNew || configEquipFactory.CurrentData == null)
            {
                configEquipFactory.CurrentData = new BaseInfo.Data();
            }
            else
            {
                configEquipFactory.CurrentGroup.Data.Remove(configEquipFactory.CurrentData.Name);
            }
            configEquipFactory.CurrentData.Name = txtName.Text;
            configEquipFactory.CurrentData.Start = start;
            configEquipFactory.CurrentData.Len = len;

            configEquipFactory.CurrentData.Max = txtMax.Text;
            configEquipFactory.CurrentData.Subtractor = txtSubtractor.Text;
            configEquipFactory.CurrentData.RunName = this.txtAnotherName.Text;
            // Cleared first so that an entry whose function is deselected loses its old Method; a
            // function F with parameter 2 is stored as F(2).
            configEquipFactory.CurrentData.Method = string.Empty;
            configEquipFactory.CurrentData.IsSave = this.cbBackViewSave.Checked;

            //不设函数也可以设备
            if (!string.IsNullOrWhiteSpace(cmbFunction.Text.Replace(_selectDefault, string.Empty)))
            {
                configEquipFactory.CurrentData.Method = String.Format("{0}({1})", cmbFunction.Text, txtParam.Text);
            }

            configEquipFactory.CurrentData.Remark = txtRemark.Text;
            // The key is the name just written, so it matches what SameDataName and the Remove in
            // the edit branch later look up.
            configEquipFactory.CurrentGroup.Data.Add(configEquipFactory.CurrentData.Name, configEquipFactory.CurrentData);
            // Setting DialogResult to OK is how the caller knows the group was changed; Cancel
            // leaves it untouched.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            // The mapper is keyed by the alias, so an empty or blank alias is refused with a
            // message instead of opening it.
            if (string.IsNullOrWhiteSpace(this.txtAnotherName.Text))
            {
                string msg10 = ICSharpCode.Core.StringParser.Parse(ICSharpCode.Core.ResourceService.GetString("Zenrolor_Dialog_FrmNewVariable_msg10"));
                MessageBox.Show(msg10, Zenrolor.Basic.LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The mapper dialog is modal and disposed when it closes; nothing from it is read back
            // into this form.
            using (FrmDataFieldMapper mapper = new FrmDataFieldMapper(this.txtAnotherName.Text))
            {
                mapper.ShowDialog(this);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel is also the form's CancelButton and already carries DialogResult.Cancel
            // from the designer, so Esc and this click both close the dialog without saving.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
