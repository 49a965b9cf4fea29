/*
 * Plays a one-shot attack animation whose hit is driven by the animation itself: a Spine event
 * named Shouji opens the collider for 0.01 s, and completion hides the object. OnPlay stores Hurt
 * and M and restarts the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skill_17 : MonoBehaviour{
	//- 华雄
	public static Skill_17 Ins;
	SkeletonAnimation anim;                           //动画
	public double Hurt;            //伤害
	public float M;
	BoxCollider2D box;
	string play="animation";

	void Awake(){
		Ins = this;
		anim = GetComponent<SkeletonAnimation> ();
		box = GetComponent<BoxCollider2D> ();
	}

	void Start(){
		anim.AnimationName = null;
		anim.state.Complete += OnEndAnim;
		// Handlers subscribe in Start, before the object deactivates itself, so they are in place
		// for every later OnPlay.
		anim.state.Event += HandleEvent;
		anim.loop = false;
		this.gameObject.SetActive (false);
		box.enabled = false;
	}

	void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e){
		if (e.data.name == "Shouji") {
			box.enabled = true;
			StartCoroutine (ITime ());
		}
	}
	void OnEndAnim(Spine.TrackEntry t){
		if (t.animation.Name == play) {
			this.gameObject.SetActive (false);
		}
	}

	IEnumerator ITime(){
		yield return new WaitForSecondsRealtime (0.01f);
		box.enabled = false;
	}
	//外部调用
	public void OnPlay(double hurt,float m){
		if (!this.gameObject.activeSelf) {
			box.enabled = false;
			this.gameObject.SetActive (true);
		}
		Hurt = hurt;
		M = m;

		anim.AnimationName = null;
		anim.AnimationName = play;
	}
}
