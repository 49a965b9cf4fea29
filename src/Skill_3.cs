/*
 * Sweeps two looping child animations across the screen from left to right. OnPlay or GPlay places
 * the object just past the left edge and starts the first child at once. IPlay starts the second
 * child 0.5 real seconds later. Update moves the object, speeding up until it passes ScreenX, and
 * hides it once it reaches ScreenX + 5. GPlay does the same as OnPlay but leaves Hurt unchanged.
 */
using System.Collections;
using UnityEngine;

public class Skill_3 : MonoBehaviour
{
    public static Skill_3 Ins;
    private Spine.Unity.SkeletonAnimation[] anim = new Spine.Unity.SkeletonAnimation[2];

    public double Hurt;

    private float speed;
    private bool isMoving;

    void Awake()
    {
        Ins = this;

        anim[0] = transform.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>();
        anim[1] = transform.GetChild(1).GetComponent<Spine.Unity.SkeletonAnimation>();
    }
    void Start()
    {
        gameObject.SetActive(false);
        anim[0].loop = true;
        anim[1].loop = true;
        // Depth order and scale come from each child's world height once, here. Movement only
        // changes x, so they stay valid during the sweep.
        anim[0].GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(anim[0].transform.position.y) + 1;
        anim[1].GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(anim[1].transform.position.y) + 1;
        anim[0].transform.localScale = Tools.SetScale(anim[0].transform.position.y);
        anim[1].transform.localScale = Tools.SetScale(anim[1].transform.position.y);
    }

    public void OnPlay(double hurt)
    {
        // Stopping coroutines first keeps a pending IPlay from an earlier run from restarting the
        // second animation at the wrong moment.
        StopAllCoroutines();
        Hurt = hurt;
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.position = Vector3.left * (Variable.ScreenX + 2);
        speed = 6;
        isMoving = true;
        anim[0].AnimationName = null;
        anim[0].AnimationName = "animation2";
        StartCoroutine(IPlay());
    }

    IEnumerator IPlay()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        anim[1].AnimationName = null;
        anim[1].AnimationName = "animation2";
    }

    void Update()
    {
        if (isMoving)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime);
            // Left of ScreenX the speed grows by 5 per second up to 10; from 6 it reaches 10 after
            // 0.8 s. Between ScreenX and ScreenX + 5 the speed stays as it is.
            if (transform.position.x < Variable.ScreenX)
            {
                if (speed < 10)
                {
                    speed += Time.deltaTime * 5;
                }
                else
                {
                    speed = 10;
                }
            }
            else if (transform.position.x >= Variable.ScreenX + 5)
            {
                // The guidance flag is set only when a guidance UI instance exists.
                if (UIGuidance.Ins != null)
                {
                    UIGuidance.Ins.IsOverZ = true;
                }
                gameObject.SetActive(false);
                isMoving = false;
            }
        }
    }
    /// <summary>
    /// 引导
    /// </summary>
    public void GPlay()
    {
        StopAllCoroutines();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.position = Vector3.left * (Variable.ScreenX + 2);
        speed = 6;
        isMoving = true;
        anim[0].AnimationName = null;
        anim[0].AnimationName = "animation2";
        StartCoroutine(IPlay());
    }
}
