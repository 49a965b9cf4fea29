/*
 * Drops a one-shot effect onto an enemy. OnPlay takes the first entry from Variable.GetEnemy,
 * anchors the effect to one of that enemy's child points and draws it just above the enemy, then
 * pulses the collider 0.1 s later; the Complete handler hides the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Skill_11 : MonoBehaviour{
	//- 王朗
	public static Skill_11 Ins;
	SkeletonAnimation anim;
               //动画
	MeshRenderer order;
	public double Hurt;            //伤害
	public BoxCollider2D box;
	private List<GameObject> arr=new List<GameObject>(); 
	string play="animation";

	void Awake(){
		Ins = this;
		anim = GetComponent<SkeletonAnimation> ();
		box = GetComponent<BoxCollider2D> ();
		order = anim.GetComponent<MeshRenderer> ();
	}

	void Start(){
		this.gameObject.SetActive (false);
		anim.loop = false;
		anim.state.Complete += OnEndAnim;
		box.enabled = false;
    }

	void OnEndAnim(Spine.TrackEntry t){
		if (t.animation.Name == play) {
			this.gameObject.SetActive (false);
		}
	}

	IEnumerator ITime(){
		yield return new WaitForSecondsRealtime (0.1f);
		box.enabled = true;
		yield return new WaitForSecondsRealtime (0.01f);
		box.enabled = false;
	}
	//外部调用
	public void OnPlay(double hurt){
		if (!this.gameObject.activeSelf) {
			box.enabled = false;
			this.gameObject.SetActive (true);
		}
		Hurt = hurt;

		arr = Variable.GetEnemy ();
		if (arr != null) {
			Enemy e = arr[0].GetComponent<Enemy> ();
			// dogface enemies use the anchor under child 0 and every other type uses the one under
			// child 1; both paths use grandchild 1.
			if (e.ec.enemyType == EnumType.EnemyType.dogface) {
				transform.position = e.transform.GetChild(0).GetChild (1).position;
			} else {
				transform.position = e.transform.GetChild(1).GetChild (1).position;
			}
			order.sortingOrder = e.anim_MR.sortingOrder + 1;
			StartCoroutine (ITime ());
		} else {
			transform.position = Vector3.down;
			order.sortingOrder = -250;
		}

		anim.AnimationName = null;
		anim.AnimationName = play;
	}
}
