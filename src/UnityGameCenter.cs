/*
 * A singleton set in Awake that passes achievement unlocks, score submission and the achievement
 * and leaderboard screens on to GoogleGameServiceController.
 */
using UnityEngine;

public class UnityGameCenter : MonoBehaviour {
    private static UnityGameCenter m_Instance = null;
    string m_leaderBoardID;
    public bool isUnlockedAchievementInLevel;

    public UnityGameCenter()
    {
    }

    public static UnityGameCenter getInstance(){ return m_Instance; }

    void initSingleton(){
        if(!m_Instance)
		{
			m_Instance = this;
		}
		else 
		{
			Debug.Log("Error! Create duplicate singleton");
		}
    }

    void Awake () {
        initSingleton();

    }
	
	void Start () {
        // The leaderboard ID depends on the free-version flag and is set only here, so
        // ReportScore(long) called before Start passes a null ID.
        if(LevelSystem.getInstance().m_isFreeVersion){
            m_leaderBoardID = "blfLeaderboard1";
        } else {
            m_leaderBoardID = "blLeaderboard1";
        }
	}

    void NullMe (bool success)
	{
		
	}

	void NullMeAchiev (UnityEngine.SocialPlatforms.IAchievement[] achievements)
	{
	}

	void NotifyResetAchievements (bool success)
	{
        // Reloads achievements when the reset notification arrives, whatever success says.
        getInstance().loadAchivements ();
	}

    public void Authenticate()
    {
    }

    public void ReportAchievement(string achievementid, double progress = 100.0f)
    {
        // Sets isUnlockedAchievementInLevel for other code to read. The progress argument is not
        // forwarded, so every call unlocks outright.
        isUnlockedAchievementInLevel = true;
        GoogleGameServiceController.Instance.UnlockAchievement(achievementid);
    }

    public void ReportScore(long score)
    {
        ReportScore(m_leaderBoardID, score);
    }

    public void ReportScore(string leaderboardid, long score)
    {
        // Only the score reaches SubmitScore; the leaderboardid argument is not passed on.
        GoogleGameServiceController.Instance.SubmitScore(score);
    }

    public void ShowAchievements()
    {
        GoogleGameServiceController.Instance.ShowAchievements();
    }

    public void ShowLeaderboard()
    {
        GoogleGameServiceController.Instance.ShowLeaderboard();
    }

    public void ResetAllAchievements()
    {
    }

    public bool isAuthenticated()
    {
        return GoogleGameServiceController.Instance.IsSignedIn();
    }

    public void loadAchivements()
    {
    }
}
