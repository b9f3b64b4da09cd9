/*
 * Destroys only this component on Awake, leaving its GameObject in place.
 */
#pragma warning disable 1591
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{	
	public class LobbySimulator : MonoBehaviour 
	{
		protected void Awake() 
		{
			Destroy (this);
		}
	}
}
#pragma warning restore
