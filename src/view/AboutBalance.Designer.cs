namespace SMSClient.view
{
    partial class AboutBalance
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.accountlb = new System.Windows.Forms.Label();
            this.balancelb = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.mmsbalancelb = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial Narrow", 15.75F);
            this.label1.Location = new System.Drawing.Point(52, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(166, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "登陆用户账户：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial Narrow", 15.75F);
            this.label2.Location = new System.Drawing.Point(54, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(166, 25);
            this.label2.TabIndex = 1;
            this.label2.Text = "短信剩余条数：";
            // 
            // accountlb
            // 
            this.accountlb.AutoSize = true;
            this.accountlb.BackColor = System.Drawing.SystemColors.Control;
            this.accountlb.Font = new System.Drawing.Font("Arial Narrow", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.accountlb.ForeColor = System.Drawing.Color.Black;
            this.accountlb.Location = new System.Drawing.Point(226, 23);
            this.accountlb.Name = "accountlb";
            this.accountlb.Size = new System.Drawing.Size(68, 25);
            this.accountlb.TabIndex = 11;
            this.accountlb.Text = "testuser";
            // 
            // balancelb
            // 
            this.balancelb.AutoSize = true;
            this.balancelb.BackColor = System.Drawing.SystemColors.Control;
            this.balancelb.Font = new System.Drawing.Font("Arial Narrow", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.balancelb.ForeColor = System.Drawing.Color.Black;
            this.balancelb.Location = new System.Drawing.Point(226, 69);
            this.balancelb.Name = "balancelb";
            this.balancelb.Size = new System.Drawing.Size(22, 25);
            this.balancelb.TabIndex = 13;
            this.balancelb.Text = "0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial Narrow", 15.75F);
            this.label3.Location = new System.Drawing.Point(52, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(166, 25);
            this.label3.TabIndex = 14;
            this.label3.Text = "彩信剩余条数：";
            // 
            // mmsbalancelb
            // 
            this.mmsbalancelb.AutoSize = true;
            this.mmsbalancelb.Font = new System.Drawing.Font("Arial Narrow", 15.75F);
            this.mmsbalancelb.Location = new System.Drawing.Point(226, 118);
            this.mmsbalancelb.Name = "mmsbalancelb";
            this.mmsbalancelb.Size = new System.Drawing.Size(22, 25);
            this.mmsbalancelb.TabIndex = 15;
            this.mmsbalancelb.Text = "0";
            // 
            // AboutBalance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 169);
            this.Controls.Add(this.mmsbalancelb);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.balancelb);
            this.Controls.Add(this.accountlb);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "AboutBalance";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "关于账户信息余额";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label accountlb;
        private System.Windows.Forms.Label balancelb;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label mmsbalancelb;
    }
}
