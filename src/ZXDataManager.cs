/*
 * Loads the static game tables: Init reads one table type after another and hands each list to its
 * DataList setter. Each table comes from a TextAsset in the excels asset bundle and is
 * deserialized with protobuf-net as a List of that type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

namespace MelneLix
{
    public class ZXDataManager : Singleton<ZXDataManager>
    {
        private string excelABPath = "assetbundles/excels";

        public Type GetType(string name)
        {
            return Type.GetType(name);
        }

        public void Init()
        {
            DataList.SetHeroData(GetExcelDataList<HeroExcel>());
            DataList.SetLvData(GetExcelDataList<LvExcel>());
            DataList.SetEquipData(GetExcelDataList<EquipExcel>());
            DataList.Set_City(GetExcelDataList<CityExcel>());
            DataList.SetEnemyPro(GetExcelDataList<EnemyProExcel>());
            DataList.SetEnemyTable(GetExcelDataList<EnemyTableExcel>());
            DataList.SetPublicOffice(GetExcelDataList<PublicOfficeExcel>());
            DataList.Set_Goods(GetExcelDataList<GoodsExcel>());
            DataList.Set_Skills(GetExcelDataList<SkillExcel>());
            DataList.Set_Box(GetExcelDataList<BoxExcel>());
            DataList.Set_Quset(GetExcelDataList<QusetExcel>());
            DataList.Set_NewEquip(GetExcelDataList<NewEquipExcel>());
            DataList.Set_BUFF(GetExcelDataList<BuffExcel>());

        }
        public List<T> GetExcelDataList<T>() where T : ExcelData
        {
            // ToString on a Type gives its full name including any namespace, and the table asset
            // must carry exactly that name.
            string name = typeof(T).ToString();
            byte[] itemBytes = Singleton<ZXResourceManager>.Instance.LoadAsset<UnityEngine.TextAsset>(excelABPath, name).bytes;
            // The asset bytes are GZip-decoded before the list is read from them.
            MemoryStream stream = new MemoryStream(ZXUtils.GZipDecode(itemBytes));
            return Serializer.Deserialize<List<T>>(stream);
        }
    }
}
