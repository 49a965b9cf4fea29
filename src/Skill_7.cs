/*
 * Plays a one-shot strike on a randomly chosen enemy. OnPlay stores the damage, picks an entry
 * from Variable.GetEnemy, moves to a child point of it and restarts the animation. ITime opens the
 * circle collider for about 0.01 s after 0.225 real seconds, and completion of the animation hides
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_7 : MonoBehaviour
{
    public static Skill_7 Ins;
    private Spine.Unity.SkeletonAnimation anim;
    private MeshRenderer order;
    private CircleCollider2D box;

    public double Hurt;
    private List<GameObject> arr;

    private string play = "animation";

    void Awake()
    {
        Ins = this;
        anim = GetComponent<Spine.Unity.SkeletonAnimation>();
        box = GetComponent<CircleCollider2D>();
        order = GetComponent<MeshRenderer>();
    }
    void Start()
    {
        gameObject.SetActive(false);
        anim.loop = false;
        anim.AnimationName = null;
        anim.state.Complete += OnEndAnim;
        box.enabled = false;
    }
    void OnEndAnim(Spine.TrackEntry t)
    {
        if (t.animation.Name == play)
        {
            gameObject.SetActive(false);
        }
    }
    IEnumerator ITime()
    {
        yield return new WaitForSecondsRealtime(0.225f);
        box.enabled = true;
        yield return new WaitForSecondsRealtime(0.01f);
        box.enabled = false;
    }
    public void OnPlay(double hurt)
    {
        if (!gameObject.activeSelf)
        {
            box.enabled = false;
            gameObject.SetActive(true);
        }
        Hurt = hurt;
        arr = Variable.GetEnemy();
        if (arr != null)
        {
            StartCoroutine(ITime());
            // Integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
            // be picked.
            Enemy enemy = arr[Random.Range(0, arr.Count)].GetComponent<Enemy>();
            if (enemy.ec.enemyType == EnumType.EnemyType.dogface)
            {
                transform.position = enemy.transform.GetChild(0).GetChild(1).position;
            }
            else
            {
                transform.position = enemy.transform.GetChild(1).GetChild(1).position;
            }
            // Takes the enemy's own sorting order rather than one below it.
            order.sortingOrder = enemy.anim_MR.sortingOrder;
        }
        else
        {
            // With no enemy list the effect plays at Vector3.down, ordered by that height, and no
            // hit window is opened.
            transform.position = Vector3.down;
            order.sortingOrder = Tools.LayerNum(transform.position.y);
        }
        anim.AnimationName = null;
        anim.AnimationName = play;
    }
}
