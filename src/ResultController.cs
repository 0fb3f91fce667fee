/*
 * Runs the end-of-round results screen. Init works out coins and experience from score, kills and
 * play time, and snapshots the old totals. It then commits the gains to GameController.Data and
 * saves; on a cleared run in mode 0 or 1 it also keeps the best time and reports it to a
 * leaderboard. Update animates from the snapshots toward the new totals through a small state
 * machine, one step per short tick, and shows the back and share buttons when done. Share posts a
 * link with the kill count.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Facebook.Unity;

public class ResultController : MonoBehaviour {
	private const string STR_FORMAT_SCORE = "{0:#,##0}" ;
	private const string STR_FORMAT_SCORE_PLUS = "+{0:#,##0}" ;
	private const string STR_FORMAT_COIN = "${0:#,##0}" ;
	private const string STR_FORMAT_COIN_PLUS = "+${0:#,##0}" ;
	private const string STR_FORMAT_LEVEL_UP = "LV.{0} > LV.{1}" ;
	private const string STR_FORMAT_CLEARED = "CLEARED TIME: {0}:{1}:{2}" ;

	public UnityEngine.UI.Text txtScore ;
	public UnityEngine.UI.Text txtGetCoins ;
	public UnityEngine.UI.Text txtGetExp ;
	public UnityEngine.UI.Text txtCoin ;
	public UnityEngine.UI.Text txtNextLV ;
	public UnityEngine.UI.Text txtLevelUp ;
	public UnityEngine.UI.Text txtClearedTime ;

	public GameObject panelLevelup ;
	public GameObject btnBack ;
	public GameObject btnShare ;

	
	private const float TIME_TO_ACTION = 0.01f ;

	private GameController mCtrlGame ;

	private int mScore ;
	private int mOldCoins ;
	private int mOldEXP ;

	private int mCoins ;
	private int mEXP ;
	private int mCurrentLV ;
	
	private int mKilled;

	/// <summary>
	/// Results state: 0 shows the coins gained, 1 shows the experience gained, 2 counts both down
	/// unit by unit, and 3 is idle. Start leaves it at 3 until Init sets 0.
	/// </summary>
	private int mState ;

	private int mNumLevelUp ;





	private int mAnimCoin ;
	private int mAnimEXP ;
	private int mAnimOldCoins ;
	private int mAnimOldExp ;
	private int mAnimNumLevelUp ;

	private float mTimeAction ;

	private long mTimeCleared;
	private DateTime day;

	private string mLBId ;

	// Use this for initialization
	void Start () {
		mCtrlGame = GetComponent<GameController>() ;
		
		mState = 3 ;
	}
	
	// Update is called once per frame
	void Update () {
		if (mCtrlGame.GetCurrentScreen() != GameController.GameScreen.Result) {
			return ;
		}

		// mTimeAction gates the steps: after each step it is 0.01 s, or 1 s after states 0 and 1.
		// The count-up therefore advances at most once per frame.
		mTimeAction -= Time.deltaTime ;

		if (mTimeAction < 0)
		{
			mTimeAction = TIME_TO_ACTION ;

			switch(mState){
			case 0:
				mAnimCoin = mCoins ;

				mState = 1 ;
				mTimeAction = 1 ;

				txtGetCoins.text = string.Format(STR_FORMAT_COIN_PLUS , mAnimCoin) ;
				SoundManager.getInstance().PlaySFX(8) ;

				break ;
			case 1:
				mAnimEXP = mEXP ;

				mState = 2 ;
				mTimeAction = 1 ;

				txtGetExp.text = string.Format(STR_FORMAT_SCORE_PLUS , mAnimEXP) ;
				SoundManager.getInstance().PlaySFX(8) ;
				break ;
			case 2:
				if (mAnimCoin > 0)
				{
					mAnimCoin -- ;
					// Coins move one at a time from the gained figure to the total, so 72 coins
					// gained take at least 72 steps.
					mAnimOldCoins ++ ;

					txtGetCoins.text = string.Format(STR_FORMAT_COIN_PLUS , mAnimCoin) ;
					txtCoin.text = string.Format(STR_FORMAT_COIN , mAnimOldCoins) ;
				}

				if (mAnimEXP> 0)
				{
					mAnimEXP -- ;
					// mAnimOldExp is the points left to the next level, and going below 0 is a
					// level-up. The reload plus the extra decrement carries that unit over as
					// AddEXP does: 0 left and one point gives the next threshold minus 1.
					mAnimOldExp -- ;
					if (mAnimOldExp < 0) {
						mAnimNumLevelUp++ ;
						mAnimOldExp = GameController.Data.GetNextEXP (mCurrentLV + mAnimNumLevelUp);
						mAnimOldExp--;
						OpenLevelUp (mAnimNumLevelUp);						
					}

					txtGetExp.text = string.Format(STR_FORMAT_SCORE_PLUS , mAnimEXP) ;
					txtNextLV.text = string.Format(STR_FORMAT_SCORE , mAnimOldExp) ;

				}

				SoundManager.getInstance().PlaySFX(8) ;
				
				if (mAnimEXP <= 0 && mAnimCoin <= 0)
				{
					mState = 3 ;
					btnBack.SetActive(true) ;

					btnShare.SetActive(true) ;

					mCtrlGame.SendMessage("ShowInterstitialAds") ;
				}

				// A touch skips the count-up and shows the final values from Data, which Init has
				// already updated and saved; on the tick the count-up ends there is nothing to skip.
				else if (Input.touchCount > 0){
					mState = 3 ;

					txtGetCoins.text = string.Format(STR_FORMAT_COIN_PLUS , 0) ;
					txtGetExp.text = string.Format(STR_FORMAT_SCORE_PLUS , 0) ;
					
					txtCoin.text = string.Format(STR_FORMAT_COIN , GameController.Data.coins ) ;
					if (GameController.Data.level == GameController.Data.maxLevel)
					{
						txtNextLV.text = "Full" ;
					}else{
						txtNextLV.text = string.Format(STR_FORMAT_SCORE , GameController.Data.exp ) ;
					}
					if (mNumLevelUp > 0)
					{
						OpenLevelUp(mNumLevelUp) ;
					}


					mCtrlGame.SendMessage("ShowInterstitialAds") ;

					btnBack.SetActive(true) ;

					btnShare.SetActive(true) ;
				}

				break ;
			case 3:
				break ;
			}


		}
	}

	public void Init(int score , long diff , int killed)
	{
		int avgKill = Mathf.FloorToInt(killed / 10f) ;
		// diff is a span in ticks, and play time counts in whole minutes with a minimum of 1.
		// Experience is kills times minutes, so 40 kills in 150 s gives 2 minutes and 80 points.
		int avgTime = Mathf.FloorToInt((float)new System.TimeSpan(diff).TotalMinutes) ;
		if (avgTime <= 0)
		{
			avgTime = 1 ;
		}
		int ownedLevel = GameController.Data.level ;
		if (ownedLevel <= 0)
		{
			ownedLevel = 1 ;
		}
		
		GameController.GunDown = 0 ;
		mKilled = killed;
		
		
		mScore = score ;

		// Coins are whole 50-point blocks of score times the level, with level 0 counted as 1:
		// score 1234 at level 3 gives 24 × 3 = 72.
		mCoins = Mathf.FloorToInt(score/50.0f) * ownedLevel;
		if (GameController.Data.level == GameController.Data.maxLevel)
		{
			mEXP = 0 ;
		}else{
			mEXP = killed * avgTime ;
		}
		// The old totals are read before Data is changed at the end of Init, so the animation
		// starts from the values before the round.
		mOldEXP = GameController.Data.exp ;
		mOldCoins = GameController.Data.coins ;
		mCurrentLV = GameController.Data.level ;


		mState = 0 ;
		mTimeAction = TIME_TO_ACTION ;

		mAnimCoin = 0 ;
		mAnimEXP = 0 ;
	
		mAnimOldCoins = mOldCoins ;
		mAnimOldExp = mOldEXP ;

		mAnimNumLevelUp = 0 ;

		mTimeCleared = diff ;
		
		txtScore.text = string.Format(STR_FORMAT_SCORE , mScore) ;

		txtGetCoins.text = string.Format(STR_FORMAT_COIN_PLUS , mAnimCoin) ;
		txtGetExp.text = string.Format(STR_FORMAT_SCORE_PLUS , mAnimEXP) ;
		
		txtCoin.text = string.Format(STR_FORMAT_COIN , mAnimOldCoins ) ;
		if (GameController.Data.level == GameController.Data.maxLevel)
		{
			txtNextLV.text = "Full" ;
		}else{
			txtNextLV.text = string.Format(STR_FORMAT_SCORE , mAnimOldExp ) ;
		}

		panelLevelup.SetActive(false) ;
		btnBack.SetActive(false) ;
		btnShare.SetActive(false) ;

		txtClearedTime.gameObject.SetActive(GameController.Data.nowCleared) ;
		if (GameController.Data.nowCleared) {

			// The span in ticks becomes a date from year one, so its hour, minute and second read
			// out the elapsed time, wrapping past 24 hours.
			day = new System.DateTime(diff) ;

			txtClearedTime.text = string.Format(STR_FORMAT_CLEARED, day.Hour.ToString("D2"), day.Minute.ToString("D2"), day.Second.ToString("D2")) ;

			mTimeCleared = Facebook.Unity.Utilities.TotalSeconds(day);

			if (GameController.Data.gameMode == 0) {
				// The stored clear time keeps the fastest clear; 0 is no clear yet.
				if (GameController.Data.timeNormalCleared == 0 || diff < GameController.Data.timeNormalCleared) {
					GameController.Data.timeNormalCleared = diff;
				}

				mLBId = "LEADERBOARD_ID_NORMAL";
				// The leaderboard report happens in ProcessAuthenticate, which is called with the
				// authentication result.
				Social.localUser.Authenticate(ProcessAuthenticate);


			} else if (GameController.Data.gameMode == 1) {
				if (GameController.Data.timeBossCleared == 0 || diff < GameController.Data.timeBossCleared) {
					GameController.Data.timeBossCleared = diff;
				}
				
				mLBId = "LEADERBOARD_ID_BOSS";
				Social.localUser.Authenticate(ProcessAuthenticate);
			}

		}


		// Gains are committed and saved here, before any animation, so leaving the screen early
		// loses nothing and the touch skip can show Data directly.
		GameController.Data.coins += mCoins ;
		mNumLevelUp = GameController.Data.AddEXP (mEXP);

		GameController.Data.setMaxScore (mScore);

		GameController.Data.Save();
	}
	
	void ProcessAuthenticate(bool success)
	{
		if (success)
		{
			Debug.Log ("Authenticated, checking achievements");
			Debug.Log (mTimeCleared) ;

			Social.ReportScore(mTimeCleared, mLBId, (bool canload) => { Debug.Log(canload ? "Reported score successfully" : "Failed to report score"); } ) ; 

		}
		else
		{
			Debug.Log ("Failed to authenticate");
		}
	}

	void OpenLevelUp(int plusLevel)
	{
		// Shows, for example, LV.3 > LV.5 for two level-ups.
		txtLevelUp.text = string.Format(STR_FORMAT_LEVEL_UP , mCurrentLV , mCurrentLV + plusLevel) ;
		panelLevelup.SetActive(true) ;
	}

	public void BackToMain(){
		mCtrlGame.ChangeScreen(GameController.GameScreen.Cover) ;

		SoundManager.getInstance().PlaySFX(4);
	}	

	public void Share(){
		SoundManager.getInstance().PlaySFX(4);

		string url = "https://play.google.com/store/apps/details?id=com.evrozo.game.zombiedefender" ;

		FB.ShareLink(
			new Uri(url),
			"Kill them all, Zombies!!",
			string.Format("I just killed {0:#,##0} zombies." , mKilled),
			new Uri("http://media.example/evrozo/zombied/launcher.png"),
			ShareCallback) ;
	}

	private void ShareCallback(IShareResult result) {
		// A cancelled share is logged as an error too, where result.Error may be empty.
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("ShareLink Error: " + result.Error);
		}
		else
		{
			Debug.Log(result.PostId);
		}
	}
}
