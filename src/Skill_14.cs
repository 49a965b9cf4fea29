/*
 * Plays a three-part strike animation all at once and delivers its hit at the end. OnPlay sets
 * Hurt and restarts all three parts, GPlay restarts them without touching Hurt, and child 0's
 * Complete event opens the collider and hides the object 0.01 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skill_14 : MonoBehaviour{
	//- 创世滇赞
	public static Skill_14 Ins;
	SkeletonAnimation[] anim=new SkeletonAnimation[3];     //动画
	public double Hurt;   //伤害
	BoxCollider2D box;
	string play="Jianyu";
	void Awake(){
		Ins = this;
		box = GetComponent<BoxCollider2D> ();
		anim [0] = transform.GetChild (0).GetComponent<SkeletonAnimation> ();
		anim [1] = transform.GetChild (1).GetComponent<SkeletonAnimation> ();
		anim [2] = transform.GetChild (2).GetComponent<SkeletonAnimation> ();
	}

	void Start(){
		for (int i = 0; i < anim.Length; i++) {
			anim [i].AnimationName = null;
			anim [i].loop = false;
		}
		// Only child 0 is watched, so the length of its animation decides when the hit lands.
		anim [0].state.Complete += OnEndAnim;
		this.gameObject.SetActive (false);
		box.enabled = false;
	}

	void OnEndAnim(Spine.TrackEntry t){
		if (t.animation.Name == play) {
			// Also tells UIGuidance, when one exists, that this strike has finished.
			if (UIGuidance.Ins != null) {
				UIGuidance.Ins.IsOverBoss = true;
			}
			box.enabled = true;
			StartCoroutine (ITime ());
		}
	}
		
	IEnumerator ITime(){
		yield return new WaitForSecondsRealtime (0.01f);
		this.gameObject.SetActive (false);
	}

	//外部调用
	public void OnPlay(double hurt){
		if (!this.gameObject.activeSelf) {
			box.enabled = false;
			this.gameObject.SetActive (true);
		}
		for (int i = 0; i < anim.Length; i++) {
			anim [i].AnimationName = null;
			anim [i].AnimationName = play;
		}
		Hurt = hurt;
	}

	//外部调用
	public void GPlay(){
		if (!this.gameObject.activeSelf) {
			box.enabled = false;
			this.gameObject.SetActive (true);
		}
		for (int i = 0; i < anim.Length; i++) {
			anim [i].AnimationName = null;
			anim [i].AnimationName = play;
		}
	}
}
