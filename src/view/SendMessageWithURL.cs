/*
 * Dialog that takes a WAP address, splits off the numeric id after /index/, and shows the
 * estimated length and message count. On confirmation it passes the shortened address and the id
 * to SendMessage. The caller sets the word count and signature before showing it.
 */
using System;
using System.Windows.Forms;
using SMSClient.util;

namespace SMSClient.view
{
    public partial class SendMessageWithURL : Form
    {
        /// <summary>
        /// Length of the message text without the address, set through setWordCount.
        /// </summary>
        private int wordsCount;

        private String signature = "";

        public SendMessageWithURL()
        {
            InitializeComponent();
        }

        public void setWordCount(int count)
        {
            wordsCount = count;
        }

        public void setSignature(String signature)
        {
            this.signature = signature; 
        }

        private void button2_Click(object sender, EventArgs e)
        {
            
            Dispose();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                String url = urltb.Text.Trim();
                String signatureText = "";
                if (!url.Equals(""))
                {
                    // The address must contain /index/ followed by an integer, e.g.
                    // short.example/index/25 gives id 25 and address short.example. Without the
                    // marker IndexOf returns -1, the conversion or Substring call throws, and the
                    // catch shows the error text.
                    int wapUserId = Convert.ToInt32(url.Substring(url.IndexOf("/index/") + 7));
                    url = url.Substring(0, url.IndexOf("/index/"));
                    // The total is the text length plus the address length plus a fixed 10, and
                    // the signature length is added below when one is set.
                    int wordscount = wordsCount + url.Length + 10;//url+空格+数据分类码
                    if (!"".Equals(signature))//加入签名
                    {
                        wordscount += signature.Length;
                        signatureText = String.Format("您的签名为:{0}\n",signature);

                    }
                    // Rounds up: if MsgLen were 70, 150 characters give 2 full messages plus a
                    // remainder, so 3.
                    int msgcount = wordscount / SendMessage.MsgLen;
                    if (wordscount % SendMessage.MsgLen != 0)
                    {
                        msgcount++;
                    }
                    signatureText +=  String.Format("压缩后的网址为：【{0}】/手机号码编码+用户编号编码\n发送字数最多为：【{1}】个字符 | 内容将作为：【{2}】条短信发送\n确定发送吗？若发送量较大可能需要较长时间，请耐心等待！", url,wordscount,msgcount);
                    DialogResult result = MessageBox.Show(this, signatureText, "发送确认",
                           MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

                    if (result == DialogResult.OK)
                    {
                        // The form is hidden before sending and disposed only after sendSMSWithURL
                        // returns.
                        this.Hide();
                        SendMessage.getInstance().sendSMSWithURL(url,wapUserId);
                        Dispose();
                    }
                }
                else
                {
                    MessageBox.Show("请输入您的手机wap网址");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            this.Hide();
            MainForm.getInstance().showWapAdmin();
            Close();
        }
    }
}
