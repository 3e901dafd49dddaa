/*
 * Drives one skin tile in the shop. It reads from PlayerPrefs whether the skin is owned, selects
 * the skin when owned, and otherwise wires the unlock button to either a video ad or a gold
 * purchase. Ownership is stored under the tile's own object name, and the skin index comes from
 * that name, so the tiles and SkinManager.items must agree on order. Selecting or buying hands the
 * index to SkinManager, which highlights the tile, skins the player and closes the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCtrl : MonoBehaviour
{
    private Button selectBtn;

    private Image bgImage;

    //选择界面的按钮 
    public Button getSkinbtn;

    //价格
    private int price = 0;
    private int isGet = 0;

    private int skinIndex = 0;
    //ItemID=0 的 方块是1号方块
    //ItemId=1 的 方块是2号方块
    void OnEnable()
    {
        selectBtn = GetComponent<Button>();
        // Each enable adds the listeners again, so the ones of an earlier enable are removed first.
        selectBtn.onClick.RemoveListener(OnSelectBtnClick);
        selectBtn.onClick.AddListener(OnSelectBtnClick);
        bgImage = GetComponent<Image>();
        // 1 means owned; anything else, including a missing key, leaves the skin locked.
        isGet = PlayerPrefs.GetInt(this.name, 0);
        // The name is expected to be four characters followed by a 1-based number: "item3" gives 3
        // - 1 = 2. Other names throw from Substring or int.Parse.
        skinIndex = int.Parse(this.name.Substring(4)) - 1;
        //当前选中的皮肤 有框框
        Invoke("setCurSkinSelect", 0.1f);

        if (getSkinbtn)
        {
            if (isGet == 1)
            {
                getSkinbtn.gameObject.SetActive(false);
            }
            else
            {
                //视频解锁
                
                if(getSkinbtn.name == "videoBtn")
                {
                    getSkinbtn.onClick.RemoveListener(OnSkinBtnVideoClick);
                    getSkinbtn.onClick.AddListener(OnSkinBtnVideoClick);
                }
                else
                {
                    //金币解锁   如果金币不够 就把底图换成红色  无法解锁
                    string priceStr = getSkinbtn.transform.Find("price").GetComponent<Text>().text;
                    // The number on the button's "price" label is also the amount charged.
                    price = int.Parse(priceStr);

                    getSkinbtn.onClick.RemoveListener(OnSkinBtnGoldClick);
                    getSkinbtn.onClick.AddListener(OnSkinBtnGoldClick);

                    // This delay is longer than setCurSkinSelect's 0.1 s, so within the same
                    // enable the short-of-gold sprite is applied after the ring highlight pass.
                    Invoke("setItemBg", 0.15f);
                }
                
            }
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

    void setItemBg()
    {
        if(GoldManager.Instance.getGold() < price)
        {
            bgImage.sprite = SkinManager.Instance.ringGoldShort;
            getSkinbtn.transform.GetComponent<Image>().sprite = SkinManager.Instance.spriteBtn02;
        }
        
    }
    //选中 点击ItemiD  更换玩家的大图片  如果是没有被解锁的  先解锁 再变大
    void OnSelectBtnClick()
    {
        
        if (isGet == 1)
        {
            Debug.Log("ItemIDIndex:" + skinIndex);
            PlayerPrefs.SetInt("curSkinIndex", skinIndex);
            SkinManager.Instance.setPlayerSkin(skinIndex);
            SkinManager.Instance.btnHomeClick();
        }
    }


    //视频解锁
    void OnSkinBtnVideoClick()
    {
        Debug.Log("VIDEO");
        PlayerPrefs.SetString("skinVideoName", this.name);
        // Only records which skin the ad is for, under skinVideoName and skinVideoIndex, then
        // opens the ad; nothing is unlocked here.
        PlayerPrefs.SetInt("skinVideoIndex", skinIndex);
        ADManager.Instance.OpenAd("skin");
    }

    //金币解锁 
    void OnSkinBtnGoldClick()
    {
        // With a price of 200 and 250 gold, 50 gold remains, the button hides, and the skin is
        // marked owned, highlighted and applied before the shop closes. With less gold the click
        // does nothing.
        if (price <= GoldManager.Instance.getGold())
        {
            GoldManager.Instance.addGold(-price);
            getSkinbtn.gameObject.SetActive(false);
            PlayerPrefs.SetInt(this.name, 1);
            SkinManager.Instance.setItemsBG(skinIndex);
            SkinManager.Instance.setPlayerSkin(skinIndex);
            SkinManager.Instance.btnHomeClick();
        }
    }

    void setCurSkinSelect()
    {
        int useSkinIndex = PlayerPrefs.GetInt("curSkinIndex", 0);
        if (this.skinIndex == useSkinIndex)
        {
            SkinManager.Instance.setItemsBG(skinIndex);
        }
    }
}
