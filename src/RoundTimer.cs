using UnityEngine;

/// <summary>
/// The round's driver: the ready countdown, then the round time with the alarm and the last
/// countdown, then game over and the settlement. The round time runs only while the round is
/// ready (a battle royale that ends first stops it).
/// </summary>
public class RoundTimer : MonoBehaviour
{
    public float readyTime = 3f;
    public float roundTime = 90f;
    /// <summary>
    /// Seconds left when the alarm shows, and how long it stays.
    /// </summary>
    public float alarmTime = 30f;
    public float alarmShowTime = 2f;
    /// <summary>
    /// Seconds left when the last countdown starts.
    /// </summary>
    public float countDownTime = 10f;

    public bool isStart;
    public bool isGameOver;
    public GameObject uiCamera;

    private float timer;

    void Start()
    {
        timer = readyTime;
        GameMenuViewModel.Instance.ShowReadyMenu();
        GameMenuViewModel.Instance.UpdateReadyTime((int)Mathf.Ceil(timer));
    }

    void Update()
    {
        if (isGameOver)
            return;

        GameMenuViewModel menu = GameMenuViewModel.Instance;

        if (!isStart)
        {
            timer -= Time.deltaTime;
            if (timer > 0)
            {
                menu.UpdateReadyTime((int)Mathf.Ceil(timer));
                return;
            }
            menu.HideReadyMenu();
            menu.ShowGamingMenu();
            menu.IsReady = true;
            isStart = true;
            timer = roundTime;
        }

        if (!menu.IsReady)
            return;

        float previous = timer;
        timer = Mathf.Max(0, timer - Time.deltaTime);
        int seconds = (int)Mathf.Ceil(timer);
        menu.UpdateRoundTime(seconds / 60, seconds % 60);

        if (previous > alarmTime && timer <= alarmTime)
            menu.ShowAlarmTimeMenu((int)alarmTime);
        if (previous > alarmTime - alarmShowTime && timer <= alarmTime - alarmShowTime)
            menu.HideAlarmTimeMenu();

        if (timer > 0)
        {
            if (timer <= countDownTime)
            {
                menu.CountDownEffectState(true);
                menu.ShowCountDownMenu(seconds);
            }
            return;
        }

        menu.HideCountDownMenu();
        menu.CountDownEffectState(false);
        isGameOver = true;
        uiCamera.SetActive(false);
        ScoreViewModel.Instance.GetSettlementRank(LevelItemManager.Instance.LevelMode);
        menu.ShowSettlementMenu();
    }
}
