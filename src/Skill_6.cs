/*
 * Sends three looping child animations across the screen as one sweep. OnPlay, which sets damage,
 * or GPlay, which does not, puts the object at -(ScreenX + 2) with speed 25. Update moves it
 * right, raising the speed by 5 per second up to 30 while x is below ScreenX + 2. The object hides
 * itself at ScreenX + 4.
 */
using UnityEngine;

public class Skill_6 : MonoBehaviour
{
    public static Skill_6 Ins;
    private Spine.Unity.SkeletonAnimation[] anim = new Spine.Unity.SkeletonAnimation[3];

    public double Hurt;
    private float speed;
    private bool isMoving;

    void Awake()
    {
        Ins = this;
        for (int i = 0; i < anim.Length; i++)
        {
            anim[i] = transform.GetChild(i).GetComponent<Spine.Unity.SkeletonAnimation>();
            anim[i].loop = true;
            // Depth order is fixed from each child's height here, since the sweep moves only along
            // x.
            anim[i].GetComponent<MeshRenderer>().sortingOrder = Tools.LayerNum(anim[i].transform.position.y) + 1;
        }
    }
    void Start()
    {
        gameObject.SetActive(false);
    }
    public void OnPlay(double hurt)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.position = Vector3.left * (Variable.ScreenX + 2);
        Hurt = hurt;
        speed = 25;
        isMoving = true;
    }
    void Update()
    {
        if (isMoving)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime);
            if (transform.position.x < Variable.ScreenX + 2)
            {
                if (speed < 30)
                {
                    // Going from 25 to 30 takes one second; one frame can overshoot 30 before the
                    // else branch clamps it.
                    speed += Time.deltaTime * 5;
                }
                else
                {
                    speed = 30;
                }
            }
            else if (transform.position.x >= Variable.ScreenX + 4)
            {
                // Tells the guidance UI, when one exists, that the sweep has finished.
                if (UIGuidance.Ins != null)
                {
                    UIGuidance.Ins.IsOverG = true;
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
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.position = Vector3.left * (Variable.ScreenX + 2);
        speed = 25;
        isMoving = true;
    }
}
