/*
 * Backs the time-limited avatar box through data binding. A claim shows a rewarded ad, and only a
 * finished ad asks the server to claim and counts a watched video. The server's reply comes back
 * through ClaimFreeTermlyAvatarEvent; on success the box closes and the drawn avatar is worn. Exit
 * records the close with the server and closes the box.
 */
using Gravity;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using UnityEngine;

/// <summary>
/// The TermlyAvatarMenu box: a free time-limited avatar after a rewarded ad, three a day, the next
/// one only once the last one's time has passed.
/// </summary>
public class TermlyAvatarViewModel : BindableMonoBehaviour
{
    public const string BindName = "TermlyAvatarViewModel";

    private static TermlyAvatarViewModel instance;

    private MainMenuViewModel.AdState freeAvatarAdState;
    private bool canClaimTermlyAvatar;

    public static TermlyAvatarViewModel Instance
    {
        get
        {
            // Awake sets instance directly, so the scene search runs only when Instance is read
            // before Awake.
            if (!instance)
                instance = FindObjectOfType<TermlyAvatarViewModel>();
            return instance;
        }
    }

    /// <summary>
    /// Valid while the ad can be shown, else Invalid.
    /// </summary>
    public MainMenuViewModel.AdState FreeAvatarAdState
    {
        get { return freeAvatarAdState; }
        set { SetProperty(ref freeAvatarAdState, value); }
    }

    public bool CanClaimTermlyAvatar
    {
        get { return canClaimTermlyAvatar; }
        set { SetProperty(ref canClaimTermlyAvatar, value); }
    }

    public ICommand ClaimCommand { get; private set; }
    public ICommand ExitCommand { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // ClaimCommand can run only while CanClaimTermlyAvatar is true, and this refresh sets it.
        RefreshCanCaimTermlyAvatarState();
        ClaimCommand = new RelayCommand(ClaimTermlyAvatar, () => CanClaimTermlyAvatar);
        ExitCommand = new RelayCommand(() =>
        {
            ClientService.Instance.ServerService.RefreshDailyFirstCloseTermlyPanelState();
            MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        });
        ClientService.Instance.ClaimFreeTermlyAvatarEvent += OnClaimFreeTermlyAvatar;
        // The box is added as a binding source under BindName only once its commands exist;
        // OnDestroy removes it and unhooks the event.
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        ClientService.Instance.ClaimFreeTermlyAvatarEvent -= OnClaimFreeTermlyAvatar;
        BindingManager.Instance.RemoveSource(this);
    }

    public void RefreshCanCaimTermlyAvatarState()
    {
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
        FreeAvatarAdState = AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID) ? MainMenuViewModel.AdState.Valid : MainMenuViewModel.AdState.Invalid;
        PlayerMessage player = PlayerCharacter.Instance.PlayerMsg;
        // All three must hold: fewer claims today than the daily limit, the next free time
        // reached, and an ad available. For example, with 2 of 3 claims used and the time passed
        // but no ad, it is false.
        CanClaimTermlyAvatar = player.FreeTermlyTimes < Config.dailyFreeTermlyAvatarTimes && player.NextFreeTermlyTime <= TimeUtility.Now()
            && FreeAvatarAdState == MainMenuViewModel.AdState.Valid;
    }

    private void ClaimTermlyAvatar()
    {
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
        AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result) =>
        {
            // Skipped or Failed changes nothing and sends no request.
            if (result == AdsResult.Finished)
            {
                ClientService.Instance.ServerService.ClaimFreeTermlyAvatar();
                ClientService.Instance.ServerService.UpdateObjectiveState(KPIType.ViewRewardVideo, 1);
            }
        });
    }

    /// <summary>
    /// termlyID: the time-limited reward drawn; its avatar is worn at once.
    /// </summary>
    private void OnClaimFreeTermlyAvatar(InventoryResult result, string termlyID)
    {
        // The refresh runs on failure too, so the ad state and claim count update whatever the
        // result.
        RefreshCanCaimTermlyAvatarState();
        if (result != InventoryResult.Success)
            return;
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        // The avatar is looked up by the item ID of the drawn reward; TryGetValue leaves termly
        // null when the bag lacks termlyID.
        AvatarItemModel model = AvatarViewModel.Instance.avatarContainer[GameDataSet.Instance.GetTermlyRewardData(termlyID).ItemRef.ItemID];
        TermlyItem termly;
        BagManager.Instance.TermlyItems.TryGetValue(termlyID, out termly);
        model.UpdateTermlyMessage(termly);
        AvatarViewModel.Instance.RefreshEquipToTermly(model);
    }
}
