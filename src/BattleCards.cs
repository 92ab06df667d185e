/*
 * Holds the names, textures and effects of battle cards, indexed by card value.
 */
using UnityEngine;

public class BattleCards : MonoBehaviour
{
	public BattleCard BattleCardList;
	public string[] CardName;
	public Texture2D[] CardTexture;
	public string[] CardEffect;
	
	void Start()
	{
	}

	void Update()
	{
	}
}
