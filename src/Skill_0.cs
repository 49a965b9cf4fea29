/*
 * Drives a sweeping skill effect: OnPlay puts it just past the left edge of the screen, and Update
 * slides it right each frame until it clears the right edge, then hides it.
 */
using UnityEngine;
using Spine.Unity;

public class Skill_0: MonoBehaviour {

	public static Skill_0 Ins;
	private SkeletonAnimation anim;                           //动画
	private MeshRenderer order;

	//-土地
	public double Hurt; //伤害 
	public int path;    //行

	bool isMoving;
	string play="DG_H";           //动画名称  fly
	float speed = 25f;          //速度

	void Awake(){
		Ins = this;
		anim = this.GetComponent<SkeletonAnimation> ();
		anim.loop = true;
		order = GetComponent<MeshRenderer> ();
	}

	void Start(){
		this.gameObject.SetActive (false);
	}

	//外部调用
	public void OnPlay(double hurt,float Y,int _path){
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive (true);
		}

		// It starts two units beyond the left edge; with ScreenX 10 it runs from -12 to 12, which
		// takes about 0.96 s at speed 25.
		transform.localPosition = new Vector3 (-(Variable.ScreenX + 2),Y,0);
		Hurt = hurt;
		isMoving = true;
		order.sortingOrder = Tools.LayerNum (transform.position.y);
		path = _path;
	}

	void Update () {
		if (isMoving) {
			transform.Translate(Vector3.right * speed * Time.deltaTime);
			if (transform.position.x >= Variable.ScreenX + 2) {
				gameObject.SetActive (false);
				isMoving = false;
			}
		}
	}
}
