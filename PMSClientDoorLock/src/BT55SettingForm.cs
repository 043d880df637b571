/*
 * Dialog that edits the port, hotel id and hotel password of the stored BT55 settings. The
 * constructor loads the stored setting, or defaults when none is returned, and fills the controls
 * from it. OK validates the trimmed text, copies it back into that same object and stores it
 * through BT55SettingManager. PubDoor has no control, so it is stored with whatever value was
 * loaded. BT55DoorLock reads settings only when it is constructed, so saved changes apply after a
 * restart, as the success message asks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PMS.Client.DoorLock
{
    public class BT55SettingForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button okBtn;
        private Button cancelBtn;
        private GroupBox groupBox1;
        private TextBox hotelIdTxt;
        private ComboBox portCmb;
        private Label label2;
        private Label label1;
        private Label label6;
        private TextBox hotelPwdTxt;

        /// <summary>
        /// The one object that is loaded, edited and stored, which is why PubDoor keeps its value
        /// through a save.
        /// </summary>
        private BT55Setting btSetting;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 自动生成的代码
        /// <summary>
        /// Layout only: portCmb lists COM0 to COM4 and an empty entry, and LoadData and StoreData
        /// map those names to ports 0 to 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.hotelPwdTxt = new System.Windows.Forms.TextBox();
            this.hotelIdTxt = new System.Windows.Forms.TextBox();
            this.portCmb = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(229, 137);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 25);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "确 定";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(310, 137);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 25);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "取 消";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.hotelPwdTxt);
            this.groupBox1.Controls.Add(this.hotelIdTxt);
            this.groupBox1.Controls.Add(this.portCmb);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(22, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(375, 128);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(53, 96);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 11;
            this.label6.Text = "酒店密码";
            // 
            // hotelPwdTxt
            // 
            this.hotelPwdTxt.Location = new System.Drawing.Point(156, 87);
            this.hotelPwdTxt.Name = "hotelPwdTxt";
            this.hotelPwdTxt.PasswordChar = '*';
            this.hotelPwdTxt.Size = new System.Drawing.Size(145, 21);
            this.hotelPwdTxt.TabIndex = 10;
            // 
            // hotelIdTxt
            // 
            this.hotelIdTxt.Location = new System.Drawing.Point(156, 60);
            this.hotelIdTxt.Name = "hotelIdTxt";
            this.hotelIdTxt.Size = new System.Drawing.Size(145, 21);
            this.hotelIdTxt.TabIndex = 3;
            // 
            // portCmb
            // 
            this.portCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.portCmb.FormattingEnabled = true;
            this.portCmb.Items.AddRange(new object[] {
            "COM0",
            "COM1",
            "COM2",
            "COM3",
            "COM4",
            ""});
            this.portCmb.Location = new System.Drawing.Point(156, 20);
            this.portCmb.Name = "portCmb";
            this.portCmb.Size = new System.Drawing.Size(145, 20);
            this.portCmb.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(53, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "酒店标识";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(65, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "端  口";
            // 
            // BT55SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(432, 179);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BT55SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "必达门锁5.5接口设置";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        public BT55SettingForm()
        {
            InitializeComponent();
            btSetting = BT55SettingManager.GetInstance().LoadSetting();
            if (btSetting == null)
            {
                btSetting = new BT55Setting();
            }
            LoadData();
        }

        /// <summary>
        /// A port outside 0 to 4 leaves the port text empty.
        /// </summary>
        private void LoadData()
        {
            string port = "";
            switch (btSetting.Port)
            {
                case 0:
                    port = "COM0";
                    break;
                case 1:
                    port = "COM1";
                    break;
                case 2:
                    port = "COM2";
                    break;
                case 3:
                    port = "COM3";
                    break;
                case 4:
                    port = "COM4";
                    break;
            }
            this.portCmb.Text = port;
            this.hotelIdTxt.Text = btSetting.HotelId;
            this.hotelPwdTxt.Text = btSetting.HotelPwd;
        }

        /// <summary>
        /// Checks the text as StoreData stores it, trimmed: the fields are filled and the password
        /// is 6 digits.
        /// </summary>
        public bool ValidateData()
        {
            if (this.hotelIdTxt.Text.Trim().Length == 0)
            {
                MessageBox.Show("酒店标识不能为空!", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (this.hotelPwdTxt.Text.Trim().Length == 0)
            {
                MessageBox.Show("酒店密码不能为空!", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (this.hotelPwdTxt.Text.Trim().Length != 6 || this.hotelPwdTxt.Text.Trim().Any(c => c < '0' || c > '9'))
            {
                MessageBox.Show("酒店密码必须是6位数字!", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Text the switch does not know, such as the empty entry, stores port 0, while "COM3"
        /// stores 3.
        /// </summary>
        private void StoreData()
        {
            int port = 0;
            switch (this.portCmb.Text)
            {
                case "COM0":
                    port = 0;
                    break;
                case "COM1":
                    port = 1;
                    break;
                case "COM2":
                    port = 2;
                    break;
                case "COM3":
                    port = 3;
                    break;
                case "COM4":
                    port = 4;
                    break;
            }
            btSetting.Port = port;
            btSetting.HotelId = this.hotelIdTxt.Text.Trim();
            btSetting.HotelPwd = this.hotelPwdTxt.Text.Trim();
        }

        /// <summary>
        /// StoreData changes btSetting before StoreSetting runs, so on a failed store the dialog
        /// stays open holding the edited values. The 255 message is reused for that failure.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            if (ValidateData())
            {
                StoreData();
                if (!BT55SettingManager.GetInstance().StoreSetting(btSetting))
                {
                    BT55DoorLock.ShowReturnInfoDlg(255);
                    return;
                }
                MessageBox.Show("设置成功,请重新启动程序,让设置生效!", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Close();
            }
        }

        /// <summary>
        /// Closes without storing, since btSetting only changes in StoreData.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
