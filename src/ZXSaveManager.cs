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
            SGdata = null;
            bool isNew = !File.Exists(SavePath);
            SabGuoData data;
            if (isNew)
            {
                //新游戏
                data = new SabGuoData();
                data.SetDefault();
            }
            else
            {
                data = JsonConvert.DeserializeObject<SabGuoData>(File.ReadAllText(SavePath));
                data.OnLoad();
            }
            SGdata = data;
            if (isNew) Write();
        }

        public void SaveAll()
        {
            if (SGdata == null) return;
            SGdata.OnSave();
            Write();
        }

        private void Write()
        {
            File.WriteAllText(SavePath, JsonConvert.SerializeObject(SGdata));
        }
    }
}
