using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace MelneLix
{
    //存档管理：存档为persistentDataPath下的json
    public class ZXSaveManager : Singleton<ZXSaveManager>
    {
        public SabGuoData SGdata;

        private string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, "SabGuoData.json"); }
        }

        public void Init()
        {
            // Cleared first so that, if loading throws, SaveAll finds null and writes nothing over
            // the file.
            SGdata = null;
            //空存档（写入被打断）按新游戏开始
            string json = File.Exists(SavePath) ? File.ReadAllText(SavePath) : null;
            bool isNew = string.IsNullOrWhiteSpace(json);
            SabGuoData data;
            if (isNew)
            {
                //新游戏
                data = new SabGuoData();
                data.SetDefault();
            }
            else
            {
                data = JsonConvert.DeserializeObject<SabGuoData>(json);
                data.OnLoad();
            }
            SGdata = data;
            // A new game is written at once, so the file exists at the next start.
            if (isNew) Write();
        }

        public void SaveAll()
        {
            if (SGdata == null) return;
            SGdata.OnSave();
            Write();
        }

        //先写临时文件再替换，写入被打断时旧存档仍在
        private void Write()
        {
            // The temporary file sits beside the save because File.Replace needs both files on one
            // volume.
            string temp = SavePath + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(SGdata));
            // File.Replace needs an existing target, hence Move for the first save. A null backup
            // name keeps no backup.
            if (File.Exists(SavePath)) File.Replace(temp, SavePath, null);
            else File.Move(temp, SavePath);
        }
    }
}
