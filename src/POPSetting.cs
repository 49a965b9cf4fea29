/*
 * Settings popup with on/off toggle pairs for background music and sound effects, plus on/off
 * button pairs for auto attack and auto skill, which are gated by Data.isPayAutomatAtt and
 * Data.isPayAutomatSkill. Awake reads the widgets from fixed child indices, seeds the toggles from
 * Data.BGM_IsOn and Data.Source_IsOn and applies them. Each toggle change writes its flag back to
 * Data; for music it also pushes a volume of 0.5 or 0 to whichever of the UICombat and UIHome BGM
 * sources exist. The feature buttons change Data.isAutomatAtt or Data.isAutomatSkill only once the
 * matching purchase flag is set; otherwise they show a hint and keep showing the off state.
 */
using UnityEngine;
using UnityEngine.UI;
using MelneLix;
/// <summary>
/// 设置窗
/// </summary>
public class POPSetting : PopUpBase
{
    public static POPSetting Ins;
    private Button return_btn;
    /// <summary>
    /// Index 0 is the on toggle and index 1 the off toggle; the label arrays and the sound pair
    /// follow the same order.
    /// </summary>
    private Toggle[] bgm = new Toggle[2];
    private Toggle[] sound = new Toggle[2];
    private Text[] bgm_t = new Text[2];
    private Text[] sound_t = new Text[2];
    private Color off;
    private Color on;
    private AudioSource combatBGM;
    [System.NonSerialized]
    public float BGM_volume;

    private Button AttOn;
    private Button AttOff;
    private GameObject AttOnObj;
    private GameObject AttOffObj;
    private Text AttOnText;
    private Text AttOffText;
    private Button SkillOn;
    private Button SkillOff;
    private GameObject SkillOnObj;
    private GameObject SkillOffObj;
    private Text SkillOnText;
    private Text SkillOffText;

	private void Init()
    {
        return_btn = transform.GetChild(1).GetChild(0).GetComponent<Button>();
        bgm[0] = transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Toggle>();
        bgm[1] = transform.GetChild(1).GetChild(1).GetChild(1).GetComponent<Toggle>();
        sound[0] = transform.GetChild(1).GetChild(2).GetChild(0).GetComponent<Toggle>();
        sound[1] = transform.GetChild(1).GetChild(2).GetChild(1).GetComponent<Toggle>();

        bgm_t[0] = bgm[0].transform.GetChild(1).GetComponent<Text>();
        bgm_t[1] = bgm[1].transform.GetChild(1).GetComponent<Text>();
        sound_t[0] = sound[0].transform.GetChild(1).GetComponent<Text>();
        sound_t[1] = sound[1].transform.GetChild(1).GetComponent<Text>();
        transform.GetChild(1).GetChild(5).GetComponent<Button>().onClick.AddListener(() => {
            Application.OpenURL("http://www.studio-site.example/html/dynamic/2018/1218/23.html");
            Debug.Log("隐私条款");
        });
        transform.GetChild(1).GetChild(6).GetComponent<Button>().onClick.AddListener(() => { UIManager.Ins.QuitApp(); });

        // Read before any label is recoloured. The index 0 label supplies the off colour and the
        // index 1 label the on colour, so swapping the two colours in the layout swaps their
        // meaning for every label.
        off = bgm_t[0].color;
        on = bgm_t[1].color;

        // These defaults are set before BtnInit attaches listeners, so they do not write to Data;
        // BtnInit then overrides them from Data.
        bgm[0].isOn = true;
        bgm[1].isOn = false;
        sound[0].isOn = true;
        sound[1].isOn = false;
        bgm_t[0].color = on;
        bgm_t[1].color = off;
        sound_t[0].color = on;
        sound_t[1].color = off;
    }

    private void BtnInit()
    {
        return_btn.onClick.AddListener(() => { Singleton<ZXUIManager>.Instance.ClosePanel<POPSetting>(); });
        // Both toggles of a pair call one handler, and that handler reads only index 0, so it does
        // not matter which toggle raised the event.
        bgm[0].onValueChanged.AddListener((a) => { BGMIsOn(); });
        bgm[1].onValueChanged.AddListener((a) => { BGMIsOn(); });
        sound[0].onValueChanged.AddListener((a) => { SoundIsOn(); });
        sound[1].onValueChanged.AddListener((a) => { SoundIsOn(); });
        // These assignments fire the listeners attached just above whenever a value actually
        // changes. The explicit BGMIsOn call below also applies the state when no value changed.
        if (Data.BGM_IsOn)
        {
            bgm[0].isOn = true;
            bgm[1].isOn = false;
        }
        else
        {
            bgm[1].isOn = true;
            bgm[0].isOn = false;
        }
        if (Data.Source_IsOn)
        {
            sound[0].isOn = true;
            sound[1].isOn = false;
        }
        else
        {
            sound[0].isOn = false;
            sound[1].isOn = true;
        }
        BGMIsOn();
    }
    private void Awake()
    {
        Init();
        BtnInit();
        // Called here for the same reason as BGMIsOn in BtnInit: Data.Source_IsOn is synced even
        // when no toggle changed.
        SoundIsOn();
        InitAtt();
        InitSkill();
    }
    private void Start()
    {
        // Start runs after the first OnEnable, so Ins is still null during that call. Until Start
        // has run, OnEnable skips its refresh and IsOnAtt and IsOnSkill do nothing.
        Ins = this;
    }
    /// <summary>
    /// 背景音乐开关
    /// </summary>
    private void BGMIsOn()
    {
        // Only index 0 is read: music counts as off whenever the on toggle is off.
        if (bgm[0].isOn)
        {
            bgm_t[0].color = on;
            bgm_t[1].color = off;
            SetBGM(true);
        }
        else
        {
            bgm_t[1].color = on;
            bgm_t[0].color = off;
            SetBGM(false);
        }
    }
    /// <summary>
    /// 音效开关
    /// </summary>
    private void SoundIsOn()
    {
        if (sound[0].isOn)
        {
            sound_t[0].color = on;
            sound_t[1].color = off;
            SetSource(true);
        }
        else
        {
            sound_t[1].color = on;
            sound_t[0].color = off;
            SetSource(false);
        }
    }
    /// <summary>
    /// 背景音乐
    /// </summary>
    /// <param name="IsOn"></param>
    private void SetBGM(bool IsOn)
    {
        Data.BGM_IsOn = IsOn;
        if (IsOn)
        {
            BGM_volume = 0.5f;
        }
        else
        {
            BGM_volume = 0.0f;
        }
        // Only panels that currently have an instance get the new volume.
        if (UICombat.Ins != null)
        {
            UICombat.Ins.BGM.volume = BGM_volume;
        }
        if (UIHome.Ins != null)
        {
            UIHome.Ins.BGM.volume = BGM_volume;
        }
    }
    /// <summary>
    /// 音效开关
    /// </summary>
    /// <param name="IsOn"></param>
    private void SetSource(bool IsOn)
    {
        Data.Source_IsOn = IsOn;
    }
	private void OnEnable()
	{//比如战斗——》齿轮
        // On the first enable this is skipped because Ins is still null; InitAtt and InitSkill
        // already refreshed the buttons in Awake. Later openings re-read the flags from Data.
        if (Ins != null)
        {
            UpdateAttBtns();
            UpdateSkillBtns();
        }
	}

	#region 自动挂机设置
	private void InitAtt()
    {
        AttOn = transform.GetChild(1).GetChild(3).GetChild(0).GetComponent<Button>();
        AttOff = transform.GetChild(1).GetChild(3).GetChild(1).GetComponent<Button>();
        AttOnObj = AttOn.transform.GetChild(0).gameObject;
        AttOnText = AttOn.transform.GetChild(1).GetComponent<Text>();
        AttOffObj = AttOff.transform.GetChild(0).gameObject;
        AttOffText = AttOff.transform.GetChild(1).GetComponent<Text>();
        // IsOnAtt acts only when the feature is not bought, and the block below acts only when it
        // is, so each click takes exactly one of the two paths.
        AttOn.onClick.AddListener(() =>
        {
            IsOnAtt();
            if (Data.isPayAutomatAtt)
            {
                AttOnObj.SetActive(true);
                AttOffObj.SetActive(false);

                Data.isAutomatAtt = true;
                AttOnText.color = on;
                AttOffText.color = off;
            }
        });
        AttOff.onClick.AddListener(() =>
        {
            IsOnAtt();
            if (Data.isPayAutomatAtt)
            {
                AttOnObj.SetActive(false);
                AttOffObj.SetActive(true);

                Data.isAutomatAtt = false;
                AttOnText.color = off;
                AttOffText.color = on;
            }
        });
        UpdateAttBtns();
    }
    /// <summary>
    /// 根据是否解锁
    /// </summary>
    private void UpdateAttBtns()
    {
        // Without the purchase the off state is shown regardless of Data.isAutomatAtt.
        if (!Data.isPayAutomatAtt)
        {
            AttOnObj.SetActive(false);
            AttOffObj.SetActive(true);
            AttOnText.color = off;
            AttOffText.color = on;
        }
        else
        {
            if (Data.isAutomatAtt)
            {
                AttOnObj.SetActive(true);
                AttOffObj.SetActive(false);
                AttOnText.color = on;
                AttOffText.color = off;
            }
            else
            {
                AttOnObj.SetActive(false);
                AttOffObj.SetActive(true);
                AttOnText.color = off;
                AttOffText.color = on;
            }
        }
    }
    private void IsOnAtt()
    {
        if (!Data.isPayAutomatAtt)
        {
            // Does nothing while Ins is still null.
            if (Ins != null)
            {
                UIManager.Ins.Hint("该功能未解锁，请前往商店开启");
                AttOnObj.SetActive(false);
                AttOffObj.SetActive(true);
            }
        }
    }
    #endregion

    #region 自动连击设置
    private void InitSkill()
    {
        SkillOn = transform.GetChild(1).GetChild(4).GetChild(0).GetComponent<Button>();
        SkillOff = transform.GetChild(1).GetChild(4).GetChild(1).GetComponent<Button>();
        SkillOnObj = SkillOn.transform.GetChild(0).gameObject;
        SkillOnText = SkillOn.transform.GetChild(1).GetComponent<Text>();
        SkillOffObj = SkillOff.transform.GetChild(0).gameObject;
        SkillOffText = SkillOff.transform.GetChild(1).GetComponent<Text>();
        SkillOn.onClick.AddListener(() =>
        {
            IsOnSkill();
            if (Data.isPayAutomatSkill)
            {
                SkillOnObj.SetActive(true);
                SkillOffObj.SetActive(false);

                Data.isAutomatSkill = true;
                SkillOnText.color = on;
                SkillOffText.color = off;

                // Only switching on notifies the combat panel, and only when a UICombat instance
                // exists.
                if (UICombat.Ins != null)
                {
                    UICombat.Ins.ASInit();
                }
            }
        });
        SkillOff.onClick.AddListener(() =>
        {
            IsOnSkill();
            if (Data.isPayAutomatSkill)
            {
                SkillOnObj.SetActive(false);
                SkillOffObj.SetActive(true);

                Data.isAutomatSkill = false;
                SkillOnText.color = off;
                SkillOffText.color = on;
            }
        });
        UpdateSkillBtns();
    }
    /// <summary>
    /// 根据是否解锁
    /// </summary>
    private void UpdateSkillBtns()
    {
        // As for auto attack, the off state is shown until the purchase flag is set.
        if (!Data.isPayAutomatSkill)
        {
            SkillOnObj.SetActive(false);
            SkillOffObj.SetActive(true);

            SkillOnText.color = off;
            SkillOffText.color = on;
        }
        else
        {
            if (Data.isAutomatSkill)
            {
                SkillOnObj.SetActive(true);
                SkillOffObj.SetActive(false);

                SkillOnText.color = on;
                SkillOffText.color = off;
            }
            else
            {
                SkillOnObj.SetActive(false);
                SkillOffObj.SetActive(true);

                SkillOnText.color = off;
                SkillOffText.color = on;
            }
        }
    }
    private void IsOnSkill()
    {
        if (!Data.isPayAutomatSkill)
        {
            if (Ins != null)
            {
                UIManager.Ins.Hint("该功能未解锁，请前往商店开启");
                SkillOnObj.SetActive(false);
                SkillOffObj.SetActive(true);
            }
        }
    }
    #endregion
}
