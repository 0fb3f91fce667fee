/*
 * Holds the player's progress in memory and copies it to and from PlayerPrefs: Load fills the
 * fields from saved keys, or from defaults on first run, and Save writes them back. Experience is
 * kept as the points still needed for the next level. AddEXP spends gains against that figure,
 * reading per-level thresholds from the table that also sets maxLevel. The upgrade getters map
 * one-based upgrade levels onto small value tables.
 */
using UnityEngine;
using System;

public class PersistanceData : ScriptableObject 
{
	public int maxScore ;
	public int maxLevel ;

	public int level ;
	public int coins ;
	public int exp ;
	
	public int numBomb ;
	public int numMeat ;
	public int lvlAmmo ;
	public int lvlMagazine ;
	public int lvlWall ;

	public long timeCop ;
	public long timeRanger ;
	public long timeNormalCleared ;
	public long timeBossCleared ;

	public bool hasCop ;
	public bool hasRanger ;

	public bool isCleared ;
	public bool nowCleared ;
	public int gameMode ;
	public float timePlaying ;

	private int[] mWallValues = new int[]{150,500,1000} ;
	private int[] mMagazineValues = new int[]{30,60,99};
	/// <summary>
	/// The index is the level, and entry n is the points needed to leave level n; the table's 14
	/// entries give maxLevel 13.
	/// </summary>
	private int[] mFameEXP = new int[]{1,500,800,1500,3800,7200,15000,22050,40000,55000,72000,86000,90000,100000} ;

	public int GetNextEXP(int level)
	{
		// Above maxLevel there is no threshold, so 0 is returned; maxLevel itself still reads the
		// last entry.
		if (level > maxLevel)
		{
			return 0 ;
		}

		return mFameEXP[level] ;
	}

	private static long GetLong(string key)
	{
		long value ;
		// Longs are kept as strings because PlayerPrefs stores only int, float and string; a
		// missing or unparseable value comes back as 0.
		long.TryParse(PlayerPrefs.GetString(key, "0"), out value) ;
		return value ;
	}

	public void Load()
	{
		maxLevel = mFameEXP.Length-1 ;

		// The level key marks an existing save; without it every field gets first-run defaults.
		if (PlayerPrefs.HasKey("level")){
			level = PlayerPrefs.GetInt("level");
			coins = PlayerPrefs.GetInt( "coins" ) ;
			exp = PlayerPrefs.GetInt("exp") ;

			numBomb = PlayerPrefs.GetInt("numBomb") ;
			numMeat = PlayerPrefs.GetInt("numMeat") ;
			lvlAmmo = PlayerPrefs.GetInt("lvlAmmo") ;
			lvlMagazine = PlayerPrefs.GetInt("lvlMagazine") ;
			lvlWall = PlayerPrefs.GetInt("lvlWall") ;

			hasCop = (PlayerPrefs.GetInt("hasCop") == 1) ;
			hasRanger = (PlayerPrefs.GetInt("hasRanger") == 1) ;

			timeCop = GetLong("timeCop") ;
			timeRanger = GetLong("timeRanger") ;

			isCleared = (PlayerPrefs.GetInt("isCleared") == 1 )  ;
			timeNormalCleared = GetLong("timeNormalCleared") ;
			timeBossCleared = GetLong("timeBossCleared") ;
			
		}else{
			level = 0 ;
			coins = 0  ;
			exp = mFameEXP[level] ;

			numBomb = 10 ;
			numMeat = 10 ;
			lvlAmmo = 1 ;
			lvlMagazine = 1 ;
			lvlWall = 1 ;

			hasCop = true ;
			hasRanger = true ;

			timeCop = DateTime.Now.Ticks ;
			timeRanger = DateTime.Now.Ticks ;

			isCleared = false ;
			nowCleared = false ;
			timeNormalCleared = 0 ;
			timeBossCleared = 0 ;

		}
	}


	public void Save()
	{
		PlayerPrefs.SetInt("level" , level);
		PlayerPrefs.SetInt( "coins" , coins ) ;
		PlayerPrefs.SetInt( "exp" , exp ) ;

		PlayerPrefs.SetInt( "numBomb" , numBomb ) ;
		PlayerPrefs.SetInt( "numMeat" , numMeat ) ;
		PlayerPrefs.SetInt( "lvlAmmo" , lvlAmmo ) ;
		PlayerPrefs.SetInt( "lvlMagazine" , lvlMagazine ) ;
		PlayerPrefs.SetInt( "lvlWall" , lvlWall ) ;

		PlayerPrefs.SetInt( "hasCop" , ( hasCop?1:0) ) ;
		PlayerPrefs.SetInt( "hasRanger" , ( hasRanger?1:0) ) ;

		PlayerPrefs.SetString("timeCop" , ""+timeCop) ;
		PlayerPrefs.SetString("timeRanger" , ""+timeRanger) ;

		PlayerPrefs.SetInt( "isCleared" , ( isCleared?1:0) ) ;
		PlayerPrefs.SetString("timeNormalCleared" , ""+timeNormalCleared) ;
		PlayerPrefs.SetString("timeBossCleared" , ""+timeBossCleared) ;
	}

	public void setMaxScore(int score)
	{
		if (score > maxScore)
		{
			maxScore = score ;
		}
	}

	public int GetMaxLife()
	{
		// lvlWall runs from 1 to 3, so level 2, for example, gives 500.
		return mWallValues[lvlWall-1] ;
	}

	public int getWeaponType()
	{
		return lvlAmmo-1;
	}

	public int getMagazine()
	{
		return mMagazineValues[lvlMagazine - 1] ;
	}


	public int AddEXP(int exp)
	{
		if (level == maxLevel)
		{
			return 0 ;
		}

		int numLevelUp = 0 ;
		// Example: with 100 points left and a gain of 250, expLeft is -150, so the level rises and
		// the new remainder is the next threshold minus 150. The loop repeats while that remainder
		// stays negative.
		int expLeft = this.exp - exp ;
		if (expLeft <= 0)
		{
			numLevelUp++; 
			level ++ ;
			if (level > maxLevel)
			{
				level = maxLevel ;
			}
			this.exp = mFameEXP[level] ;
			this.exp += expLeft ;
			while (this.exp < 0)
			{
				expLeft = this.exp ;
				numLevelUp++; 
				level ++ ;
				if (level > maxLevel)
				{
					level = maxLevel ;
				}
				this.exp = mFameEXP[level] ;
				this.exp += expLeft ;
			}
		}else{
			this.exp -= exp ;
		}

		return numLevelUp ;
	}

}
