/*
 * Holds the shop's skin tiles and sprites, highlights the chosen tile, passes a skin index to the
 * player and closes the shop back to the icons.
 */
using UnityEngine;
using UnityEngine.UI;

//皮肤管理器
public class SkinManager : MonoBehaviour
{
    private static SkinManager _instance;
    public GameObject[] items;///皮肤预设
    public Sprite ringSelect, ringDefault,ringGoldShort;
    public Sprite spriteBtn01,spriteBtn02;
    public Text GoldTxt;

    public PlayerController player;
    public static SkinManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SkinManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        // This runs on every load, so the first skin is always owned.
        PlayerPrefs.SetInt("item1", 1); //初始皮肤亮
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The gold label is reread from PlayerPrefs each frame, so purchases show without a
        // separate refresh.
        GoldTxt.text = GoldManager.Instance.getGold().ToString();
    }
    public void btnHomeClick()
    {
        this.gameObject.SetActive(false);
        IconManager.Instance.OpenIcons();
    }

    //设置当前选择的底图
    public void setItemsBG(int id)
    {
        // id is an index into items. With id 2, only items[2] gets ringSelect and its "yes" mark,
        // and an out-of-range id leaves every tile at the default look.
        for (int i = 0; i < items.Length; i++)
        {
            //这里ID 是Sibling顺序
            if (i == id)
            {
                items[i].GetComponent<Image>().sprite = ringSelect;
                items[i].transform.Find("yes").gameObject.SetActive(true);
            }
            else
            {
                items[i].transform.Find("yes").gameObject.SetActive(false);
                items[i].GetComponent<Image>().sprite = ringDefault;
            }
        }
    }

    //设置玩家小方块的皮肤
    public void setPlayerSkin(int index)
    {
        player.setPlayerSkin(index);
    }
    
}
