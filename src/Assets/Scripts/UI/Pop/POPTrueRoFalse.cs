/*
 * A generic confirm dialog: the prompt and confirm action come from Variable.trueRoFalseInfo and
 * Variable.TrueAction, which the caller sets before opening it. Start wires the buttons on the
 * first show, and OnEnable rewires them and rereads the prompt on later shows. Confirm does not
 * close the dialog; the action has to close it.
 */
using UnityEngine;
using UnityEngine.UI;
using MelneLix;

public class POPTrueRoFalse : PopUpBase
{
    public static POPTrueRoFalse Ins;

    Text info;
    Button isTrueBtn,retrunBtn;
    bool isInit;

    void Start()
    {
        Ins = this;
        info = transform.GetChild(2).GetComponent<Text>();
        isTrueBtn = transform.GetChild(1).GetChild(0).GetComponent<Button>();
        retrunBtn = transform.GetChild(1).GetChild(1).GetComponent<Button>();

        isTrueBtn.onClick.AddListener(delegate
        {
            // TrueAction is read when the button is clicked, so a null action makes confirm do
            // nothing.
            if(Variable.TrueAction!=null)
                 Variable.TrueAction();
        });
        retrunBtn.onClick.AddListener(delegate
        {
            ZXUIManager.Instance.ClosePanel<POPTrueRoFalse>();
        });
        info.text = Variable.trueRoFalseInfo;
        isInit = true;

    }
    void OnEnable()
    {
        if (isInit)
        {
            isTrueBtn.onClick.RemoveAllListeners();
            isTrueBtn.onClick.AddListener(delegate
            {
                if (Variable.TrueAction != null)
                    Variable.TrueAction();
            });
            info.text = Variable.trueRoFalseInfo;
        }
    }

}
