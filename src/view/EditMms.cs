/*
 * Edits an MMS held in an Mms object: the title, plus each frame's words and display seconds, and
 * then rebuilds and stores its zip package. Picking a frame in the list loads it into the editors
 * and makes it current. After that, every edit of the text box or the seconds box is written
 * straight into that frame object, so changes are in the passed-in Mms even before saving. Saving
 * writes a SMIL layout and per-frame text files into the temp folder, zips them with the frames'
 * image and audio files into the work folder, reads the zip back into the Mms and updates its
 * database row.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Ionic.Zip;
using SMSClient.manager;
using SMSClient.model;

namespace SMSClient.view
{
    /// <summary>
    /// 编辑彩信：标题、每一帧的文字和停留秒数；保存时写回 temp 目录，压缩到 work 目录并存入数据库
    /// </summary>
    public class EditMms : Form
    {
        #region ui

        private Label label1;
        private TextBox titletb;
        private ListBox framelb;
        private Label label2;
        private TextBox wordstb;
        private Label label3;
        private NumericUpDown secondsud;
        private Button savebtn;
        private Button cancelbtn;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.titletb = new System.Windows.Forms.TextBox();
            this.framelb = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.wordstb = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.secondsud = new System.Windows.Forms.NumericUpDown();
            this.savebtn = new System.Windows.Forms.Button();
            this.cancelbtn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.secondsud)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "标题：";
            // 
            // titletb
            // 
            this.titletb.Location = new System.Drawing.Point(60, 12);
            this.titletb.Name = "titletb";
            this.titletb.Size = new System.Drawing.Size(360, 21);
            this.titletb.TabIndex = 0;
            // 
            // framelb
            // 
            this.framelb.Location = new System.Drawing.Point(12, 45);
            this.framelb.Name = "framelb";
            this.framelb.Size = new System.Drawing.Size(100, 160);
            this.framelb.TabIndex = 1;
            this.framelb.SelectedIndexChanged += new System.EventHandler(this.framelb_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(125, 45);
            this.label2.Name = "label2";
            this.label2.Text = "文字：";
            // 
            // wordstb
            // 
            this.wordstb.Location = new System.Drawing.Point(125, 63);
            this.wordstb.Multiline = true;
            this.wordstb.Name = "wordstb";
            this.wordstb.Size = new System.Drawing.Size(295, 110);
            this.wordstb.TabIndex = 2;
            this.wordstb.TextChanged += new System.EventHandler(this.frame_Changed);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(125, 185);
            this.label3.Name = "label3";
            this.label3.Text = "停留秒数：";
            // 
            // secondsud
            // 
            this.secondsud.Location = new System.Drawing.Point(195, 182);
            this.secondsud.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this.secondsud.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.secondsud.Name = "secondsud";
            this.secondsud.Size = new System.Drawing.Size(60, 21);
            this.secondsud.TabIndex = 3;
            this.secondsud.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.secondsud.ValueChanged += new System.EventHandler(this.frame_Changed);
            // 
            // savebtn
            // 
            this.savebtn.Location = new System.Drawing.Point(250, 220);
            this.savebtn.Name = "savebtn";
            this.savebtn.Size = new System.Drawing.Size(75, 25);
            this.savebtn.TabIndex = 4;
            this.savebtn.Text = "保存";
            this.savebtn.Click += new System.EventHandler(this.savebtn_Click);
            // 
            // cancelbtn
            // 
            this.cancelbtn.Location = new System.Drawing.Point(345, 220);
            this.cancelbtn.Name = "cancelbtn";
            this.cancelbtn.Size = new System.Drawing.Size(75, 25);
            this.cancelbtn.TabIndex = 5;
            this.cancelbtn.Text = "取消";
            this.cancelbtn.Click += new System.EventHandler(this.cancelbtn_Click);
            // 
            // EditMms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(435, 260);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.titletb);
            this.Controls.Add(this.framelb);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.wordstb);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.secondsud);
            this.Controls.Add(this.savebtn);
            this.Controls.Add(this.cancelbtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "EditMms";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "编辑彩信";
            ((System.ComponentModel.ISupportInitialize)(this.secondsud)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private readonly Mms mms;
        /// <summary>
        /// Frame that edits are written to. It is null while a frame is being loaded, so the load's
        /// own change events write nothing.
        /// </summary>
        private MmsFrame current;

        public EditMms(Mms mms)
        {
            InitializeComponent();
            this.mms = mms;
            titletb.Text = mms.Title;
            for (int i = 0; i < mms.MmsFrames.Count; i++)
            {
                framelb.Items.Add("第" + (i + 1) + "帧");
            }
            if (framelb.Items.Count > 0)
            {
                // Selecting the first frame fires SelectedIndexChanged, which fills the editors.
                // With no frames, the editors stay empty and current stays null.
                framelb.SelectedIndex = 0;
            }
        }

        private void framelb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first because setting wordstb.Text and secondsud.Value below raises
            // frame_Changed. Without this, the previously selected frame would receive the new
            // frame's words and seconds.
            current = null;
            MmsFrame frame = (MmsFrame)mms.MmsFrames[framelb.SelectedIndex];
            wordstb.Text = frame.Words;
            // Clamped to 1..60 because assigning a value outside Minimum..Maximum throws. For
            // example, a stored Time of "90" shows 60 and "0" shows 1, and the frame keeps its
            // stored value until the user edits it.
            secondsud.Value = Math.Max(secondsud.Minimum, Math.Min(secondsud.Maximum, Convert.ToDecimal(frame.Time)));
            current = frame;
        }

        private void frame_Changed(object sender, EventArgs e)
        {
            if (current != null)
            {
                current.Words = wordstb.Text;
                current.Time = secondsud.Value.ToString();
            }
        }

        private void savebtn_Click(object sender, EventArgs e)
        {
            try
            {
                string temp = Application.StartupPath + "/temp/";
                string zipPath = Application.StartupPath + "/work/" + mms.FileName + ".zip";
                mms.Title = titletb.Text.Trim();
                using (ZipFile zip = new ZipFile(Encoding.UTF8))
                {
                    // mms.smil 的格式与 OperateXml.readFrames 读取的一致：head，然后 body 中每帧一个 par
                    using (XmlWriter smil = XmlWriter.Create(temp + "mms.smil"))
                    {
                        smil.WriteStartElement("smil");
                        smil.WriteElementString("head", "");
                        smil.WriteStartElement("body");
                        for (int i = 0; i < mms.MmsFrames.Count; i++)
                        {
                            MmsFrame frame = (MmsFrame)mms.MmsFrames[i];
                            smil.WriteStartElement("par");
                            // Seconds become milliseconds, e.g. a Time of "5" gives dur="5000ms".
                            smil.WriteAttributeString("dur", Convert.ToInt32(frame.Time) * 1000 + "ms");
                            // A frame whose Words is null gets no text element. Once edited, Words
                            // is at least "", so an empty text file is still written.
                            if (frame.Words != null)
                            {
                                // Text files are named by 1-based frame position (frame 3 gives
                                // 3.txt) and written in the system default encoding.
                                string text = (i + 1) + ".txt";
                                File.WriteAllText(temp + text, frame.Words, Encoding.Default);
                                writeMedia(smil, zip, "text", temp + text);
                            }
                            writeMedia(smil, zip, "img", frame.Picture_path);
                            writeMedia(smil, zip, "audio", frame.Audio_path);
                            smil.WriteEndElement();
                        }
                        smil.WriteEndElement();
                        smil.WriteEndElement();
                    }
                    // Added after the writer's using block, so mms.smil has already been flushed
                    // and closed.
                    zip.AddFile(temp + "mms.smil", "");
                    zip.Save(zipPath);
                }
                mms.MmsFile = File.ReadAllBytes(zipPath);
                mms.Size = mms.MmsFile.Length;
                mms.FrameNum = mms.MmsFrames.Count;
                MmsManager.Update(mms);
                MessageBox.Show(this, "保存成功", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
            catch (Exception ex)
            {
                // On any failure the form stays open, and files already written to temp are left
                // there.
                MessageBox.Show(this, "保存失败！异常信息:" + ex.Message, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 写一个媒体元素并把它的文件加入压缩包
        /// </summary>
        private static void writeMedia(XmlWriter smil, ZipFile zip, string element, string path)
        {
            if (path == null)
            {
                return;
            }
            smil.WriteStartElement(element);
            smil.WriteAttributeString("src", Path.GetFileName(path));
            smil.WriteEndElement();
            // Stored at the archive root, matching the bare file name written into src.
            zip.AddFile(path, "");
        }

        private void cancelbtn_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
