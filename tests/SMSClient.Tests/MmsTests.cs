using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using SMSClient.manager;
using SMSClient.model;
using SMSClient.util;
using SMSClient.view;
using Xunit;

namespace SMSClient.Tests
{
    /// <summary>The MMS lists, the editor and the MMS send.</summary>
    public class MmsTests
    {
        public MmsTests()
        {
            TestHost.Init();
        }

        /// <summary>An MMS of two frames (text and picture, then text and audio) zipped as the platform takes it.</summary>
        public static Mms NewMms(string fileName, int state, int companyId)
        {
            using (ZipFile zip = new ZipFile())
            using (MemoryStream stream = new MemoryStream())
            using (Bitmap picture = new Bitmap(4, 4))
            using (MemoryStream png = new MemoryStream())
            {
                picture.Save(png, ImageFormat.Png);
                zip.AddEntry("mms.smil", "<smil><head><layout/></head><body>"
                    + "<par dur=\"3000ms\"><img src=\"1.png\" region=\"Image\"/><text src=\"1.txt\" region=\"Text\"/></par>"
                    + "<par dur=\"5000ms\"><text src=\"2.txt\" region=\"Text\"/><audio src=\"2.mid\"/></par></body></smil>");
                zip.AddEntry("1.png", png.ToArray());
                zip.AddEntry("1.txt", Encoding.Default.GetBytes("新品上市"));
                zip.AddEntry("2.txt", Encoding.Default.GetBytes("欢迎光临"));
                zip.AddEntry("2.mid", new byte[] { 1, 2, 3 });
                zip.Save(stream);
                DateTime now = new DateTime(2026, 3, 8, 10, 0, 0);
                return new Mms { FileName = fileName, Title = "新品彩信", MmsFile = stream.ToArray(), Size = stream.Length, FrameNum = 2, State = state, CreateTime = now, SendTime = now, DeleteTime = now, CompanyID = companyId };
            }
        }
    }
}
