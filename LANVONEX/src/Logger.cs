/*
 * Writes timestamped lines to a text file, appending one line per Log call. The constructor
 * resolves the file name and directory, falling back to Log.txt and the current directory and
 * gathering one warning per fallback. Unless Quiet is set, it shows those warnings through the
 * supplied callback or else Helper.ShowMessage. A static Instance gives shared access and lazily
 * builds a quiet default logger; a constructor call with ReplaceInstance makes the new logger the
 * shared one.
 */
using System;
using System.IO;

namespace LANVONEX
{
    public class Logger
    {
        public static Logger instance;
        public static Logger Instance {
            get {
                // The default logger has an empty path and name, so it logs to Log.txt in the
                // current directory, and Quiet hides the fallback warnings.
                if (instance == null) { instance = new Logger("", "", null, false, true); }
                return instance;
            }
            set { instance = value; }
        }

        public string FileName { get; protected set; }

        public string Path { get; protected set; }
        /// <summary>
        /// 其他的弹窗方法
        /// </summary>
        protected NormalEvent<string> OtherMessageBox;
        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="Message"></param>
        protected void ShowMessagebox(string Message)
        {
            if (OtherMessageBox != null)
            {
                OtherMessageBox.Invoke(Message);
                return;
            }
            Helper.ShowMessage(Message, "日志提示");
        }

        public  Logger(string Path,string FileName,NormalEvent<string> showMessage,bool ReplaceInstance = false,bool Quiet =false)
        {
            var warnings = string.Empty;

            this.OtherMessageBox = showMessage;

            this.FileName = FileName;

            if(string.IsNullOrEmpty(this.FileName))
            {
                if (!string.IsNullOrEmpty(warnings))
                    warnings += "\r\n";
                warnings += "未指定日志文件名，使用默认文件名Log.txt";
                this.FileName = "Log.txt";
            }

            this.Path = Path;
            if (string.IsNullOrEmpty(this.Path))
            {
                if (!string.IsNullOrEmpty(warnings))
                    warnings += "\r\n";
                warnings+="未指定日志路径，使用默认路径:"+Environment.CurrentDirectory;
                this.Path = Environment.CurrentDirectory;
            }
            else
            {
                // A path that does not exist is not created; logging moves to the current
                // directory instead.
                if (!Directory.Exists(this.Path))
                {
                    if (!string.IsNullOrEmpty(warnings))
                        warnings += "\r\n";
                    warnings += "未找到指定的日志路径，使用默认路径:" + Environment.CurrentDirectory;
                    this.Path = Environment.CurrentDirectory;
                }
            }

            if(ReplaceInstance)
                Instance = this;

            if(!Quiet)
                if (!string.IsNullOrEmpty(warnings))
                    ShowMessagebox(warnings);
        }

        public void Log(string Information)
        {
            var txt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ":" + Information;

            lock (FileName)
            {
                try
                {
                    // Opening with append set to true adds to an existing file or creates it; any
                    // write error is swallowed, so Log never throws.
                    using (var streamWriter = new StreamWriter(Path + @"\" + FileName, true))
                    {
                        streamWriter.WriteLine(txt);
                    }
                }
                catch { }
            }
        }
    }
}
