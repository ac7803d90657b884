/*
 * Describes one MMS frame as four strings: the display time, the text, and the picture and audio
 * file paths. Time is kept as text, so nothing here checks that it holds a number of seconds.
 */
namespace SMSClient.model
{
    /// <summary>
    /// 彩信帧：停留秒数、文字、图片和声音的路径
    /// </summary>
    public class MmsFrame
    {
        private string time;

        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        private string words;

        public string Words
        {
            get { return words; }
            set { words = value; }
        }

        private string picture_path;

        public string Picture_path
        {
            get { return picture_path; }
            set { picture_path = value; }
        }

        private string audio_path;

        public string Audio_path
        {
            get { return audio_path; }
            set { audio_path = value; }
        }
    }
}
