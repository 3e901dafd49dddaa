/*
 * Keeps one GoldManager alive across scene loads, stores gold and the prop flag in PlayerPrefs,
 * and drives scene restarts. A restart button resets the follower count, closes the banner ad and
 * starts an async reload of the active scene. Update then polls that operation and, once it is
 * done, finds the new scene's UIManager and either presses play or enters the game with no prop,
 * depending on which button started it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoldManager : MonoBehaviour
{
    private static bool isExist;
    private static GoldManager _instance;

    public static GoldManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GoldManager>();
            }

            return _instance;
        }
    }

    private AsyncOperation async = null;
    public int curGold = 0;

    public enum PropStatus
    {
        Default = 0,
        People = 1,
        Speed = 2
    };

    public PropStatus propStatus = PropStatus.Default;

    private int _gold;

    void Awake()
    {
        // isExist is static, so it survives the reload; any copy created by a later scene load
        // destroys itself and the first instance stays.
        if (isExist)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        
        _instance = this;
        isExist = true;
    }

    public void setPropStatus(int num)
    {
        PlayerPrefs.SetInt("Prop", num);
    }
    public bool hasUsableProp()
    {
        // Any stored value above zero counts as usable; a missing key reads as 0, so the result is
        // false.
        if (PlayerPrefs.GetInt("Prop", 0) > 0)
        {
            return true;
        }
        return false;
    }
    // Use this for initialization
    void Start()
    {

    }

    public int getGold()
    {
        _gold = PlayerPrefs.GetInt("Gold", 0);
        return _gold;
    }

    public void setGold(int num)
    {
        PlayerPrefs.SetInt("Gold", num);
    }

    public void addGold(int num = 1)
    {
        // Negative amounts spend gold: 100 stored plus -30 stores 70.
        _gold = PlayerPrefs.GetInt("Gold", 0) + num;
        PlayerPrefs.SetInt("Gold", _gold);
    }

    private string ClickName = "AgainBtn";

    public void AgainBtnClick()
    {
        ClickName = "AgainBtn";
        Follower.TotalFollowersCount = 0;
        //直接加载新场景
        ADManager.Instance.CloseAd("banner");
        async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }
    public void restartBtnClick()
    {
        ClickName = "RestartBtn";
        Follower.TotalFollowersCount = 0;
        //直接加载新场景
        ADManager.Instance.CloseAd("banner");
        async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }
    void Update()
    {
        if (async != null && async.isDone)
        {
            Debug.Log("加载成功");
            async.allowSceneActivation = true;
            // ClickName records which button started the reload, and so chooses between
            // PlayBtnPress and enterGame with no prop.
            if(ClickName == "AgainBtn")
            {
                UIManager UIManager = FindObjectOfType<UIManager>();
                // 直接加载 不显示预制
                UIManager.PlayBtnPress();
            }else
            {
                UIManager UIManager = FindObjectOfType<UIManager>();
                // 直接加载 不显示预制
                UIManager.enterGame(GoldManager.PropStatus.Default);
            }
            // Cleared so that the new scene's UIManager is driven only once per reload.
            async = null;
        }

        // curGold keeps the highest GroupCount seen on the player.
        if(FindObjectOfType<PlayerController>().data.GroupCount > curGold)
        {
            curGold = FindObjectOfType<PlayerController>().data.GroupCount;
        }
    }
}
