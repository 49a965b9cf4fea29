/*
 * Plays a one-shot effect that carries two damage values, Hurt and Hurt_Archer, and pulses its
 * collider for 0.01 s, 0.8 s after play. OnPlay sets both values, while GPlay replays the effect
 * without changing them. The Complete handler sets UIGuidance.IsOverL when a guidance instance
 * exists and hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skill_15 : MonoBehaviour{
	//- 杀云
	public static Skill_15 Ins;
	SkeletonAnimation anim;
	MeshRenderer oreder;
	BoxCollider2D box;
	public double Hurt;   //怪物 伤害
	public double Hurt_Archer; //黄忠 射手龙 伤害


	string play="animation";
	void Awake(){
		Ins = this;
		box = GetComponent<BoxCollider2D> ();
		anim = GetComponent<SkeletonAnimation> ();
		oreder = GetComponent<MeshRenderer> ();
	}

	void Start(){
		anim.AnimationName = null;
		anim.loop = false;
		anim.state.Complete += OnEndAnim;
		this.gameObject.SetActive (false);
		box.enabled = false;
	}

	void OnEndAnim(Spine.TrackEntry t){
		if (t.animation.Name == play) {
			if (UIGuidance.Ins != null) {
				UIGuidance.Ins.IsOverL = true;
			}
			this.gameObject.SetActive (false);
		}
	}

	IEnumerator ITime(){
		// The pulse is timed in realtime, so timeScale does not stretch the 0.8 s delay.
		yield return new WaitForSecondsRealtime (0.8f);
		box.enabled = true;
		yield return new WaitForSecondsRealtime (0.01f);
		box.enabled = false;
	}

	//外部调用
	public void OnPlay(double hurt,double hurt_Archer){
		if (!this.gameObject.activeSelf) {
			box.enabled = false;
			this.gameObject.SetActive (true);
		}
		StartCoroutine (ITime ());
		Hurt = hurt;
		Hurt_Archer = hurt_Archer;
		anim.AnimationName = null;
		anim.AnimationName = play;
	}
	public void GPlay(){
		if (!this.gameObject.activeSelf) {
			box.enabled = false;
			this.gameObject.SetActive (true);
		}
		anim.AnimationName = null;
		anim.AnimationName = play;

		StartCoroutine (ITime ());
	}
}
