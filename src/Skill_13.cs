/*
 * Runs a timed attack-speed formation. OnPlay records the caster, Asp and duration, SetFZ attaches
 * a looping ring under each qualifying hero in Variable.rowHero and writes skillAS to every hero,
 * and Update counts the time down. When time runs out or the caster dies or is deactivated, Update
 * resets skillAS to 0 and asks HeroContrler to refresh the heroes. IClose then hides the rings
 * and, a second later, the object. Lineup changes, seen through Variable.heroCombatNamber, run
 * SetFZ again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skill_13 : MonoBehaviour{
	//- 汉献帝
	public static Skill_13 Ins;
	Transform parent;
	//- 阵法
	public float Asp;	//攻速
	public float time;   //技能持续时间
	bool isOpen;   //开关技能
	Hero hero;
	int heroNumber;

	string play="Fazhen_Lan";
	private SkeletonAnimation[] anim=new SkeletonAnimation[6];     //动画
	private MeshRenderer[] animMR=new MeshRenderer[6];     //动画

	int index = 6;
	void Awake(){
		Ins = this;

		for (int i = 0; i < anim.Length; i++) {
			anim [i] = transform.GetChild (i).GetComponent<SkeletonAnimation> ();
			anim [i].name = i.ToString ();
			animMR [i] = anim [i].GetComponent<MeshRenderer> ();
			anim [i].AnimationName = play;
			anim [i].loop = true;
			anim [i].gameObject.SetActive (false);
		}
	}

	void Start(){
		this.gameObject.SetActive (false);
		isOpen = false;
	}

	//外部调用
	public void OnPlay(Hero _hero,float num,float _time){
		this.gameObject.SetActive (true);
		isOpen = true;
		hero = _hero;
		Asp = num;
		time = _time;
		heroNumber = Variable.heroCombatNamber;
		SetFZ ();
		for (int i = 0; i < animMR.Length; i++) {
			animMR [i].enabled = true;
		}
		Log.W_Green ("汉献帝：减攻速开启");
	}

	void SetFZ(){		
		StopAllCoroutines ();

		// Slots are filled from 5 downward; with six heroes index ends at -1 and the hide loop
		// below does nothing.
		index = 5;
		for (int a = 0; a < 2; a++) {
			for (int b = 0; b < 3; b++) {
				if ((Variable.rowHero[a, b]) != null) {
					// wdIsOpen heroes are skipped for the ring only; the loop below still sets
					// their skillAS.
					if (Variable.rowHero [a, b].wdIsOpen)
						continue;
					
					StartCoroutine (IUpdate (Variable.rowHero [a, b], index));
					anim[index].transform.parent = Variable.rowHero [a, b].HeroPos.GetChild (0);
					anim[index].transform.localPosition = Vector2.zero;
					anim[index].gameObject.SetActive (true);
					index--;
				}
			}
		}

		for (int i = 0; i <= index; i++) {
            anim[i].transform.parent = transform;
			anim [i].gameObject.SetActive (false);
		}

		//赋值给阵容
		for(int a=0;a<2;a++){
			for(int b=0;b<3;b++){  
				if ((Variable.rowHero[a, b]) != null) {
					Variable.rowHero [a, b].skillAS=Asp;
				}
			}
		}
		HeroContrler.Ins.UpdateHero_Skill ();
	}

	IEnumerator IUpdate(Hero h,int i){
		yield return null;
		// Keeps the ring one sort layer under its hero, refreshing it every frame.
		animMR[i].sortingOrder = h.animMR.sortingOrder-1;
		StartCoroutine (IUpdate (h, i));
	}

	void Update () {
		if (isOpen) {

			// Rebuilds the layout when the combat hero count changes, so new or removed heroes
			// gain or lose both the ring and the buff.
			if(heroNumber!=Variable.heroCombatNamber){
				heroNumber = Variable.heroCombatNamber;
				SetFZ ();

			}

			if (!hero.isDie && hero.gameObject.activeSelf) {
				if (time <= 0) {
					Log.W_Green ("汉献帝：技能结束");
					//赋值给阵容
					for(int a=0;a<2;a++){
						for(int b=0;b<3;b++){  
							if ((Variable.rowHero[a, b]) != null) {
								Variable.rowHero [a, b].skillAS=0;
							}
						}
					}
					isOpen = false;
					StartCoroutine (IClose());
					HeroContrler.Ins.UpdateHero ();
				} else
					time -= Time.deltaTime;
			} else {
				isOpen = false;
				Log.W_Green ("汉献帝 死亡：技能关闭");
				//赋值给阵容
				for (int a = 0; a < 2; a++) {
					for (int b = 0; b < 3; b++) {
						if ((Variable.rowHero[a, b]) != null) {
							Variable.rowHero [a, b].skillAS=0;
						}
					}
				}
				HeroContrler.Ins.UpdateHero ();

				StartCoroutine (IClose ());
			}
		}
	}

	IEnumerator IClose(){
		for (int i = 0; i < animMR.Length; i++) {
			animMR[i].transform.parent = transform;
			animMR [i].gameObject.SetActive (false);

			Log.W_Green ("汉献帝：阵法隐藏");
		}
		yield return new WaitForSecondsRealtime (1);
		Log.W_Green ("汉献帝：技能隐藏");
		this.gameObject.SetActive (false);
	}

	void OnDisable(){
		// Disabling the object while the skill is still open turns off the renderers and closes
		// the skill without running the skillAS reset in Update.
		if (isOpen) {
			for (int i = 0; i < animMR.Length; i++) {
				animMR [i].enabled = false;
			}
			isOpen = false;
		}
	}
}
