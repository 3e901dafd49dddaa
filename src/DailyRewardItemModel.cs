/*
 * Backs one day cell of the sign-in week: the table row fixes the reward type, the server item
 * gives the claim state, and the current day is worked out from the player's sign-in record on
 * every read.
 */
using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// One day of the sign-in week. The current day is today's claim: the day signed today, else the
/// next day to sign.
/// </summary>
public class DailyRewardItemModel : BindableObject
{
    private readonly DailyRewardData data;
    private DailyRewardItem message;

    public DailyRewardItemModel(DailyRewardData data, DailyRewardItem message, int day)
    {
        this.data = data;
        this.message = message;
        Day = day;
        GoldFlyTrigger = new BooleanEvent();
    }

    public int Day { get; private set; }

    public DailyRewardType RewardType
    {
        get { return data.Type; }
    }

    public bool IsClaimed
    {
        get { return message != null && message.State == DailyRewardState.AlreadyClaimed; }
    }

    public bool IsCurrentSign
    {
        get
        {
            PlayerCharacter player = PlayerCharacter.Instance;
            // Example: with SignInDays 3, a last sign-in today makes day 3 current, while a last
            // sign-in on an earlier day makes day 4 current.
            if (TimeUtility.IsSameDay(player.LastSignInTime, TimeUtility.Now()))
                return Day == player.SignInDays;
            return Day == player.SignInDays + 1;
        }
    }

    public BooleanEvent GoldFlyTrigger { get; private set; }

    public void SetMessage(DailyRewardItem message)
    {
        this.message = message;
        NotifyModelPropertiesChanged();
    }

    public void NotifyModelPropertiesChanged()
    {
        NotifyAllPropertiesChanged();
    }
}
