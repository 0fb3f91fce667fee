using UnityEngine;
using System.Collections.Generic;

public class MealModel : MonoBehaviour {
	public int life ;
	private BoxCollider2D mCollBox ;
	private CircleCollider2D mCollCircle ;
	private List<EnemyModel> mEaters ;
	
	// Use this for initialization
	void Start () {
		mCollBox = GetComponent<BoxCollider2D>()  ;
		mCollCircle = GetComponent<CircleCollider2D>()  ;
		mEaters = new List<EnemyModel>() ;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void OpenMeal()
	{
		mCollBox.enabled = true ;
		mCollCircle.enabled = true ;
	}

	/// <summary>
	/// A meal survives at exactly zero life and is destroyed only once life goes below zero. Every
	/// registered eater is told it finished, then the list is dropped, so a later bite in the same
	/// frame finds it eaten.
	/// </summary>
	public void EatMeal(int damage){
		life -= damage ; 
		if (life < 0 && mEaters != null){
			Destroy(gameObject) ;
			foreach(EnemyModel e in mEaters)
			{
				e.EatMealCompleted(this) ;
			}
			mEaters.Clear() ;
			mEaters = null  ;
		}
	}

	/// <summary>
	/// Duplicates are ignored, so each enemy gets one EatMealCompleted call. The list is created in
	/// Start, so calls before Start would fail.
	/// </summary>
	public void AddEater(EnemyModel eater)
	{
		if (!mEaters.Contains(eater))
		{
			mEaters.Add(eater) ;
		}
	}




}
