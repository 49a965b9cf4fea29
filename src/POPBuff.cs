/*
 * A popup that offers one randomly chosen buff and grants it. Start registers the instance and
 * calls OpenUI. OpenUI picks a buff with RandomBuff, stores its ID in Variable.BuffID, decides
 * which button to show, computes the reward into the value field, fills the texts and image, and
 * starts a slider animation followed by a fade-in. The free button calls ReadAD directly. The
 * other button goes through PayOrShowAD, which either grants the buff at once or flags Variable.AD
 * and shows an ad. ReadAD applies the reward by buff ID, closes the panel and saves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MelneLix;
using System.Collections.Generic;
using UnityEngine.Events;

public class POPBuff :PopUpBase {

	public static POPBuff Ins;
	private int PayBuff = 20;

	private Slider leftSlider;
	private Slider rigthSlider;
	private CanvasGroup infoG;
	private Text title;
	private Text buffInfo;
	private Image buffImage;
	private Button buffBtn;
	private Button returnBtn;
	private Button MFBuffBtn;
	private Text paySW;

	private BuffClass nowBuff;
	/// <summary>
	/// Reward amount computed by OpenUI and consumed by ReadAD.
	/// </summary>
	private double value = 0;

	private void Awake(){
		// Components are found by fixed child indices, so reordering the prefab's children breaks
		// these lookups.
		leftSlider = transform.GetChild (0).GetChild(0).GetComponent<Slider> ();
		rigthSlider = transform.GetChild (0).GetChild(1).GetComponent<Slider> ();

		infoG = transform.GetChild (1).GetComponent<CanvasGroup> ();
		title = infoG.transform.GetChild (0).GetChild (0).GetComponent<Text> ();
		buffImage = infoG.transform.GetChild (1).GetComponent<Image> ();
		buffInfo = infoG.transform.GetChild (2).GetComponent<Text> ();
		infoG.transform.GetChild (3).GetChild (1).gameObject.SetActive (false);
		buffBtn = infoG.transform.GetChild (3).GetChild (0).GetComponent<Button> ();
		MFBuffBtn = infoG.transform.GetChild (3).GetChild (2).GetComponent<Button> ();
		buffBtn.gameObject.SetActive (true);
		returnBtn = infoG.transform.GetChild (4).GetComponent<Button> ();

		MFBuffBtn.onClick.AddListener (delegate {
			ReadAD();
		});
		buffBtn.onClick.AddListener (delegate {
			PayOrShowAD();
		});
		returnBtn.onClick.AddListener (delegate {
			Singleton<ZXUIManager>.Instance.Close();
		});

		
		MFBuffBtn.gameObject.SetActive (true);
		buffBtn.gameObject.SetActive (false);
	}

	private void Start(){
		// Ins is assigned in Start, not Awake, so it stays null until this object's first frame.
		Ins = this;
		OpenUI ();
	}

	public void OpenUI(){
		nowBuff = RandomBuff();
		Variable.BuffID = nowBuff.buffID;
		// With Data.isPaySpikAD set, the free button always shows. Otherwise it shows only for
		// buffs marked freeOfCjarge.
		if (!Data.isPaySpikAD) {
			if (nowBuff.freeOfCjarge) {
				MFBuffBtn.gameObject.SetActive (true);
				buffBtn.gameObject.SetActive (false);
			} else {
				buffBtn.gameObject.SetActive (true);
				MFBuffBtn.gameObject.SetActive (false);
			}
		} else {
			MFBuffBtn.gameObject.SetActive (true);
			buffBtn.gameObject.SetActive (false);
		}
		// Both sliders start at 0.55 and the info group is hidden until IUIAnim and ITextAnim
		// finish.
		leftSlider.value = rigthSlider.value = 0.55f;
		infoG.alpha = 0;
		StartCoroutine (IUIAnim (leftSlider, rigthSlider));
		title.text = "锦囊妙计·" + nowBuff.Name;
		// Buff IDs 0 and 1 are timed, and their text shows minutes. Higher IDs grant an amount at
		// once: 2 uses the raw value, 3 scales it by AllJB, and 4 scales it by an enemy's JGnum.
		if (nowBuff.buffID > 1) {
			switch (nowBuff.buffID) {
			case 2:
				value = nowBuff.value;
				break;
			case 3:
				value = nowBuff.value * MiningCityManager.Ins.AllJB;
				break;
			case 4:
				//军功 关卡表数据变更后，这里通过关卡数获取
				int levelnum=0;
				if (Data.occupyNumber != 0) {
					for (int i = 0; i < Data.occupyNumber; i++) {
						levelnum = levelnum + DataList.City [i].levelNum;
					}
				}
				// The overall level number is the sum of levelNum over occupied cities plus
				// Data.nowLevel. Example: cities with 10 and 12 levels and nowLevel 3 give 25.
				levelnum = levelnum + Data.nowLevel;
				foreach (EnemyTable item in DataList.EnemyTableData.Values) {
					// value is a field and is not cleared first, so if no dogface enemy matches it
					// keeps its earlier amount.
					if (item.level == levelnum && item.enemyType == EnumType.EnemyType.dogface) {
						value = nowBuff.value * item.JGnum;
						break;
					}
				}
				break;
			default:
				break;
			}
			buffInfo.text = "报！军师送来一副锦囊。\n开启可直接获得" + Tools.DoubleToAa (value) + nowBuff.info + "。";
		} else {
			buffInfo.text = "报！军师送来一副锦囊。\n开启可获" + nowBuff.value + "分钟" + nowBuff.info + "。";
		}
		buffImage.sprite = Singleton<ZXResourceManager>.Instance.LoadAsset<Sprite> ("assetbundles/Textures/Buff", nowBuff.buffID.ToString ());
	}

	private void PayOrShowAD(){

		// Free or ad-skip buffs are granted immediately. Otherwise Variable.AD is set to 1 and the
		// ad is shown everywhere except the Windows editor.
		if (nowBuff.freeOfCjarge||Data.isPaySpikAD) {
			ReadAD ();
		} else {
			Log.E ("观看广告，获得Buff");
			Variable.AD = 1;
			if (Application.platform != RuntimePlatform.WindowsEditor) {
				SanGuoSDK.Ins.ShowAD();
			}
		}
	}

	public void ReadAD(){
		
		if(SanGuoStatistics.Ins!=null)  SanGuoStatistics.Ins.OnEvent("功能：锦囊,点击观看广告");

		switch (nowBuff.buffID) {
		case 0:
		case 1:
			// Timed buffs are passed as 60 times the minute value.
			BuffManager.Ins.AddBuff (nowBuff.buffID, 60 * nowBuff.value);
			BuffManager.Ins.IsBuff = true;
			break;
		case 2:
			Goods.AddSW (value);
			break;
		case 3:
			Goods.AddJB (value);
			UIManager.Ins.UpdateJB ();
			break;
		case 4:
			// Replaces value with GetAddJG's result before it is added.
			value = Goods.GetAddJG (value);
			Goods.AddJG (value);
			UIManager.Ins.UpdateJG ();
			break;
		default:
			break;
		}
		Singleton<ZXUIManager> .Instance.ClosePanel<POPBuff> (false);
		Singleton<ZXSaveManager> .Instance.SaveAll ();
	}

	//随机规则
	BuffClass RandomBuff(){
		// Chooses the pool by progress. With no rebirths the pool is buffs 1, 3, 5 and 6. After a
		// rebirth it is 5, 7 and 8 while RandomEventNumber is at most 5. After that it is every
		// buff below 80% progress, or 2, 4, 5, 7 and 8 at or above it.
		if (Data.rebirthNumber == 0) {
			//转生次数为0时 1、3、5、6
			List<BuffClass> rebirthNumberZero_RandomList = new List<BuffClass> ();
			int rebirthNumberZeroWight = 0;
			foreach (BuffClass item in DataList.BuffData) {
				if (item.ID == "1" || item.ID == "3" || item.ID == "5"||item.ID=="6") {
						rebirthNumberZero_RandomList.Add (item);
						rebirthNumberZeroWight = rebirthNumberZeroWight + item.weight;
					}
			}

			// Weighted pick: Random.Range excludes the upper bound, and the loop returns the first
			// entry whose running weight exceeds the roll. Example: weights 10, 30, 60 and a roll
			// of 35 give running sums 10 then 40, so the second entry is picked.
			int rebirthNumberZeroRandomNum = UnityEngine.Random.Range (0, rebirthNumberZeroWight);
			int tempZero = 0;
			for (int i = 0; i < rebirthNumberZero_RandomList.Count; i++) {
				tempZero = tempZero + rebirthNumberZero_RandomList [i].weight;
				if (rebirthNumberZeroRandomNum < tempZero) {
					Log.W ("未转生过："+rebirthNumberZeroRandomNum+"|"+tempZero+"|"+rebirthNumberZero_RandomList[i].ID);
					return rebirthNumberZero_RandomList [i];
				}
			}
		} else {
			if (Data.RandomEventNumber <= 5) {
			//转生次数不为0时，前5次 5、7、8
				List<BuffClass> rebirthNumberNoZero_RandomList = new List<BuffClass> ();
				int rebirthNumberNoZeroWight = 0;
				foreach (BuffClass item in DataList.BuffData) {
				if (item.ID == "8" || item.ID == "7" || item.ID == "5") {
					rebirthNumberNoZero_RandomList.Add (item);
					rebirthNumberNoZeroWight = rebirthNumberNoZeroWight + item.weight;
				}
			}

			int rebirthNumberNoZeroRandomNum = UnityEngine.Random.Range (0, rebirthNumberNoZeroWight);
			int temp = 0;
			for (int i = 0; i < rebirthNumberNoZero_RandomList.Count; i++) {
				temp = temp + rebirthNumberNoZero_RandomList [i].weight;
				if (rebirthNumberNoZeroRandomNum < temp) {
					Log.L ("转生过(前5次小鸟)："+rebirthNumberNoZeroRandomNum+"|"+temp+"|"+rebirthNumberNoZero_RandomList[i].ID);
					return rebirthNumberNoZero_RandomList [i];
				}
			}
		} else {
			//触发5次小鸟，如果关卡小于关卡总数的80% 触发 1、2、3、4、5、6、7、8
			//超过关卡总数的80% 触发 2、4、5、7、8
				float maxRatio=0;
				// Compares current progress with the best progress reached before rebirth.
				// Example: 75 of 100 gives 0.75, which is below 0.8, so the full pool is used.
				if (Data.rebirthMaxOccupyNumber != 0) {
					for (int i = 0; i < Data.rebirthMaxOccupyNumber; i++) {
						maxRatio = maxRatio + DataList.City [i].levelNum;
					}
				}
				maxRatio = maxRatio + Data.rebirthMaxlevel;
				float nowRatio=0;
				if (Data.occupyNumber != 0) {
					for (int i = 0; i < Data.occupyNumber; i++) {
						nowRatio = nowRatio + DataList.City [i].levelNum;
					}
				}
				nowRatio = nowRatio + Data.nowLevelOnNumber;
			if (nowRatio / maxRatio < 0.8f) {
					List<BuffClass> rebirthNumberAndRandomEventNumberMoreThan5_RandomList = new List<BuffClass> ();
				int rebirthNumberAndRandomEventNumberMoreThan5_Wight = 0;
				foreach (BuffClass item in DataList.BuffData) {
					rebirthNumberAndRandomEventNumberMoreThan5_RandomList.Add (item);
					rebirthNumberAndRandomEventNumberMoreThan5_Wight = rebirthNumberAndRandomEventNumberMoreThan5_Wight + item.weight;
				}

				int rebirthNumberAndRandomEventNumberMoreThan5_RandomNum = UnityEngine.Random.Range (0, rebirthNumberAndRandomEventNumberMoreThan5_Wight);
				int temp2 = 0;
					Debug.LogError(rebirthNumberAndRandomEventNumberMoreThan5_Wight+"|"+rebirthNumberAndRandomEventNumberMoreThan5_RandomNum);
				for (int i = 0; i < rebirthNumberAndRandomEventNumberMoreThan5_RandomList.Count; i++) {
					temp2 = temp2 + rebirthNumberAndRandomEventNumberMoreThan5_RandomList [i].weight;
					if (rebirthNumberAndRandomEventNumberMoreThan5_RandomNum < temp2) {
							Log.E ("转生过(5次小鸟后 80%关卡前)："+rebirthNumberAndRandomEventNumberMoreThan5_RandomNum+"|"+temp2+"|"+rebirthNumberAndRandomEventNumberMoreThan5_RandomList[i].ID);
						return rebirthNumberAndRandomEventNumberMoreThan5_RandomList [i];
					}
				}
			} else {
					List<BuffClass> rebirthNumberAndRandomEventNumberMoreThan5To80_RandomList = new List<BuffClass> ();
					int rebirthNumberAndRandomEventNumberMoreThan5To80_Wight = 0;
					foreach (BuffClass item in DataList.BuffData) {
						if (item.ID == "2" || item.ID == "4"||item.ID=="5"||item.ID=="7"||item.ID=="8") {
							rebirthNumberAndRandomEventNumberMoreThan5To80_RandomList.Add (item);
							rebirthNumberAndRandomEventNumberMoreThan5To80_Wight = rebirthNumberAndRandomEventNumberMoreThan5To80_Wight + item.weight;
						}
					}

					int rebirthNumberAndRandomEventNumberMoreThan5To80_RandomNum = UnityEngine.Random.Range (0, rebirthNumberAndRandomEventNumberMoreThan5To80_Wight);
					int temp3 = 0;
					for (int i = 0; i < rebirthNumberAndRandomEventNumberMoreThan5To80_RandomList.Count; i++) {
						temp3 = temp3 + rebirthNumberAndRandomEventNumberMoreThan5To80_RandomList [i].weight;
						if (rebirthNumberAndRandomEventNumberMoreThan5To80_RandomNum < temp3) {
							Log.L ("转生过(80%关卡后)："+rebirthNumberAndRandomEventNumberMoreThan5To80_RandomNum+"|"+temp3+"|"+rebirthNumberAndRandomEventNumberMoreThan5To80_RandomList[i].ID);
							return rebirthNumberAndRandomEventNumberMoreThan5To80_RandomList [i];
						}
					}
				}
			}
		}
		// Reached when a pool is empty or its weights sum to 0, since Range(0,0) returns 0 and
		// nothing matches.
		return new BuffClass();
	}

	IEnumerator IUIAnim(Slider left,Slider right){
		// WaitForSecondsRealtime keeps the animation speed independent of Time.timeScale.
		yield return new WaitForSecondsRealtime (0.01f);
			// Each step raises both sliders by 0.025 and starts a new coroutine until a slider
			// reaches 1; from 0.55 this takes 18 steps, after which the fade begins.
			left.value += 0.025f;
			right.value += 0.025f;
			if (left.value != 1 && right.value != 1) {
				StartCoroutine (IUIAnim (left, right));
			} else {
				StartCoroutine (ITextAnim ());
			}
	}

	IEnumerator ITextAnim(){
		yield return new WaitForSecondsRealtime (0.01f);
		// CanvasGroup.alpha is clamped to the range 0 to 1, so about ten steps bring it to 1 and
		// end the chain.
		infoG.alpha += 0.1f;
		if (infoG.alpha != 1) {
			StartCoroutine (ITextAnim ());
		}
	}
}
