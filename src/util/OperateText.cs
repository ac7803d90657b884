/*
 * Small text-file helpers: one appends a comma-separated string as separate lines, and the other
 * returns the first line of a file. Both log I/O errors at debug level and swallow them.
 */
using System;
using System.IO;

namespace SMSClient.util
{
    class OperateText
    {
        public static void writeText(string path, string content)
        {
            StreamWriter sw = null;
            try
            {               
                // The writer opens in append mode; for example, "a,b" adds the lines "a" and "b"
                // after the existing content.
                sw = new StreamWriter(path,true);
                string[] arr=content.Split(',');
                for(int i=0;i<arr.Length;i++)
                {
                    sw.WriteLine(arr[i]);
                }
            }
            catch (Exception e)
            {
                LogUtil.log().Debug(e.Message,e);
            }
            finally
            {
                if(sw!=null)
                {
                    sw.Close();
                    sw = null;
                }
            }
        }

        
        public static string readText(string path)
        {
            StreamReader sr=null;
            string content = "";
            try
            {
                sr = new StreamReader(path);
                // Only the first line is returned. On an error the result stays "", and an empty
                // file gives null from ReadLine.
                content=sr.ReadLine();
            }
            catch (Exception e)
            {
                LogUtil.log().Debug(e.Message, e);
            }
            finally
            {
                if(sr!=null)
                {
                    sr.Close();
                    sr = null;
                }
            }
            return content;
        }
    }
}
