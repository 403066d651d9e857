/*
 * Holds the blender's liquid-top and bubble sprites that BlenderGame.UpdateAllColors tints, plus a
 * static list of fruit objects that can be unfrozen or shaken together.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blender : MonoBehaviour 
{
	public static Blender instance 		 {	get ; private set;	}
	public FateSprite[] liquidTops;
	public FateSprite[] bubbles;
	public static List<FruitObject> fruitList;
	public static int fruitCount;

	void Awake() 
	{
		instance = this;
	}
	void Start() 
	{
		foreach(FateSprite sprite in liquidTops)
			sprite.colorMode = FateSpriteColorMode.OverrideColor;

		foreach(FateSprite bubble in bubbles)
			bubble.colorMode = FateSpriteColorMode.OverrideColor;
	}
	void AnimationComplete(FateAnimator callAnimator, FateSequenceData sequence) 
	{
	}
	public static void AddFruit(FruitObject fruit)
	{
		// Created on first use; UnfreezeFruits and ShakeFruits need at least one AddFruit call
		// first.
		if(fruitList == null)
			fruitList = new List<FruitObject>();
		
		fruitList.Add(fruit);
		print (fruit.name);
	}

	public static void UnfreezeFruits()
	{
		foreach(var fruit in fruitList)
			fruit.Unfreeze();
	}

	public static void ShakeFruits()
	{
		// Torque and each force axis are drawn on their own from -10000 to 10000, so every fruit
		// gets a different push.
		float forceAmount = 10000;
		foreach(var fruit in fruitList)
		{
			//apply random rotation and force
			fruit.gameObject.rigidbody2D.AddTorque(Random.Range(-forceAmount, forceAmount));
			fruit.gameObject.rigidbody2D.AddForce(new Vector2(Random.Range(-forceAmount, forceAmount), Random.Range(-forceAmount, forceAmount)));
		}
	}

}
