/*
 * Reads a SMIL-style layout from the temp folder under the application startup path and turns each
 * frame of its body into an MmsFrame appended to the caller's list. Text sources are read from
 * disk into the frame's words, while image and audio sources become full paths. Any failure is
 * rethrown as a plain Exception with only the message.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using SMSClient.model;
namespace SMSClient.util
{
    class OperateXml
    {
        public static void readFrames(string smilName, ArrayList frames)
        {
            XmlElement root = null;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external references such as DTDs are not fetched while loading.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(string.Format("{0}/temp/{1}", Application.StartupPath, smilName));
                root = xmlDoc.DocumentElement;
                // The body is taken as the root's second child node, so a comment or other node
                // placed before it shifts this choice.
                XmlNode body = root.ChildNodes.Item(1);
                XmlNodeList frameList = body.ChildNodes;
                
                    foreach (XmlNode frameNode in frameList)
                    {
                        MmsFrame mmsFrame = new MmsFrame();
                        string dur = frameNode.Attributes["dur"].Value.Replace("ms", "");
                        // A missing dur attribute throws; "2500ms" becomes 2500, then 2 by integer
                        // division, so times are whole seconds truncated.
                        mmsFrame.Time = (Convert.ToInt32(dur) / 1000).ToString();
                        XmlNodeList mediaList = frameNode.ChildNodes;
                        string text = "";
                        string img = "";
                        string music = "";
                        // If a frame holds two media elements of the same kind, the later one
                        // overwrites the earlier value.
                        foreach (XmlNode media in mediaList)
                        {
                            string mediaName = media.Name;
                            if ("text".Equals(mediaName))
                            {
                                text = media.Attributes["src"].Value;
                                // Encoding.Default uses the system's default code page, so the
                                // text file must be saved in that encoding.
                                using (StreamReader sr = new StreamReader(string.Format("{0}/temp/{1}", Application.StartupPath, text),Encoding.Default))
                                {
                                    String line = sr.ReadToEnd();
                                    mmsFrame.Words = line;
                                }
                            }
                            if ("img".Equals(mediaName))
                            {
                                img = media.Attributes["src"].Value;
                                mmsFrame.Picture_path = string.Format("{0}/temp/{1}", Application.StartupPath, img);
                            }
                            if ("audio".Equals(mediaName))
                            {
                                music = media.Attributes["src"].Value;
                                mmsFrame.Audio_path = string.Format("{0}/temp/{1}", Application.StartupPath, music);
                            }
                        }
                        frames.Add(mmsFrame);
                    }
                }
                catch (Exception e)
                {
                    // Frames added before the failure remain in the caller's list.
                    throw new Exception(e.Message);
                }
        }
    }
}
