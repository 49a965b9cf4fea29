/*
 * Static in-memory store of the game's configuration tables. Each Set* method takes the rows one
 * table loader produced and turns each row into a runtime object. Delimited text columns are split
 * into arrays, lists or nested lists as it goes. The rows are added to a dictionary keyed by the
 * row's ID, or to a list in row order. The Set* methods only append, so calling one twice either
 * duplicates list entries or throws on the first repeated dictionary key. QiHunData and
 * QianDaoData instead build themselves from ZXDataManager the first time they are read.
 */
using System.Collections.Generic;
using MelneLix;

/// <summary>
/// 配置表数据
/// </summary>
public class DataList
{
    //武将
    private static Dictionary<string, HeroClass> m_HeroData = new Dictionary<string, HeroClass>();
    /// <summary>
    /// The getter returns the live dictionary rather than a copy, so anything a caller adds or
    /// removes changes the shared table.
    /// </summary>
    public static Dictionary<string, HeroClass> HeroData { get { return m_HeroData; } }

    //敌人额外属性  根据敌人表id生成
    private static Dictionary<string, EnemyPro> m_EnemyProData = new Dictionary<string, EnemyPro>();
    public static Dictionary<string, EnemyPro> EnemyProData { get { return m_EnemyProData; } }

    //敌人表
    private static Dictionary<string, EnemyTable> m_EnemyTable = new Dictionary<string, EnemyTable>();
    public static Dictionary<string, EnemyTable> EnemyTableData { get { return m_EnemyTable; } }

    //装备类
    private static SortedList<string, EquipClass> m_EquipData = new SortedList<string, EquipClass>();
    /// <summary>
    /// SortedList keeps equipment ordered by the ID string with the default string comparer, so
    /// "10" sorts before "2"; iteration order is by key, not row order.
    /// </summary>
    public static SortedList<string, EquipClass> EquipData { get { return m_EquipData; } }

    //等级加胜率表
    private static List<double[]> m_LvData = new List<double[]>();
    /// <summary>
    /// Each entry is {att, hp, cost} for one level, found by list position, so the level a row
    /// describes depends only on its order in the source table.
    /// </summary>
    public static List<double[]> LvData { get { return m_LvData; } }

    //编制类
    private static Dictionary<string, PublicOffice> m_PublicOffice = new Dictionary<string, PublicOffice>();
    public static Dictionary<string, PublicOffice> POData { get { return m_PublicOffice; } }


    //城池类
    private static List<City> m_City = new List<City>();
    public static List<City> City { get { return m_City; } }

    //物品类
    private static Dictionary<string, GoodsClass> m_Goods = new Dictionary<string, GoodsClass>();
    public static Dictionary<string, GoodsClass> Goods { get { return m_Goods; } }



    //技能类
    private static Dictionary<string, Skill> m_Skill = new Dictionary<string, Skill>();
    public static Dictionary<string, Skill> SkillData { get { return m_Skill; } }

    //宝箱奖励
    private static Dictionary<string, BoxAw> m_Box = new Dictionary<string, BoxAw>();
    public static Dictionary<string, BoxAw> BoxData { get { return m_Box; } }

    //Quset任务
    private static List<Quset> m_Quset = new List<Quset>();
    public static List<Quset> QusetData { get { return m_Quset; } }

    //newEquip装备升级需求
    private static List<NewEquip> m_NewEquip = new List<NewEquip>();
    public static List<NewEquip> NewEquipData { get { return m_NewEquip; } }

    private static List<BuffClass> buffData = new List<BuffClass>();
    /// <summary>
    /// Set_BUFF fills this public list.
    /// </summary>
    public static List<BuffClass> BuffData = new List<BuffClass>();

    private static Dictionary<int, int> m_qiHun;
    public static Dictionary<int, int> QiHunData
    {
        get
        {
            // Built on the first read and reused for the rest of the run, so table data loaded
            // later is not picked up; a repeated Level throws from Dictionary.Add.
            if (m_qiHun == null)
            {
                m_qiHun = new Dictionary<int, int>();
                List<QihunExcel> data = Singleton<ZXDataManager>.Instance.GetExcelDataList<QihunExcel>();
                for (int i = 0; i < data.Count; i++)
                {
                    m_qiHun.Add(data[i].Level, data[i].Num);
                }
            }
                return m_qiHun; 
        }
    }
    private static Dictionary<int, string> m_qianDao;
    public static Dictionary<int, string> QianDaoData
    {
        get
        {
            // Same lazy, build-once pattern as QiHunData, mapping a day number to its aw string.
            if (m_qianDao == null)
            {
                m_qianDao = new Dictionary<int, string>();
                List<QianDaoExcel> data = Singleton<ZXDataManager>.Instance.GetExcelDataList<QianDaoExcel>();
                for (int i = 0; i < data.Count; i++)
                {
                    m_qianDao.Add(data[i].day, data[i].aw);
                }
            }
            return m_qianDao;
        }
    }




    //读取英雄数据  static
    public static void SetHeroData(List<HeroExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            // equipID holds the four starting slots in a fixed order: arms at 0, armor at 1,
            // treasure at 2 and house at 3.
            HeroClass pro = new HeroClass
            {
                moveTime = _data[i].move_time ,
                ID = _data[i].id,
                Name = _data[i].NAME,
                prof = (EnumType.ProfType)_data[i].prof,
                gift = _data[i].zizhi,
                att = _data[i].att,
                hp = _data[i].HP,
                money = _data[i].money,
                attack_delay = _data[i].attack_delay,
                FS = _data[i].FSSL,
                equipID = new string[] { _data[i].arms, _data[i].armor, _data[i].treasure, _data[i].house },
            };
            pro.hard = _data[i].hard;

            // The skill column is a list of "key:a:b" entries joined by '|'; for "3:x:y|5:z:w",
            // skill[3] = {"x","y"} and skill[5] = {"z","w"}. Every entry needs an integer key and
            // at least three parts, and a key repeated within one hero throws.
            string[] all = _data[i].skill.Split('|');
            for (int j = 0; j < all.Length; j++)
            {
                string[] each = all[j].Split(':');
                pro.skill.Add(int.Parse(each[0]),new string[] { each[1], each[2] });
            }

            // A repeated hero ID throws here, and heroes from earlier rows stay in the table.
            HeroData.Add(pro.ID, pro);
        }
    }
    //读取敌人加成数据  static
    public static void SetEnemyPro(List<EnemyProExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            EnemyPro pro = new EnemyPro
            {
                ID = _data[i].enemyID,
                att = _data[i].att,
                hp = _data[i].hp,
            };
            // Keyed by enemyID, the same column SetEnemyTable uses as its key, so a bonus row and
            // an enemy row with the same ID describe one enemy.
            m_EnemyProData.Add(pro.ID, pro);
        }
    }
    //读取敌人表  static
    public static void SetEnemyTable(List<EnemyTableExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            EnemyTable pro = new EnemyTable
            {
                ID = _data[i].enemyID,
                Name = _data[i].name,
                pictureID = _data[i].picture,
                prof = (EnumType.ProfType)_data[i].prof,
                enemyType = (EnumType.EnemyType)_data[i].enemyType,
                num = _data[i].num,
                JGnum = _data[i].jungong,
            };
            // SCDL is only split on ':' and kept as strings; no part is parsed as a number here.
            pro.SCID = _data[i].SCDL.Split(':');
            m_EnemyTable.Add(pro.ID, pro);
            pro.level = _data[i].level;
        }
    }
    //读取装备数据  static
    public static void SetEquipData(List<EquipExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            EquipClass pro = new EquipClass
            {
                ID = _data[i].zbid,
                Name = _data[i].name,
            };
            //0是攻击，1是生命
            string[] basePros = _data[i].basepro.Split(';');
            for (int j = 0; j < basePros.Length; j++)
            {
                pro.Pro.Add(int.Parse(basePros[j]));
            }

            //cost强化消耗
            string[] qhCosts = _data[i].stocost.Split('|');
            for (int j = 0; j < qhCosts.Length; j++)
            {
                string[] qhItems = qhCosts[j].Split(';');
                List<string[]> cost = new List<string[]>();
                for (int k = 0; k < qhItems.Length; k++)
                {
                    string[] qhItem = qhItems[k].Split(':');
                    cost.Add(qhItem);
                }
                pro.QHInfo.Add(j, cost);
            }

            //强化属性
            string[] qhPros = _data[i].straddpro.Split(';');
            for (int j = 0; j < qhPros.Length; j++)
            {
                // Invariant culture makes "1.5" parse the same on devices whose locale uses a
                // comma decimal separator.
                pro.QHPro.Add(float.Parse(qhPros[j], System.Globalization.CultureInfo.InvariantCulture));
            }

            //格消耗
            string[] sxCosts = _data[i].gracost.Split('|');
            for (int j = 0; j < sxCosts.Length; j++)
            {
                string[] sxItems = sxCosts[j].Split(';');
                List<string[]> cost = new List<string[]>();
                for (int k = 0; k < sxItems.Length; k++)
                {
                    string[] sxItem = sxItems[k].Split(':');
                    cost.Add(sxItem);
                }
                pro.SXInfo.Add(j, cost);
            }
            // SortedList.Add throws on a duplicate ID, just like the dictionary tables.
            EquipData.Add(pro.ID, pro);
        }
    }
    //读取等级数据  static
    public static void SetLvData(List<LvExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            // The column order here fixes the array layout: index 0 is att, 1 is hp and 2 is cost.
            double[] data = new double[]
            {
                _data[i].att,
                _data[i].hp,
                _data[i].cost
            };
            LvData.Add(data);
        }
    }

    //编制表
    public static void SetPublicOffice(List<PublicOfficeExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            // The cost column is text, so int.Parse throws if a row holds anything but an integer.
            PublicOffice pro = new PublicOffice
            {
                ID = _data[i].id,
                Name = _data[i].name,
                level = _data[i].level,
                info = _data[i].desc,
                swNum = int.Parse(_data[i].cost),
            };
            // Each ';'-separated bonus becomes a ':'-split string array in addPro; for
            // "att:10;hp:20" the result is ["att","10"] and ["hp","20"].
            string[] cut = _data[i].add.Split(';');
            for (int j = 0; j < cut.Length; j++)
            {
                pro.addPro.Add(cut[j].Split(':'));
            }
            m_PublicOffice.Add(pro.ID, pro);
        }
    }
    //城池表
    public static void Set_City(List<CityExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            City pro = new City
            {
                ID = _data[i].id,
                Name = _data[i].name,
                guishu = _data[i].guishu,
                gongda = _data[i].gongda,
                grade = _data[i].grade,
                chanliang = _data[i].chanliang,
                guime = _data[i].guime,
                heroID = _data[i].heroID,
                levelNum = _data[i].levelNum,
                enemyNumber = _data[i].enemyNumber,
                mapID = _data[i].mapID,
            };
            // Cities have no key and stay in row order; callers such as SanGuoStatistics index
            // this list by Data.occupyNumber.
            m_City.Add(pro);
        }
    }

    //物品表
    public static void Set_Goods(List<GoodsExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            GoodsClass pro = new GoodsClass
            {
                ID = _data[i].id,
                Name = _data[i].NAME,
            };
            m_Goods.Add(pro.ID, pro);
        }
    }

    //技能表
    public static void Set_Skills(List<SkillExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            Skill pro = new Skill
            {
                ID = _data[i].skillid,
                Name = _data[i].name,
                CD = _data[i].CD,
            };
            // Each '|'-separated part of desc becomes one entry in info, in order.
            string[] cut = _data[i].desc.Split('|');
            for (int j = 0; j < cut.Length; j++)
            {
                pro.info.Add(cut[j]);
            }
            m_Skill.Add(pro.ID, pro);
        }
    }

   
    public static void Set_Box(List<BoxExcel> _data)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            BoxAw pro = new BoxAw
            {
                ID = _data[i].ID,
            };

            // All five box columns share the same ';'-then-':' layout and become lists of string
            // arrays; "1:2;3:4" gives [["1","2"],["3","4"]]. An empty column still yields one
            // entry holding a single empty string.
            string[] cut = _data[i].number.Split(';');
            List<string[]> _num = new List<string[]>();
            for (int j = 0; j < cut.Length; j++)
            {
                _num.Add(cut[j].Split(':'));
            }
            pro.number = _num;

           cut = _data[i].quality.Split(';');
           List<string[]> _quality= new List<string[]>();
            for (int j = 0; j < cut.Length; j++)
            {
                _quality.Add(cut[j].Split(':'));
            }
            pro.quality = _quality;

           cut = _data[i].goods.Split(';');
           List<string[]> _goods = new List<string[]>();
            for (int j = 0; j < cut.Length; j++)
            {
                _goods.Add(cut[j].Split(':'));
            }
            pro.goods = _goods;

            cut = _data[i].id100.Split(';');
            List<string[]> _id100 = new List<string[]>();
            for (int j = 0; j < cut.Length; j++)
            {
                _id100.Add(cut[j].Split(':'));
            }
            pro.id100 = _id100;

            cut = _data[i].id101.Split(';');
            List<string[]> _id101 = new List<string[]>();
            for (int j = 0; j < cut.Length; j++)
            {
                _id101.Add(cut[j].Split(':'));
            }
            pro.id101 = _id101;

            m_Box.Add(pro.ID, pro);
        }
    }

    public static void Set_Quset(List<QusetExcel> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            Quset pro = new Quset
            {
                ID = data[i].ID,
                newID = data[i].newID,
                Name = data[i].Name,
                type = data[i].type,
                info = data[i].info,
                accomplish = data[i].accomplish,
                numOrID = data[i].numOrID,
                objective = data[i].objective,
                award = data[i].award.Split(':'),

            };
            // Quests are kept in row order; award is only split on ':' and not parsed.
            m_Quset.Add(pro);
        }
    }

    public static void Set_NewEquip(List<NewEquipExcel> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            NewEquip pro = new NewEquip
            {
                ID = data[i].ID,
                Name = data[i].Name,
                info = data[i].Info,
                type = data[i].type,
                MaxLv = data[i].MaxLv,
                formula = data[i].formula,
            };
            // A MaxLv of 0 in the table means no cap; storing PositiveInfinity makes any finite
            // level compare below it.
            if (data[i].MaxLv == 0)
                pro.MaxLv = float.PositiveInfinity;
            m_NewEquip.Add(pro);
        }
    }

    public static void Set_BUFF(List<BuffExcel> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            BuffClass pro = new BuffClass
            {
                ID = data[i].ID,
                Name = data[i].name,
                buffID = data[i].BuffId,
                freeOfCjarge = data[i].freeOfCharge,
                value = data[i].value,
                weight = data[i].weight,
                sw = data[i].sw,
                info = data[i].info,
            };
            // Buffs go into the public BuffData list in row order.
            BuffData.Add(pro);
        }
    }
}
//枚举
public class EnumType
{
    /// <summary>
    /// Table prof values cast straight to this enum: 0 NULL, 1 Infantry, 2 Cavalryman, 3 Archer. An
    /// unlisted number does not throw; it keeps its numeric value.
    /// </summary>
    public enum ProfType
    {
        NULL, Infantry, Cavalryman, Archer
    }
    /// <summary>
    /// Cast from the enemyType column: 0 is boss and 1 is dogface.
    /// </summary>
    public enum EnemyType
    {
        boss, dogface
    }
    /// <summary>
    /// r 绿两色，优秀的绿色装备g,传说的黄色装备y 
    /// </summary>
    public enum IColor
    {
        r, g, y
    }

    public enum UIItem
    {
        PublicOffice, Equip, Hero
    }

    public enum UIInfoType
    {
        UINewEquip, UIConstruction, UIGameProps, UIPublicOffice,
    }
}
