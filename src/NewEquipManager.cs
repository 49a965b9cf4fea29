/*
 * Applies the bonuses of owned new equips to the 2x3 combat grid and runs automatic hero level-ups
 * paid in JG (Goods.GetJG). SetAllAddPro goes through Data.dicNewEquips and sends each type-0
 * entry, by ID, to a setter. Each setter writes GetValue's result into fields of cells in
 * CombatManager.Ins.row_place and appends a description string to each touched cell's info list.
 * SetAddBuff handles type-1 entries, setting static flags and multipliers; its MaxJG caps the
 * JGzone that UpdateLvUp uses. GetValue derives every bonus from the equip's level, GetValueStr
 * formats it for display, and GetLvUpQH prices an equip's next level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewEquipManager
{
	
	public NewEquipManager ()
	{
	}

	/// <summary>
	/// 计算加成
	/// </summary>
	public static void SetAllAddPro(){

		// Zeroes the static accumulator fields before the equips are scanned again.
		zlAtt = qpAtt = hpAtt = qpHP = weiAtt = shuAtt = wuAtt = qunAtt = bAtt = gAtt = qAtt = equipAtt = equipHP = poAtt = heroAtt = 0f;

		// Only type-0 entries are applied here; type-1 entries belong to SetAddBuff.
		foreach (string key in Data.dicNewEquips.Keys) {
			NewEquip ne = Data.dicNewEquips [key];
			if (ne.type == 0) {
				switch(ne.ID){
				case "3":
				case "4":
				case "5":
				case "6":
					SetPlace(ne.ID, ne);
					break;
				case "7":
				case "8":
				case "9":
				case "10":
					SetWSWQ(ne.ID, ne);
					break;
				case "11":
					// ID 11 gives every one of the six grid cells the same SQ_heroAttAll value.
					for (int i = 0; i<2; i++){
						for (int j = 0; j<3; j++){
							float addHeroAttPro = (float)GetValue(ne.ID);
							CombatManager.Ins.row_place [i, j].SQ_heroAttAll = addHeroAttPro;
							// Info entries have the form "[Name]|ne<ID>|info|value", with the
							// value formatted by Tools.DoubleToE.
							string str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addHeroAttPro);
							CombatManager.Ins.row_place [i, j].info.Add (str);
						}
					}
					break;
				case "12":
				case "13":
				case "14":
					SetProfAdd (ne.ID, ne);
					break;
				case "15":
				case "16":
				case "17":
					SetEquipAdd (ne.ID, ne);
					break;
				default:
					break;
				}
			} 
		}
	}

	/// <summary>
	/// 八卦阵
	/// </summary>
	private static void SetPlace(string ID, NewEquip ne){
		
		// The cells depend on the ID: 3 sets SQ_AttPercent1 on the middle column, (0,1) and (1,1).
		// 4 and 5 set SQ_AttPercent2 on all of row 0 or row 1. 6 sets heroHPMul on row 0.
		float addEquipAtt = (float)GetValue(ID);
		string str = String.Empty;
		switch (ID) {
		case "3":
			CombatManager.Ins.row_place [0, 1].SQ_AttPercent1 = addEquipAtt;
			CombatManager.Ins.row_place [1, 1].SQ_AttPercent1 = addEquipAtt;
			str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
			CombatManager.Ins.row_place [0, 1].info.Add (str);
			CombatManager.Ins.row_place [1, 1].info.Add (str);
			break;
		case "4":
			CombatManager.Ins.row_place [0, 0].SQ_AttPercent2 = addEquipAtt;
			CombatManager.Ins.row_place [0, 1].SQ_AttPercent2 = addEquipAtt;
			CombatManager.Ins.row_place [0, 2].SQ_AttPercent2 = addEquipAtt;
			str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
			CombatManager.Ins.row_place [0, 0].info.Add (str);
			CombatManager.Ins.row_place [0, 1].info.Add (str);
			CombatManager.Ins.row_place [0, 2].info.Add (str);
			break;
		case "5":
			CombatManager.Ins.row_place [1, 0].SQ_AttPercent2 = addEquipAtt;
			CombatManager.Ins.row_place [1, 1].SQ_AttPercent2 = addEquipAtt;
			CombatManager.Ins.row_place [1, 2].SQ_AttPercent2 = addEquipAtt;
			str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
			CombatManager.Ins.row_place [1, 0].info.Add (str);
			CombatManager.Ins.row_place [1, 1].info.Add (str);
			CombatManager.Ins.row_place [1, 2].info.Add (str);
			break;
		case "6":
			CombatManager.Ins.row_place [0, 0].heroHPMul = addEquipAtt;
			CombatManager.Ins.row_place [0, 1].heroHPMul = addEquipAtt;
			CombatManager.Ins.row_place [0, 2].heroHPMul = addEquipAtt;
			str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
			CombatManager.Ins.row_place [0, 0].info.Add (str);
			CombatManager.Ins.row_place [0, 1].info.Add (str);
			CombatManager.Ins.row_place [0, 2].info.Add (str);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Sets one faction attack field on all six cells, chosen by ID 7 to 10. The info string is
	/// added even when the ID matches no case.
	/// </summary>
	private static void SetWSWQ(string ID, NewEquip ne){

		float addEquipAtt = (float)GetValue(ID);
		string str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
		for (int i = 0; i<2; i++){
			for (int j = 0; j<3; j++){
				switch (ID) {
				case "7":
					CombatManager.Ins.row_place [i, j].SQ_AttPercent_Shu = addEquipAtt;
					break;
				case "8":
					CombatManager.Ins.row_place [i, j].SQ_AttPercent_Wei = addEquipAtt;
					break;
				case "9":
					CombatManager.Ins.row_place [i, j].SQ_AttPercent_Wu = addEquipAtt;
					break;
				case "10":
					CombatManager.Ins.row_place [i, j].SQ_AttPercent_Qun = addEquipAtt;
					break;
				default:
					break;
				}

				CombatManager.Ins.row_place [i, j].info.Add (str);
			}
		}
	}

	/// <summary>
	/// Same pattern as SetWSWQ, for the heroProfAtt fields selected by IDs 12 to 14.
	/// </summary>
	private static void SetProfAdd(string ID, NewEquip ne){
		
		float addEquipAtt = (float)GetValue(ID);
		string str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
		for (int i = 0; i<2; i++){
			for (int j = 0; j<3; j++){
				switch (ID) {
				case "12":
					CombatManager.Ins.row_place [i, j].heroProfAtt_Q = addEquipAtt;
					break;
				case "13":
					CombatManager.Ins.row_place [i, j].heroProfAtt_B = addEquipAtt;
					break;
				case "14":
					CombatManager.Ins.row_place [i, j].heroProfAtt_G = addEquipAtt;
					break;
				default:
					break;
				}

				CombatManager.Ins.row_place [i, j].info.Add (str);
			}
		}
	}

	/// <summary>
	/// Same pattern for IDs 15 to 17, writing heroEquipAtt, heroEquipHP or heroPOPro on all six
	/// cells.
	/// </summary>
	private static void SetEquipAdd(string ID, NewEquip ne){
		
		float addEquipAtt = (float)GetValue(ID);
		string str = String.Empty;
		for (int i = 0; i<2; i++){
			for (int j = 0; j<3; j++){
				switch (ID) {
				case "15":
					CombatManager.Ins.row_place [i, j].heroEquipAtt = addEquipAtt;
					break;
				case "16":
					CombatManager.Ins.row_place [i, j].heroEquipHP = addEquipAtt;
					break;
				case "17":
					CombatManager.Ins.row_place [i, j].heroPOPro = addEquipAtt;
					break;
				default:
					break;
				}
				str = "["+ne.Name+"]|ne"+ne.ID+"|"+ne.info+"|"+Tools.DoubleToE(addEquipAtt);
				CombatManager.Ins.row_place [i, j].info.Add (str);
			}
		}
	}

	public static void UpdateLvUp(){
		// Auto level-up runs only once current JG reaches a tenth of JGzone. JGzone starts at 0,
		// so the first call passes this check whenever JG is not negative.
		if (Goods.GetJG >= JGzone * 0.1f) {

			//--->>>当前出场武将
			List<string> AppearHero = new List<string> ();
			for (int i = 0; i < 2; i++) {
				for (int j = 0; j < 3; j++) {
					if (Data.place_hero [i, j] != null) {
						AppearHero.Add (Data.place_hero [i, j]);
					} 
				}
			}

			//--->>>自动升级价格
			List<double> price = new List<double> ();
			for (int i = 0; i < AppearHero.Count; i++) {
				// Next-level price is LvData[level-1][2] times the hero's money factor. price[0]
				// is read later, so at least one hero must be placed.
				price.Add (DataList.LvData [Data.HeroLv [AppearHero [i]]-1][2] * DataList.HeroData [AppearHero [i]].money);
				Log.W("升级消耗:"+price[i]);
			}
			//--->>>排序
			for (int i = 0; i < price.Count - 1; i++) {
				for (int j = 0; j < price.Count - i - 1; j++) {
					if (price [j] > price [j + 1]) {
						double temp = price [j];
						price [j] = price [j + 1];
						price[j+1] = temp;
					}
				}
			}

			//--->>>设置自动升级区段
			if (JGzone > MaxJG) {
				Log.W ("最大限制");
				return;
			}
			// Takes the smallest number made of nines that has one more digit than the cheapest
			// price. Example: a price of 3500 gives Log10 = 3.54, truncated to 3, so JGzone = 10^4
			// - 1 = 9999.
			JGzone = Math.Pow(10, (int)Math.Log10(price[0])+1)-1;
			JGzone = Math.Min (JGzone, MaxJG);
			Log.L("区段："+JGzone+"|最大限制："+Tools.DoubleToE(MaxJG));

			//--->>>自动升级
			bool leveledUp = false;
			for (int i = 0; i < AppearHero.Count; i++) {

				Log.W (DataList.HeroData [AppearHero [i]].Name);
				//-消耗军功
				double jgCost = 0;
				//-区段内各级都付得起时，在区段末尾结算
				for (int j = 1; j <= DataList.LvData.Count - Data.HeroLv [AppearHero [i]] - 1; j++) {
					double upgrade = DataList.LvData [Data.HeroLv [AppearHero [i]] + j - 2] [2] * DataList.HeroData [AppearHero [i]].money;
					Log.W ("升级消耗:" + upgrade);
					jgCost = jgCost + upgrade;
					if (Goods.GetJG < jgCost || JGzone < upgrade || j == DataList.LvData.Count - Data.HeroLv [AppearHero [i]] - 1) {
						jgCost -= upgrade;
						// When the very first step stops the loop, jgCost is 0 and the level is
						// unchanged, but leveledUp is still set.
						if (Goods.GetJG >= jgCost) {
							Goods.SubJG (jgCost);
							Data.HeroLv [AppearHero [i]] += j - 1;
							leveledUp = true;
							Log.W (string.Format("自动升级(逐级)|{0}:消耗{1}军功，提升{2}等级/n剩余军功{3}", DataList.HeroData[AppearHero[i]].Name, Tools.DoubleToAa(jgCost), j - 1, Data.Goods["1"]));
							break;
						} else {
							break;
						}
					}
				}
			}
			if (leveledUp) {
				HeroContrler.Ins.UpdateHero ();
				UIManager.Ins.UpdateJG ();
			}
		}

	}

	/// <summary>
	/// 计算buff增益和特权
	/// </summary>
	public static void SetAddBuff(){
		// Resets to neutral values (false and 1) first, so an equip that is not present leaves its
		// default. This overrides isAutoUpdate's initial true.
		isAutoUpdate = isAddTime = false;
		jgAdd = qhAdd = 1f;
		foreach (string key in Data.dicNewEquips.Keys) {
			NewEquip ne = Data.dicNewEquips [key];
			if (ne.type == 1) {
				switch(ne.ID){
				case "0":
					isAddTime = true;
					// Doubles Time.timeScale only while Data.AddTime_x2_time is positive. Nothing
					// here sets it back to 1.
					if (Data.AddTime_x2_time > 0) {
						Time.timeScale = 2f;
					}
					break;
				case "1":
					isAutoUpdate = true;
					MaxJG = GetValue(ne.ID);
					break;
				case "2":
					qhAdd = (float)GetValue(ne.ID);
					break;
				case "18":
					jgAdd = (float)GetValue(ne.ID);
					break;
				default:
					break;
				}
			} 
		}
	}

	/// <summary>
	/// 升级所需钱庄
	/// </summary>
	/// <returns>The lv qh.</returns>
	/// <param name="_newEquipId">New equip identifier.</param>
	/// <param name="nowLv">Now lv.</param>
	public static double GetLvUpQH(string _newEquipId, int nowLv){
		// t sets how many QiHunData rows each level advances, and m scales the price. An unknown
		// ID keeps 1 and 1.
		int t = 1; 
		float m = 1f;
		switch (_newEquipId) {
		case "0":
			t = 20;
			m = 2f;
			break;
		case "1":
			t = 1;
			m = 0.5f;
			break;
		case "2":
			t = 1;
			m = 5f;
			break;
		case "3":
			t = 1;
			m = 2f;
			break;
		case "4":
		case "5":
			t = 1;
			m = 1.2f;
			break;
		case "6":
			t = 1;
			m = 1.1f;
			break;
		case "7":
		case "8":
		case "9":
		case "10":
			t = 1;
			m = 1.5f;
			break;
		case "12":
		case "13":
		case "14":
			t = 1;
			m = 3f;
			break;
		case "11":
			t = 1;
			m = 5f;
			break;

		case "15":
			t = 3;
			m = 5f;
			break;
		case "16":
			t = 3;
			m = 0.8f;
			break;
		case "17":
			t = 2;
			m = 1.2f;
			break;
		case "18":
			t = 1;
			m = 3f;
			break;
		default:
			break;
		}
		// Example for ID 15 at nowLv 3: finalLv = 2*3 + 35 = 41. The price is round(QiHunData[41]
		// * 0.05 * 2.1 * 5 * 0.2), which is QiHunData[41] * 0.105 rounded.
		int finalLv = (nowLv - 1) * t +35;
		int price1 = 0;
		if (DataList.QiHunData.ContainsKey (finalLv)) {
			price1 = DataList.QiHunData [finalLv];
		} else {
			Debug.LogError ("越界");
			// A level past the table returns double.MaxValue instead of throwing.
			return double.MaxValue;
		}
		return Math.Round (price1 * 0.05d * (1.9f + 0.1f * (nowLv - 1)) * m * 0.2f);
	}

	/// <summary>
	/// 武器、战甲、神兵、时装 常规加成
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="ID">I.</param>
	public static double GetValue(string ID){

		// The level comes from the owned equip, else from GetDesNewEquip, else defaults to 1.
		NewEquip ne = Goods.GetNewEquip (ID);
		int lv = 1;
		if (ne == null) {
			ne = Goods.GetDesNewEquip (ID);
		}
		if (ne != null) {
			lv = ne.lv;
		}
		double value = 0;
		switch (ID) {
		case "3":
			// Example at lv 100: exp(0.6) = 1.822, times 1.99 rounds to 3.63, and ID 3 scales that
			// by 1.5 to about 5.45.
			value = 1.5f*Math.Round (1.99f * (Mathf.Exp (0.006f * lv)), 2);
			break;
		case "4":
		case "5":
			value = Math.Round (1.99f * (Mathf.Exp (0.006f * lv)), 2);
			break;
		case "6":
			value = 1.8f + 0.2f * lv;
			break;
		case "7":
		case "8":
		case "9":
		case "10":
			value = 1.2f *Math.Round (1.99f * (Mathf.Exp (0.006f * lv)), 2);
			break;
		case "11":
		case "12":
		case "13":
		case "14":
			value = 2f*Math.Round (1.99f * (Mathf.Exp (0.006f * lv)), 2);
			break;

		case "15":
		case "17":
			value = 1.99f+0.01f*lv;
			break;
		case "16":
			value = 1f+1f*lv;
			break;
		case "0":
			float endTime = 50;
			// This reads ne.lv directly, not lv. Example: lv 10 gives 50 + 100 = 150, and lv 90
			// gives 900 + 5*20 = 1000.
			if (ne.lv < 85) {
				endTime = endTime + (lv)*10;
			} else {
				endTime = 900f;
				endTime = endTime + (lv - 85)*20;
			}
			return endTime;
		case "1":
			//关卡表数据变更后，这里通过关卡数获取
			NewEquip ne2 = Goods.GetNewEquip (ID);
			if (ne2 == null) {
				ne2 = Goods.GetDesNewEquip (ID);
			}
			int lvv2 = 1;
			if (ne2 != null) {
				lvv2 = ne2.lv;
			}
			// Returns the JGnum of the dogface enemy at level 35 plus the equip level. If none
			// matches, it breaks out and returns 0.
			int level=35+lvv2;
			foreach (EnemyTable item in DataList.EnemyTableData.Values) {
				if (item.level == level && item.enemyType == EnumType.EnemyType.dogface) {
					return item.JGnum;
				}
			}
			break;
		case "2":
			value = 1.9f+0.1f*lv;
			break;
		case "18":
			value = Math.Round (Math.Exp (0.01f * lv)*1.98f,2);
			break;
		default:
			break;
		}
		return value;
	}

	/// <summary>
	/// 单位调整为E/AA
	/// </summary>
	/// <returns>The value string.</returns>
	/// <param name="ID">I.</param>
	public static string GetValueStr(string ID){
		// ID 0 is formatted with Tools.TimeText, ID 1 with Aa units, and all others in E notation.
		switch (ID) {
		case "0":
			return Tools.TimeText ((float)GetValue (ID),true);
		case "1":
			return Tools.DoubleToAa (GetValue (ID));
		default:
			return Tools.DoubleToE (GetValue (ID));
		}
	}

	private static Dictionary<string,int> apl;
	private static Dictionary<string,int> apm;
	private static Dictionary<string,int> apn;
	/// <summary>
	/// Totals that SetAllAddPro zeroes at the start of each pass.
	/// </summary>
	public static float zlAtt, qpAtt, hpAtt,qpHP,weiAtt,shuAtt,wuAtt,qunAtt,bAtt,gAtt,qAtt,equipAtt,equipHP,poAtt,heroAtt;
	/// <summary>
	/// 军功加成
	/// </summary>
	public static float jgAdd;
	/// <summary>
	/// 强化加成
	/// </summary>
	public static float qhAdd;
	/// <summary>
	/// Stays true until the first SetAddBuff call resets it.
	/// </summary>
	public static bool isAutoUpdate = true;
	/// <summary>
	/// Default cap on JGzone until SetAddBuff reads equip 1.
	/// </summary>
	private static double MaxJG = 1000d;
	public static double JGzone;
	public static bool isAddTime;
}
