using ControlLibrary;
using System;
using System.IO;
using System.Windows;
using System.Xml;

namespace YTPlayer.Properties
{
    internal sealed class Settings : ViewModelBase
    {
        private static Settings defaultInstance = new Settings();

        public static Settings Default { get { return defaultInstance; } }

        private const string _strFileName = "Setting.xml";

        #region property
        private const int MRUCount = 20;

        private int Version = 0;            //User setting file version

        public string Window { get; set; }          //Window position
        public string PlayWin { get; set; }         //Playing Window position 

        public MruManage MRUManage { get; private set; }
        #endregion

        #region Constructor
        public Settings()
        {
            MRUManage = new MruManage(false);
            Window = string.Empty;
            PlayWin = string.Empty;
        }

        /// <summary>
        /// XMLファイル保存
        /// </summary>
        public void SaveSetting()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;           //改行するか
            settings.IndentChars = "    ";    //インデントする文字列
            string file = Path.Combine(App.WorkPath, _strFileName);
            try
            {
                using XmlWriter writer = XmlWriter.Create(file, settings);
                writer.WriteStartElement("Settings");
                writer.WriteElementString("Version", string.Format("{0}", App.VerInfo.VersionNum));  //Version
                writer.WriteElementString("Window", Window);
                writer.WriteElementString("PlayWin", PlayWin);

                WriteXmlMRU(writer);

                writer.WriteEndElement();

            }
            catch { }
        }

        //MRUファイル保存
        public void WriteXmlMRU(XmlWriter writer)
        {
            writer.WriteStartElement("MRUFiles");
            foreach (MRUFile f in MRUManage.List)
                writer.WriteElementString("File", f.file);

            writer.WriteEndElement();
        }

        /// <summary>
        /// XMLファイル読み込み
        /// </summary>
        public void LoadSetting()
        {
            // MRUの情報
            MRUManage.Initialize(App.WorkPath, MRUCount, false);

            // 拡張子ごとのアイコン
            MRUManage.AddIcon(".ytp", "pack://application:,,,/YTPlayer.ico");

            string file = Path.Combine(App.WorkPath, _strFileName);
            try
            {
                using var reader = XmlReader.Create(file);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                        GetSettings(reader);
                }
            }
            catch { }
        }

        private void GetSettings(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Settings")
                    break;

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        //version
                        case "Version":
                            Version = Libs.CheckValue(reader.ReadString(), Version);
                            break;
                        //Window
                        case "Window":
                            Window = Libs.CheckValue(reader.ReadString(), Window);
                            break;
                        //PlayWin
                        case "PlayWin":
                            PlayWin = Libs.CheckValue(reader.ReadString(), PlayWin);
                            break;

                        //MRU
                        case "MRUFiles":
                            if (reader.NodeType != XmlNodeType.EndElement)
                                ReadXmlMRU(reader);
                            break;
                    }
                }
            }
        }

        //MRUファイル読み込み
        public void ReadXmlMRU(XmlReader reader)
        {
            int nr = 1;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "MRUFiles")
                    break;

                if (reader.NodeType == XmlNodeType.Element)
                {
                    string s = string.Format("MRU{0:00}", nr++);
                    if (reader.Name == s || "File" == reader.Name)
                    {
                        string f = reader.ReadString();
                        if (0 < f.Length)
                            MRUManage.Add(f);
                    }
                }
            }
        }
        #endregion
    }
}
