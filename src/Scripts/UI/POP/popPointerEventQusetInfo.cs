/*
 * On hover, shows UIQuest's shared info panel at this element's position, using the GameObject's
 * name as its text, and hides it on exit. Quset holds a quest's progress counters. Completed
 * records one completion with caps, and Claer resets progress only when type is "0".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class popPointerEventQusetInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    GameObject InfoPos;
    Text Info;
    // Use this for initialization
    private void Start()
    {
        // Requires UIQuest.Ins to already be set; child 4 is the panel.
        InfoPos = UIQuest.Ins.transform.GetChild(4).gameObject;
        Info = InfoPos.transform.GetChild(1).GetComponent<Text>();
        InfoPos.SetActive(false);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        InfoPos.SetActive(true);
        InfoPos.transform.position = transform.position;
        
        Info.text = name;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        InfoPos.SetActive(false);
    }
}
public class Quset : IDs
{
    public string newID;
    public string type;
    public string info;
    public int accomplish;
    public string objective;
    public int numOrID;
    public string[] award;
    public int accomplishNum, awardNum, reachNum;
    public int state;
    public int hy;
    /// <summary>
    /// award[1] must parse as an int. For example, "5" with numOrID 4 gives 20.
    /// </summary>
    private int MaxHY { get { return int.Parse(award[1]) * numOrID; } }
    public Quset()
    {
        hy = accomplishNum = awardNum = reachNum = state = 0;
    }
    public bool Completed()
    {
        awardNum++;
        accomplishNum++;
        // For example, with hy 15 and awardNum raised to 2, 15+10 exceeds 20, so awardNum becomes
        // (20-15)/5 = 1.
        if (hy + awardNum * int.Parse(award[1])  > MaxHY)
        {
            awardNum = (MaxHY - hy) / int.Parse(award[1]);
        }
        if (numOrID > 1)
            accomplishNum = Mathf.Min(accomplishNum, numOrID);
        else
            accomplishNum = Mathf.Min(accomplishNum, accomplish);
        // Returns true, setting state 1, whenever the goal is met and state isn't 2.
        if (state != 2 && accomplishNum >= accomplish)
        {
            state = 1;
            return true;
        }
        return false;
    }
    public void Claer()
    {
        if(type == "0")
        accomplishNum = awardNum = reachNum = state = hy = 0;
    }
}
