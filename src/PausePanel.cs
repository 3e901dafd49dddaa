/*
 * Freezes game time while the pause panel is shown. Each button sets timeScale back to 1 before
 * hiding the panel, then resumes play, restarts through GoldManager, or reloads the scene for
 * home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePanel : MonoBehaviour
{
	void OnEnable()
	{
		// Time为0
		Time.timeScale = 0;	
	}
	
	// 继续按钮被点击
	public void continueBtnClick()
	{
		Time.timeScale = 1;
		gameObject.SetActive(false);
	}
	
	// 重新开始按钮被点击
	public void restartBtnClick()
	{
		Time.timeScale = 1;
		gameObject.SetActive(false);
		GoldManager.Instance.restartBtnClick();
	}
	
	// HOME按钮被点击
	public void homeBtnClick()
	{
		Time.timeScale = 1;
		gameObject.SetActive(false);
		Follower.TotalFollowersCount = 0;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		ADManager.Instance.CloseAd("banner");
		IconManager.Instance.OpenIcons();
	}
}
