/*
 * Moves a two-part lightning effect across the screen: OnPlay resets it left of the screen at
 * speed 20, Update speeds it up while it is on screen, and it hides itself past the right edge.
 */
using UnityEngine;
using Spine.Unity;

public class Skill_1 : MonoBehaviour{
	//- 闪电
	public static Skill_1 Ins;

	public double Hurt;  //伤害

	SkeletonAnimation[] anim=new SkeletonAnimation[2];       //动画
	float speed;        //速度
	bool isMoving;

	void Awake(){
		Ins = this;
		for (int i = 0; i < anim.Length; i++) {
			anim [i] = transform.GetChild (i).GetComponent<SkeletonAnimation> ();
			anim [i].loop = true;
			anim [i].GetComponent<MeshRenderer> ().sortingOrder = Tools.LayerNum (anim [i].transform.position.y)-1;
			anim [i].transform.localScale = Tools.SetScale (anim [i].transform.position.y);
		}
	}

	void Start(){
		this.gameObject.SetActive (false);
	}

	//外部调用
	public void OnPlay(double hurt){
		Hurt = hurt;
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive (true);
		}
		transform.localPosition = Vector3.left*(Variable.ScreenX + 2);
		speed = 20f;
		isMoving = true;
	}

	void Update () {
		if (isMoving) {
			transform.Translate(Vector3.right * speed * Time.deltaTime);
			if (transform.position.x < Variable.ScreenX) {
				// Adds 5 units per second until speed reaches 30, so from 20 the climb takes about
				// two seconds; the check runs before the add, so speed may end slightly above 30.
				if (speed < 30) {
					speed += Time.deltaTime * 5;
				}
			} else if (transform.position.x >= Variable.ScreenX + 2) {
				gameObject.SetActive (false);
				isMoving = false;
			}
		}
	}
}
