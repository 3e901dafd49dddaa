/*
 * Lets the player choose a prop before a round. Selecting one records it in GoldManager.propStatus
 * and shows the matching toggle. The use and pass buttons hand either the chosen status or Default
 * to UIManager.enterGame and then hide the panel. When no prop is usable, the prop buttons open an
 * ad instead of selecting.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropPanel : MonoBehaviour
{
    public Button defaultBtn;
    public Button useBtn;
    public Button passBtn;
    public Button videoBtn1;
    public Button videoBtn2;

    public GameObject toggle1;
    public GameObject toggle2;
    public GameObject toggle3;

    public GameObject video2;
    public GameObject video3;

    private UIManager _uiManager;

    /// <summary>
    /// Every time the panel opens, the choice resets to Default.
    /// </summary>
    private void OnEnable()
    {
        setPropSelectStatus();
        // useBtnClick and passBtnClick rely on this lookup having found a UIManager.
        _uiManager = FindObjectOfType<UIManager>();
    }

    public void defaultBtnClick()
    {
        setPropSelectStatus();
    }

    /// <summary>
    /// 1 selects Default, 2 selects People and 3 selects Speed; any other number changes nothing.
    /// </summary>
    public void setPropSelectStatus(int num = 1)
    {
        if (num == 1)
        {
            GoldManager.Instance.propStatus = GoldManager.PropStatus.Default;
            if (GoldManager.Instance.hasUsableProp())
            {
                toggle1.gameObject.SetActive(true);
                toggle2.gameObject.SetActive(false);
                toggle3.gameObject.SetActive(false);
                video2.gameObject.SetActive(false);
                video3.gameObject.SetActive(false);
            }
            else
            {
                toggle1.gameObject.SetActive(true);
                toggle2.gameObject.SetActive(false);
                toggle3.gameObject.SetActive(false);
                // The two video icons appear only in this case: Default is selected and
                // hasUsableProp is false.
                video2.gameObject.SetActive(true);
                video3.gameObject.SetActive(true);
            }
        }
        else if (num == 2)
        {
            GoldManager.Instance.propStatus = GoldManager.PropStatus.People;
            toggle1.gameObject.SetActive(false);
            toggle2.gameObject.SetActive(true);
            toggle3.gameObject.SetActive(false);
            video2.gameObject.SetActive(false);
            video3.gameObject.SetActive(false);

        }
        else if (num == 3)
        {
            GoldManager.Instance.propStatus = GoldManager.PropStatus.Speed;
            toggle1.gameObject.SetActive(false);
            toggle2.gameObject.SetActive(false);
            toggle3.gameObject.SetActive(true);
            video2.gameObject.SetActive(false);
            video3.gameObject.SetActive(false);

        }
    }
    public void useBtnClick()
    {
        // Sends whatever status the last setPropSelectStatus call stored, for example Speed after
        // videoBtn2Click with a usable prop.
        _uiManager.enterGame(GoldManager.Instance.propStatus);
        gameObject.SetActive(false);
    }

    public void passBtnClick()
    {
        _uiManager.enterGame(GoldManager.PropStatus.Default);
        gameObject.SetActive(false);
    }

    public void videoBtn1Click()
    {
        if (GoldManager.Instance.hasUsableProp())
        {
            this.setPropSelectStatus(2);
        }
        else {
            // Music is paused before the ad opens; this click does not select the prop.
            AudioManager.PauseMusic();
            ADManager.Instance.OpenAd("dj_mfzs");
        }
    }
    public void videoBtn2Click()
    {
        if (GoldManager.Instance.hasUsableProp())
        {
            this.setPropSelectStatus(3);
        }
        else
        {
            AudioManager.PauseMusic();
            ADManager.Instance.OpenAd("dj_mfzs");
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
